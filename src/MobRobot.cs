/*
 * A robot mob that stays neutral and passive until a character activates it with a chip, then
 * serves that character as a pet for a limited lifetime. CreateID rolls one of the robot types.
 * Activate uses that type to scale HP, attack and range from the new master and to pick an ally or
 * enemy sprite. Each turn, doTurn checks the lifetime against the robot's own clock, follows the
 * master's camp and applies the type's area buffs or debuffs. Deactiveate drops the chip and
 * restores the neutral state, and save and load carry the activation state across sessions.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MobRobot : RangedMob
{
    /// <summary>
    /// Value of myTime when the robot was last activated; elapsed activation time is myTime minus
    /// this.
    /// </summary>
    private int activateTime;
    /// <summary>
    /// True between a successful Activate and the next Deactiveate; doTurn skips all robot
    /// behaviour while it is false.
    /// </summary>
    private bool activated;

    /// <summary>
    /// Loaded in Awake. The neutral sprite is shown while inactive; the others are picked by type
    /// and by whether the robot shares the hero's camp.
    /// </summary>
    private Sprite inactiveStateSprite;
    private Sprite meleeEnemySprite;
    private Sprite meleeAllySprite;
    private Sprite rangedEnemySprite;
    private Sprite rangedAllySprite;
    private Sprite assistEnemySprite;
    private Sprite assistAllySprite;

    /// <summary>
    /// Lifetime in myTime units before doTurn deactivates the robot; Activate resets it to the hero
    /// or NPC value depending on who the master is.
    /// </summary>
    protected int LifeTime = Design.HERO_ROBOT_LIFE_TIME;

    /// <summary>
    /// The three assist types share stats and sprites and differ only in the auras applied in
    /// doTurn; chooseRandomType passes one weight for each value before count.
    /// </summary>
    public enum RobotType
    {
        melee,
        ranged,
        assistBuff,
        assistDebuff,
        assistHPSpeed,
        count,
    }
    /// <summary>
    /// Rolled in CreateID and saved, so a robot keeps the same type across activations and loads.
    /// </summary>
    private RobotType robotType;

    public MobRobot() : base() { }

    protected override void Awake()
    {
        base.Awake();

        inactiveStateSprite = Resources.Load<Sprite>("Zombie/npc/robot__04_neutral");
        meleeEnemySprite = Resources.Load<Sprite>("Zombie/npc/robot__01_enemy");
        meleeAllySprite = Resources.Load<Sprite>("Zombie/npc/robot__01_ourarmy");
        rangedEnemySprite = Resources.Load<Sprite>("Zombie/npc/robot__02_enemy");
        rangedAllySprite = Resources.Load<Sprite>("Zombie/npc/robot__02_ourarmy");
        assistEnemySprite = Resources.Load<Sprite>("Zombie/npc/robot__03_enemy");
        assistAllySprite = Resources.Load<Sprite>("Zombie/npc/robot__03_ourarmy");
        
        // The HP bar stays hidden while the robot is inactive; Activate shows it.
        charHUD.hideHPBar();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override void CreateID()
    {
        base.CreateID();
        // The type is rolled together with the ID, so it is fixed before any activation.
        chooseRandomType();
    }

    public override bool initDesign(ActorDesign design)
    {
        if (!base.initDesign(design))
        {
            return false;
        }
        if (design is MobDesign)
        {

        }
        return true;
    }

    /// <summary>
    /// Walks the bag backwards and drops every item carrying an ActivatorChip around the robot's
    /// position; the drop sound plays only when effects are shown.
    /// </summary>
    protected void dropChip(bool showEffects)
    {
        for (int i = bagItems.Count - 1; i >= 0; i--)
        {
            Item item = bagItems[i];
            if (item.GetComponent<ActivatorChip>() != null)
            {
                item.dropAround(pos, false, showEffects, null);
                if (showEffects)
                {
                    world.playItemDropSound(item);
                }
            }
        }
    }

    /// <summary>
    /// Returns the robot to its neutral, passive state: the chip is dropped, the pet link is cut,
    /// the camp becomes NeutralFriendly and the design name replaces the type name. It spends one
    /// time unit and ends the turn, so when doTurn calls it, this is the robot's whole action for
    /// that turn.
    /// </summary>
    public void Deactiveate(bool showEffects)
    {
        activated = false;

        dropChip(showEffects);

        unPet();
        setCamp(Camp.NeutralFriendly);
        displayName = design.name;
        baseMoveSpeedRate = -1f;
        state = MobAiState.Passive;
        charSpriteRenderer.sprite = inactiveStateSprite;

        charHUD.hideHPBar();
        charHUD.hideEnergyBar();

        if (showEffects)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("powerdown");
        }

        spendTime(R.TIME_UNIT);
        endMyTurn();
    }

    public bool Activate(Character newMaster, ActivatorChip activatorChip)
    {
        // A null chip is refused before any state changes.
        if (activatorChip == null)
        {
            Debug.Log("There is no activator.");
            return false;
        }

        // remove old chip
        for (int i = bagItems.Count - 1; i >= 0; i--)
        {
            Item item = bagItems[i];
            if (item.GetComponent<ActivatorChip>() != null)
            {
                // Iterating from the end keeps indices valid while items are removed; the old chip
                // is destroyed rather than dropped.
                removeItemFromBag(item);
                item.DestroyGO();
            }
        }

        Armor chip = activatorChip.GetComponent<Armor>();
        // Activation costs chip durability. When decreaseDurability returns false, the robot goes
        // through Deactiveate and the call returns false.
        if (chip.decreaseDurability(Design.DurabilityLoss_Activate))
        {
            activated = true;
            // Lifetime counts from this moment; both updateEnergyBar and doTurn measure elapsed
            // time from activateTime.
            activateTime = myTime;
            LifeTime = newMaster is Hero ? Design.HERO_ROBOT_LIFE_TIME : Design.NPC_ROBOT_LIFE_TIME;
            pet(newMaster);
            // The camp must be set before setAttributesByType, because setSpriteByType picks the
            // ally or enemy sprite by comparing this camp with the hero's.
            setCamp(newMaster.Camp);
            baseMoveSpeedRate = 1.5f;
            setAttributesByType(newMaster);

            charHUD.showHPBar();
            updateHPBar();
            charHUD.showEnergyBar();
            updateEnergyBar();

            // The chip goes into the robot's bag so that dropChip can return it on deactivation
            // and the next Activate can find and remove it.
            addItemToBag(chip, false);

            // The activation effect and sound play only when the robot's cell is visible.
            if (world.Visible(getPos()))
            {
                world.effects.robotActivate(transform);
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("powerup");
            }
            return true;
        }
        else
        {
            Deactiveate(true);
            return false;
        }
    }

    protected virtual void updateEnergyBar()
    {
        // Remaining life is LifeTime minus the time since activation; for example, LifeTime 500,
        // activated at myTime 100, now 350 gives a bar of 250 of 500.
        float curLife = LifeTime - (myTime - activateTime);
        float maxLife = LifeTime;
        charHUD.updateEnergyBar(curLife, maxLife, CharHUD.EnergyBarColor);
    }

    public override void updateAttrackTypes()
    {
        base.updateAttrackTypes();
        // Replaces whatever the base set with the light, energy and sound attraction flags.
        attractableType = AttractType.Light | AttractType.Energy | AttractType.Sound;
    }

    protected void chooseRandomType()
    {
        // Weights 33, 33, 11, 11, 11 line up with the five types before count, so melee and ranged
        // are each three times as likely as any single assist type.
        robotType = (RobotType)RandomExt.chances(new float[]{33, 33, 11, 11, 11});
    }

    /// <summary>
    /// Scales stats from the master. With a master base max HP of 100 and an attack bonus of 10,
    /// melee gets HP 80, attack max(2, 2) = 2, range 1; ranged gets HP 10, attack 5, range 3;
    /// assist types get HP 25, attack max(1, 1) = 1, range 2. Any other value falls into the melee
    /// branch.
    /// </summary>
    protected void setAttributesByType(Character newMaster)
    {
        switch(robotType)
        {
            case RobotType.melee:
            default:
                setBaseMaxHP(Mathf.RoundToInt(newMaster.getBaseMaxHP() * 0.8f));
                attackBonus = Mathf.Max(2, Mathf.RoundToInt(newMaster.getAttackBonus() * 0.2f));
                attackRange = 1;
                displayName = "α-GO";
                break;
            case RobotType.ranged:
                setBaseMaxHP(Mathf.RoundToInt(newMaster.getBaseMaxHP() * 0.1f));
                attackBonus = Mathf.Max(2, Mathf.RoundToInt(newMaster.getAttackBonus() * 0.5f));
                attackRange = 3;
                displayName = "β-GO";
                break;
            case RobotType.assistBuff:
            case RobotType.assistDebuff:
            case RobotType.assistHPSpeed:
                setBaseMaxHP(Mathf.RoundToInt(newMaster.getBaseMaxHP() * 0.25f));
                attackBonus = Mathf.Max(1, Mathf.RoundToInt(newMaster.getAttackBonus() * 0.1f));
                attackRange = 2;
                displayName = "γ-GO";
                break;
        }
        setSpriteByType();
    }

    protected void setSpriteByType()
    {
        // Compares with the hero's camp, not the master's, so a robot serving an NPC of another
        // camp shows the enemy sprite.
        bool allyWithHero = (Camp == world.getHero().Camp);
        switch(robotType)
        {
            case RobotType.melee:
            default:
                charSpriteRenderer.sprite = allyWithHero ? meleeAllySprite : meleeEnemySprite;
                break;
            case RobotType.ranged:
                charSpriteRenderer.sprite = allyWithHero ? rangedAllySprite : rangedEnemySprite;
                break;
            case RobotType.assistBuff:
            case RobotType.assistDebuff:
            case RobotType.assistHPSpeed:
                charSpriteRenderer.sprite = allyWithHero ? assistAllySprite : assistEnemySprite;
                break;
        }
    }

    public override bool doTurn()
    {
        if (!base.doTurn())
        {
            return false;
        }

        if (!activated)
        {
            // do nothing but speding time
            return base.doTurn();
        }


        // When elapsed myTime reaches LifeTime, the robot deactivates, which spends time and ends
        // its turn.
        if (myTime - activateTime >= LifeTime)
        {
            Deactiveate(true);
        }
        else
        {
            if (world && Master != null && Master.Ref() != null)
            {
                // The camp is re-synced each turn so the robot follows its master if the master's
                // camp changes.
                setCamp(Master.Ref().Camp);
            }

            if (robotType == RobotType.assistBuff)
            {
                // Auras cover a square of viewDistance around the robot and are reapplied every
                // active turn; assistBuff gives same-camp characters +0.15 attack rate and +2 AC.
                List<BaseObject> objs = world.findObjsInArea(pos, viewDistance, Bomb.ExplodeShape.Square);
                foreach (BaseObject obj in objs)
                {
                    if (obj is Character && (obj as Character).Camp == Camp)
                    {
                        Character ally = obj as Character;
                        BuffAttack att = ally.addBuff(Buff.BuffType.Attack) as BuffAttack;
                        att.deltaAttackRate = 0.15f;
                        att.apply();

                        BuffAC ac = ally.addBuff(Buff.BuffType.AC) as BuffAC;
                        ac.deltaAC = 2;
                        ac.apply();
                    }
                }
            }

            if (robotType == RobotType.assistDebuff)
            {
                // assistDebuff targets only Mob instances of another camp, lowering attack rate by
                // 0.15 and AC by 2.
                List<BaseObject> objs = world.findObjsInArea(pos, viewDistance, Bomb.ExplodeShape.Square);
                foreach (BaseObject obj in objs)
                {
                    if (obj is Mob && (obj as Mob).Camp != Camp)
                    {
                        Mob mob = obj as Mob;
                        BuffAttack att = mob.addBuff(Buff.BuffType.Attack) as BuffAttack;
                        att.deltaAttackRate = -0.15f;
                        att.apply();

                        BuffAC ac = mob.addBuff(Buff.BuffType.AC) as BuffAC;
                        ac.deltaAC = -2;
                        ac.apply();
                    }
                }
            }

            if (robotType == RobotType.assistHPSpeed)
            {
                List<BaseObject> objs = world.findObjsInArea(pos, viewDistance, Bomb.ExplodeShape.Square);
                foreach (BaseObject obj in objs)
                {
                    if (obj is Character && (obj as Character).Camp == Camp)
                    {
                        Character ally = obj as Character;
                        BuffHP hp = ally.addBuff(Buff.BuffType.HP) as BuffHP;
                        // Heals each ally by 1 percent of its MaxHP per turn, for example 2 for
                        // MaxHP 200.
                        hp.deltaHP = ally.MaxHP * 0.01f;
                        hp.apply();
                    }
                }

                // A second area query feeds the slow aura, in which opposing Mobs lose 0.3 speed
                // rate.
                objs = world.findObjsInArea(pos, viewDistance, Bomb.ExplodeShape.Square);
                foreach (BaseObject obj in objs)
                {
                    if (obj is Mob && (obj as Mob).Camp != Camp)
                    {
                        Mob mob = obj as Mob;
                        BuffSpeed speed = mob.addBuff(Buff.BuffType.Speed) as BuffSpeed;
                        speed.deltaSpeedRate = -0.3f;
                        speed.apply();
                    }
                }
            }

            // The energy bar is refreshed only on active turns that did not expire.
            updateEnergyBar();
        }

        return base.doTurn();
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // Write order must match the read order in load.
        writer.Write(LifeTime);
        writer.Write(activateTime);
        writer.Write(activated);
        writer.Write(robotType);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        LifeTime = reader.Read<int>();
        activateTime = reader.Read<int>();
        activated = reader.Read<bool>();
        robotType = reader.Read<RobotType>();

        // Inactive robots are left as loaded; only an active one gets its type sprite and both HUD
        // bars back.
        if (activated)
        {
            setSpriteByType();
            charHUD.showHPBar();
            updateHPBar();
            charHUD.showEnergyBar();
            updateEnergyBar();
        }
    }
}
