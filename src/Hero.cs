/*
 * Drives the player character in a turn-based grid game: a mouse click becomes a HeroAction stored
 * in curAction, and doAction carries it out one turn at a time, walking with getCloser and then
 * attacking, picking up, interacting or throwing, with each step ending in endMyTurn. Every
 * spendTime call also counts down camouflage, cools skills and raises infection. Infection
 * thresholds choose the Human, HybridZombie or Zombie form, and the multipliers that setForm sets
 * feed the stat getters, damage formulas, armor class and speeds. Equipment effect components add
 * rates or flat deltas on top of these values. save and load handle the same fields in the same
 * order, and load then refreshes all of the hero's UI.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class Hero : Character
{
    #region ATTRIBUTES
    /// <summary>
    /// Raw attribute points. levelUp, debugLevelDown and itemChangeStatPoint change them, and
    /// getMight, getAccuracy and getCritical scale them by form and equipment before any formula
    /// uses them.
    /// </summary>
    protected int MIGHT = 14;
    protected int ACCURACY = 14;
    protected int CRITICAL = 14;
    /// <summary>
    /// Fraction of max HP per 1000 time units that increaseInfectionByTime applies.
    /// getHPRestoreRate multiplies it by formHPRestoreRate, which is -1 in Zombie form, so the same
    /// value heals a healthy human and drains a zombie.
    /// </summary>
    protected float hpRestoreRate = 0.005f;
    /// <summary>
    /// Multiplier on every amount passed to changeInfection, including decreases. getInfectionRate
    /// adds the equipment deltas to it.
    /// </summary>
    protected float infectionRate = 1f;
    protected float goldGainRate = 1f;
    protected float expGainRate = 1f;
    /// <summary>
    /// Grows by the new level number on each levelUp and shrinks by the same amount in
    /// debugLevelDown.
    /// </summary>
    protected int unusedAttributePoints;
    #endregion
    #region INFECTION
    /// <summary>
    /// Current infection, kept within [0, maxInfectionABS] by changeInfection.
    /// </summary>
    protected float infection;
    /// <summary>
    /// Fractions of maxInfectionABS that split the three bands. With a max of 100, values below 50
    /// are healthy, 50 up to but not including 90 are unhealthy, and 90 or more count as zombie.
    /// </summary>
    public const float InfectionHealthyPercentage = 0.5f;
    public const float InfectionZombiePercentage = 0.9f;
    protected float maxInfectionABS = 100;
    /// <summary>
    /// myTime at which infection damage or regeneration was last applied. setTime resets it, so a
    /// jump of the clock is never counted as elapsed infection time.
    /// </summary>
    protected int lastInfectApplyTime;
    #endregion
    #region INVENTORY
    protected int gold;
    #endregion
    #region FORM & CAMOUFLAGE
    /// <summary>
    /// Form multipliers that setForm assigns: all 1 for the human forms, the zombie values
    /// otherwise. They stay at zero until the first setForm, which Start performs.
    /// </summary>
    protected float formMightRate;
    protected float formAccuracyRate;
    protected float formCriticalRate;
    protected float formACRate;
    protected float formMoveSpeedRate;
    protected float formAttackSpeedRate;
    protected float formHPRestoreRate;
 
    /// <summary>
    /// True while a multi-cell path walk is under way. When it is cleared in the middle of a walk,
    /// onMoveComplete drops the Move action after the current step.
    /// </summary>
    protected bool isMovingToTarget;
    /// <summary>
    /// Action in progress. handle starts a new action only when this is null; completion callbacks,
    /// interrupt and failure paths clear it.
    /// </summary>
    protected HeroAction curAction;
    /// <summary>
    /// if times > 0, then it is in form camouflage
    /// </summary>
    protected int camouflageTicker;
    /// <summary>
    /// Camp that the Camp property reports while camouflageTicker is positive.
    /// </summary>
    protected Camp fakeCamp;
    /// <summary>
    /// updateHeroForm assigns Camouflage only while the ticker is positive. Invalid is assigned
    /// only by takeOffCamouflage, so that the next updateHeroForm re-applies a form from the
    /// infection bands.
    /// </summary>
    public enum HeroForm
    {
        Human,
        HybridZombie,
        Zombie,
        Camouflage,
        Invalid,
    }
    private HeroForm heroForm;
    #endregion
    /// <summary>
    /// Damage formula used when the Hand1 slot is empty. It is rebuilt by updateHandDamageFormular.
    /// </summary>
    private DamageFormular handDamageFormular;
    /// <summary>
    /// Sum of every time value passed to spendTime. getFinalScore divides it by 1000 to get
    /// seconds.
    /// </summary>
    public int totalTimeIngame;
    public int peopleSaved;
    public int zombiesCreated;
    public int enemiesKilled;
    // handle a cell
    private CellHandleType cellHandleType = CellHandleType.None;
    private Item itemToHandle;
    public int Gold { get { return gold; } }
    /// <summary>
    /// While camouflaged, anything that reads Camp, including this class's own camp comparisons,
    /// sees the fake camp.
    /// </summary>
    public override Camp Camp
    {
        get
        {
            return camouflageTicker > 0 ? fakeCamp : camp;
        }
    }
    /// <summary>
    /// Creates the hero HUD from the world's prefab and parents it at local origin. Start and the
    /// UI updates need charHUD to exist already.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        name = "Hero";
        displayName = "You";
        setCamp(Camp.Human);
        GameObject heroHUDGO = GameObject.Instantiate(world.heroHUDPrefab);
        charHUD = heroHUDGO.GetComponent<CharHUD>();
        heroHUDGO.transform.SetParent(gameObject.transform);
        heroHUDGO.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
    }
    // Use this for initialization
    protected override void Start()
    {
        // setForm(Human) must run before moveSpeed, getMight and the other getters are used,
        // because the form rates are zero until it does. The calls after it push the starting
        // values to the UI.
        base.Start();
        charHUD.showHPBar();
        setForm(Hero.HeroForm.Human);
        updateEnegyBar();
        updateHeroForm();
        world.ui.updateGoldNum(gold);
        world.ui.updateKeysText(getKeysNum());
        world.ui.updateHeroPortraitLvl(LVL);
        world.ui.updateInfection(infection, maxInfectionABS);
        world.ui.updateSkillButtons(skillList);
        updateHandDamageFormular();
    }
    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }
    /// <summary>
    /// Because lastInfectApplyTime moves together with myTime, a rewind such as the one in
    /// tryToResurrect does not produce a negative or inflated infection interval.
    /// </summary>
    public override void setTime(int newTime)
    {
        base.setTime(newTime);
        lastInfectApplyTime = myTime;
    }
    private void updateHandDamageFormular()
    {
        // Called at start and on every level change, so the bare-hand formula is always rebuilt
        // with the same arguments.
        handDamageFormular = new DamageFormular(1, 3, 0);
    }
    /// <summary>
    /// Moves the item to index 0 of the bag. It returns false, with no change, when the item is not
    /// in the bag. The slot refresh runs as a coroutine with a 0.2 second argument.
    /// </summary>
    public virtual bool setBagItemToTop(Item item, bool top)
    {
        if (!bagItems.Remove(item))
        {
            return false;
        }
        this.bagItems.Insert(0, item);
        StartCoroutine(world.updateHeroBagSlotsCoroutine(0.2f, true));
        return true;
    }
    public override bool addItemToBag(Item item, bool isPickingUp)
    {
        // Name and amount are read before the base call, and they are passed to the quest manager
        // only when the base accepts the item.
        string itemName = item.name;
        int itemAmount = item.Amount;
        if (base.addItemToBag(item, isPickingUp))
        {
            if (world.QuestMgr != null)
            {
                world.QuestMgr.onCollectItem(itemName, itemAmount);
            }
            world.updateHeroBagSlots();
            // Only plain keys refresh the counter; getKeysNum counts only items named "Key".
            if (item.name == "Key")
            {
                world.ui.updateKeysText(getKeysNum());
            }
            return true;
        }
        return false;
    }
    public override bool removeItemFromBag(Item item)
    {
        if (base.removeItemFromBag(item))
        {
            world.updateHeroBagSlots();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Chooses the energy bar color from rounded infection. The lower test is strict less-than and
    /// the upper test strict greater-than, so with a max of 100, infection 49.6 rounds to 50 and
    /// shows the default color, 90 keeps the default color, and 91 switches to the third color.
    /// </summary>
    protected void updateEnegyBar()
    {
        Color currentColor = new Color(0.99215686f, 0.023529412f, 0.81960785f);
        int healthyInfection = Mathf.RoundToInt(maxInfectionABS * InfectionHealthyPercentage);
        int zombieInfection = Mathf.RoundToInt(maxInfectionABS * InfectionZombiePercentage);
        if (Mathf.RoundToInt(infection) < healthyInfection)
        {
            currentColor = new Color(0.88235295f, 0.25490198f, 0.007843138f);
        }
        else if (Mathf.RoundToInt(infection) > zombieInfection)
        {
            currentColor = new Color(0.41568628f, 0.007843138f, 0.9843137f);
        }
        (charHUD as HeroCharHUD).updateEnergyBar(Mathf.RoundToInt(infection), Mathf.RoundToInt(maxInfectionABS), currentColor);

    }
    public Hero.HeroForm getHeroForm()
    {
        return heroForm;
    }
    /// <summary>
    /// Returns the amount of the first bag item named "Key", or 0 when there is none.
    /// </summary>
    private int getKeysNum()
    {
        foreach (Item item in bagItems)
        {
            if (item.name == "Key")
            {
                return item.Amount;
            }
        }
        return 0;
    }
    public int getFinalScore()
    {
        // Integer division, so partial seconds are dropped before the score formula.
        int aliveTimeSeconds = totalTimeIngame / 1000;
        // Weighted deeds times 200 * TotalLevel divided by seconds alive, so a faster run scores
        // higher. Example: 2 saved, 1 created and 4 killed give 50; with TotalLevel 10 and 600
        // seconds the factor is 3.33, for a score of 167.
        int finalScore = Mathf.RoundToInt((peopleSaved * 10 + zombiesCreated * 10 + enemiesKilled * 5) * (200f * Design.TotalLevel / aliveTimeSeconds));
        return finalScore;
    }
    public void onMouseClick(Vector3 mousePos)
    {
        // Clicks are ignored outside the hero's turn.
        if (!isDoingMyTurn)
            return;

        Vector3 wp = Camera.main.ScreenToWorldPoint(mousePos);
        int cell = world.worldPosToTile(wp, true);
        // A click on a different cell while walking only clears isMovingToTarget, which ends the
        // walk after the current step. A click on the walk's own destination reaches handle, which
        // refuses it because curAction is set.
        if (isMovingToTarget && curAction && cell != curAction.dst)
        {
            isMovingToTarget = false;
        }
        else
        {
            handle(cell);
        }
    }
    #region ACTIONS
    public void castSkill()
    {
        if (!isDoingMyTurn)
            return;
        // Steps run in this order: cancel the pending action, add the CanInfect buff only when the
        // visible camp is Human, cast the first skill centred on the hero, raise infection, spend
        // the cast time and end the turn.
        GLog.h("You feel the power of M-Virus comming out of your body.");
        interrupt();
        if(this.Camp == Camp.Human)
        {
            // addBuff can return a non-BuffCanInfect or null, so the buff is configured only when
            // the cast succeeds.
            BuffCanInfect buffInfect = addBuff(Buff.BuffType.CanInfect) as BuffCanInfect;
            if(buffInfect != null)
            {
                buffInfect.srcCharRef.Set(this);
                buffInfect.apply();
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("infect");
            }
        }
        // use skill 
        SkillBloodlust skill = skillList[0] as SkillBloodlust;
        skill.centerPos = pos;
        skill.cast();
        // and then end your turn
        changeInfection(maxInfectionABS * 0.15f);
        spendTime(skill.castingTime);
        endMyTurn();
    }
    protected override void endMyTurn()
    {
        // Both UI hooks are empty, so ending the turn relies entirely on the base class.
        disableUI();
        base.endMyTurn();
    }
    /// <summary>
    /// Rest a time unit, calling this will give you a turn.
    /// </summary>
    public void restATurn()
    {
        // Resting is refused outside the hero's turn and while a non-Move action is pending. This
        // also makes getCloser's restATurn call do nothing during pickup, attack or interact
        // approaches.
        if (!isDoingMyTurn)
            return;

        if (isDoingOtherAction())
            return;

        spendTime(R.TIME_UNIT);
        endMyTurn();
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("restATurn");
    }
    /// <summary>
    /// A queued action continues on every turn the base grants, so a path walk or approach advances
    /// one step per turn without further clicks.
    /// </summary>
    public override bool doTurn()
    {
        if (!base.doTurn())
        {
            return false;
        }
        enableUI();

        if (curAction != null)
        {
            doAction();
        }
        return true;
    }
    #region doAction
    protected override void doAction()
    {
        // Runs for both new clicks, through handle, and continued actions, through doTurn.
        base.doAction();
        checkVisibleEnemies();

        if (curAction == null) return;
        switch (curAction.type)
        {
            case ActionType.Move:
                // getCloser returns false when no step was taken, such as no path, standing on the
                // destination, a locked door or being overloaded, and the Move action then ends
                // with the turn. When it returns true, onMoveComplete ends the turn.
                if (!getCloser(curAction.dst))
                {
                    isMovingToTarget = false;
                    curAction = null;
                    endMyTurn();
                }
                break;
            case ActionType.Attack:
                // Targets that carry a Damageable component go through the variant that does not
                // require a living Character.
                if (curAction.target && curAction.target.GetComponent<Damageable>() != null)
                {
                    actAttackDamageableECS(curAction);
                }
                else
                {
                    actAttack(curAction);
                }
                break;
            case ActionType.Pickup:
                actPickUp(curAction);
                break;
            case ActionType.Interact:
                actInteract(curAction);
                break;
            case ActionType.Throw:
                actThrow(curAction);
                break;
            default:
                break;
        }
    }
    #endregion
    /// <summary>
    /// Move is excluded so that a walk in progress does not block resting.
    /// </summary>
    public bool isDoingOtherAction()
    {
        return curAction != null && curAction.type != ActionType.Move;
    }
    /// <summary>
    /// handler for different cell
    /// </summary>
    /// <returns></returns>
    public virtual bool handle(int cell)
    {
        if (cell < 0 || cell >= world.getLevel().map.Count)
            return false;

        if (!isAlive() || curAction)
            return false;

        Actor toActor = world.findActor(cell);
        List<Item> toItems = world.getItemsAtPos(cell);
        BaseObject interactable = world.findInCell<BaseObject>(cell);
        // Field of view is recomputed before the cell's fieldOfView flag is read, so priorities
        // use current visibility.
        world.observe();
        world.debugDrawFieldView();
        bool isFieldOfView = world.getLevel().map[cell].fieldOfView;
        bool isVisited = world.getLevel().map[cell].visited;
        if (cellHandleType != CellHandleType.None)
        {
            // Throw queues an action for doAction. Cast fires the wand at once and leaves
            // curAction null, so the later doAction does nothing for it.
            if (cellHandleType == CellHandleType.Throw)
            {
                curAction = ScriptableObject.CreateInstance<HeroAction>();
                curAction.type = ActionType.Throw;
                curAction.target = itemToHandle;
                curAction.dst = cell;
            }
            else
            if (cellHandleType == CellHandleType.Cast)
            {
                if (itemToHandle is Wand)
                {
                    (itemToHandle as Wand).cast(pos, cell);
                }

                setDirToCell(cell);
                curAction = null;

                ModalPanelManager.Instance().ClosePanel();
            }
            // In both targeting modes the panel closes, the bag UI is told a cell was chosen and
            // the mode resets, so the next click is handled normally.
            ModalPanelManager.Instance().ClosePanel();
            World.instance.ui.bagUI.finishedChooseCell();
            cellHandleType = CellHandleType.None;
        }
        else
        if (isFieldOfView && toActor is Mob)
        {
            var mob = toActor as Mob;
            // An invisible mob is treated as empty ground, and the hero walks to its cell.
            if (mob.IsInvisible())
            {
                curAction = ScriptableObject.CreateInstance<HeroAction>();
                curAction.type = ActionType.Move;
                curAction.dst = cell;
            }
            else if (mob.Camp == this.Camp)
            {
                // A same-camp mob that is not the hero's own follower and accepts interaction is
                // interacted with. Otherwise the hero walks there; getCloser lets the hero step
                // onto a same-camp character.
                if ((mob.Master == null || mob.Master.Ref() != this) && mob.canInteract())
                {
                    curAction = ScriptableObject.CreateInstance<HeroAction>();
                    curAction.type = ActionType.Interact;
                    curAction.target = toActor;
                }
                else
                {
                    curAction = ScriptableObject.CreateInstance<HeroAction>();
                    curAction.type = ActionType.Move;
                    curAction.dst = cell;
                }
            }
            else
            {
                // Any mob in a different visible camp is attacked, which also removes camouflage
                // in actAttack.
                curAction = ScriptableObject.CreateInstance<HeroAction>();
                curAction.type = ActionType.Attack;
                curAction.target = toActor;
            }
        }
        else
        if (isFieldOfView && interactable && interactable.GetComponent<Interactable>() != null)
        {
            curAction = ScriptableObject.CreateInstance<HeroAction>();
            curAction.type = ActionType.Interact;
            curAction.target = interactable;
        }
        else
        if (isFieldOfView && interactable && interactable.GetComponent<Damageable>() != null)
        {
            curAction = ScriptableObject.CreateInstance<HeroAction>();
            curAction.type = ActionType.Attack;
            curAction.target = interactable;
        }
        else
        if (isFieldOfView && toItems != null)
        {
            // Only the first item becomes the target, but pickUpItems collects everything on the
            // cell.
            curAction = ScriptableObject.CreateInstance<HeroAction>();
            curAction.type = ActionType.Pickup;
            curAction.target = toItems[0];
            curAction.dst = cell;
        }
        else if (!isMovingToTarget && curAction == null)
        {
            curAction = ScriptableObject.CreateInstance<HeroAction>();
            curAction.type = ActionType.Move;
            curAction.dst = cell;
        }

        doAction();

        return true;
    }
    /// <summary>
    /// Checks two sources in order: the UI's never-die option, which restores only 2 HP, then the
    /// first resurrect effect among equipment, which is destroyed and restores MaxHP. Both cancel
    /// the pending action and rewind myTime by 2000 through setTime, which also resets the
    /// infection timer.
    /// </summary>
    private bool tryToResurrect()
    {
        if (world.ui.NeverDie())
        {
            world.ui.FakeDie();
            addHP(2f);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
            interrupt();
            setTime(myTime - 2000);
            return true;
        }
        var effectComponents = getEffectsInEquipments<ArmorEffectResurrect>();
        // Only the first resurrect effect found is consulted, even when several pieces of
        // equipment carry one.
        if (effectComponents.Count > 0 && (effectComponents[0] as ArmorEffectResurrect).CanResurrect())
        {
            var equip = effectComponents[0].GetComponent<Equipment>();
            GLog.p("The " + equip.displayName + " makes you back to life.");
            equip.DestroySelf();
            addHP(MaxHP);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
            interrupt();
            setTime(myTime - 2000);
            return true;
        }
        return false;
    }
    public override void die(BaseObject killer)
    {
        // The death message, turn end, blood and death sounds happen before resurrection is tried,
        // so a resurrected hero still sees them.
        string dieReason = killer == null ? "killed." : "killed by " + killer.displayName;
        GLog.n("You were " + dieReason);
        endMyTurn();
        world.createBlood(transform, bioType);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("mob_die3");
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hero_die");
        Sequence sequence = DOTween.Sequence();
        if(tryToResurrect())
        {
            return;
        }
        // Reached only when no resurrection applies: analytics, game-over music after 1.5 seconds,
        // a 2 second fade of sprite and shadow, the hidden HUD and the world's game over.
        logDieEvent(dieReason);
        sequence.AppendCallback(() =>
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("gameover");
        }).SetDelay(1.5f);
        charSpriteRenderer.DOFade(0, 2f);
        shadowSR.DOFade(0, 2f);
        charHUD.gameObject.SetActive(false);
        world.gameOver();
    }
    private void logDieEvent(string dieReason)
    {
        //check serum
        int serumLeft = 0;
        // Both serum kinds are added into one count for the event.
        Item serum = findItemInBag("Antiserum");
        if (serum)
        {
            serumLeft += serum.Amount;
        }
        Item smallSerum = findItemInBag("Small Antiserum");
        if (smallSerum)
        {
            serumLeft += smallSerum.Amount;
        }

        string eventName = "GameOver";
        var bindEventParam = new Dictionary<string, object>()
        {
            {"depth", world.Depth},
            {"reason", dieReason},
            {"serumLeft", serumLeft},
            {"logs", UI.getFullLogsString() },
        };
        // Unity Analytics custom event with depth, reason, serum count and the full log text.
        Analytics.CustomEvent(eventName, bindEventParam);

    }
    public void attackCurrentTarget()
    {
        if (enemy == null)
            return;
    }
    public override bool IsInvisible()
    {
        return base.IsInvisible();
    }
    private void checkVisibleEnemies()
    {

    }
    protected virtual bool actAttackDamageableECS(HeroAction action)
    {
        // Any BaseObject qualifies here. Unlike actAttack, there is no alive check and no
        // camouflage removal.
        BaseObject target = action.target as BaseObject;
        if (target == null)
        {
            isMovingToTarget = false;
            curAction = null;
            endMyTurn();
            return false;
        }
        Equipment equipmentInHand1 = wearingSlots[Character.BodyPart.Hand1];
        bool canUseRangedWeapon = equipmentInHand1 is RangedWeapon;
        // Melee requires adjacency. A ranged weapon requires visual distance no greater than its
        // range, so range 5 hits at distance 5 but not at 6.
        bool close = !canUseRangedWeapon && world.getLevel().adjacent(pos, target.getPos());
        int rangedWeaponRange = canUseRangedWeapon ? (equipmentInHand1 as RangedWeapon).getRange() : 0;
        close = close || (canUseRangedWeapon && !(distanceInVisual(target) > rangedWeaponRange));
        //attack
        if (close)
        {
            // Cost is the base attack time scaled by weapon speed; for example, 1000 with speed
            // 0.8 spends 800.
            float time = attackTime();
            if (equipmentInHand1 != null)
                time *= (equipmentInHand1 as Weapon).getSpeed();
            spendTime(time);
            // Finishing earlier sprite tweens first keeps repeated shake-scale tweens from
            // stacking on the sprite scale.
            charSpriteObj.transform.DOComplete(true);
            setDirToCell(target.getPos());
            if (canUseRangedWeapon)
            {
                charSpriteObj.transform.DOShakeScale(0.1f, 0.5f, 2, 30, true);
                var weapon = equipmentInHand1 as RangedWeapon;
                weapon.fireBullet(target);
                attackMsg = Design.Instance.rangedAttackMsg;
            }
            else
            {
                // Melee damage is applied only when the shake finishes, through onAttackComplete,
                // which also clears curAction.
                charSpriteObj.transform.DOShakeScale(0.1f, 0.5f, 2, 30, true).OnComplete(() =>
                {
                    onAttackComplete(equipmentInHand1 as Weapon, target);
                });
                attackMsg = Design.Instance.meleeAttackMsg;
            }
            //object name
            attackMsg = attackMsg.Replace("ATTACKER", displayName);
            attackMsg = attackMsg.Replace("TARGET", target.displayName);
            //stop
            isMovingToTarget = false;
            return false;
        }
        // Located properly, but there are no melee enemies to attack.
        // Try to move closer.
        if (world.getLevel().map[target.getPos()].fieldOfView)
        {
            if (getCloser(target.getPos()))
            {
                return true;
            }
        }

        //stop
        isMovingToTarget = false;
        curAction = null;
        endMyTurn();
        return false;
    }
    protected virtual bool actAttack(HeroAction action)
    {
        // Stores the target in enemy. A non-Character target ends the action and the turn.
        enemy = action.target as Character;
        if (enemy == null)
        {
            isMovingToTarget = false;
            curAction = null;
            endMyTurn();
            return false;
        }
        Equipment equipmentInHand1 = wearingSlots[Character.BodyPart.Hand1];
        bool canUseRangedWeapon = equipmentInHand1 is RangedWeapon;
        // Unlike the ranged test, melee also requires the enemy to be alive.
        bool close = !canUseRangedWeapon && world.getLevel().adjacent(pos, enemy.getPos()) && enemy.isAlive();
        int rangedWeaponRange = canUseRangedWeapon ? (equipmentInHand1 as RangedWeapon).getRange() : 0;
        close = close || (canUseRangedWeapon && !(distanceInVisual(enemy) > rangedWeaponRange));
        //attack
        if (close)
        {
            float time = attackTime();
            if (equipmentInHand1 != null)
                time *= (equipmentInHand1 as Weapon).getSpeed();
            spendTime(time);
            charSpriteObj.transform.DOComplete(true);
            setDirToCell(enemy.getPos());
            if (canUseRangedWeapon)
            {
                charSpriteObj.transform.DOShakeScale(0.1f, 0.5f, 2, 30, true);
                var weapon = equipmentInHand1 as RangedWeapon;
                weapon.fireBullet(enemy);
                attackMsg = Design.Instance.rangedAttackMsg;
            }
            else
            {
                charSpriteObj.transform.DOShakeScale(0.1f, 0.5f, 2, 30, true).OnComplete(() =>
                {
                    onAttackComplete(equipmentInHand1 as Weapon, enemy);
                });
                attackMsg = Design.Instance.meleeAttackMsg;
            }
            //object name
            attackMsg = attackMsg.Replace("ATTACKER", displayName);
            attackMsg = attackMsg.Replace("TARGET", enemy.displayName);
            //stop
            isMovingToTarget = false;
            // Attacking breaks camouflage immediately, so Camp reverts to the real camp.
            if (camouflageTicker > 0)
            {
                takeOffCamouflage();
            }
            return false;
        }
        // Located properly, but there are no melee enemies to attack.
        // Try to move closer.
        if (world.getLevel().map[enemy.getPos()].fieldOfView)
        {
            if (getCloser(enemy.getPos()))
            {
                return true;
            }
        }

        //stop
        isMovingToTarget = false;
        curAction = null;
        endMyTurn();
        return false;
    }

    protected virtual bool actPickUp(HeroAction action)
    {
        if (action == null)
        {
            return false;
        }

        // While getCloser moves the hero, its onMoveComplete handles the pickup on arrival. The
        // code below runs only when no step is taken, normally because the hero already stands on
        // the cell.
        int cell = action.dst;

        if (getCloser(cell))
        {
            return true;
        }

        if (pos == curAction.dst)
        {
            int pickedNums = pickUpItems(pos);
            if (pickedNums > 0)
            {
                // Costs TIME_TO_PICK_UP per item picked; nothing is spent when nothing is picked,
                // but the turn still ends.
                spendTime(Design.TIME_TO_PICK_UP * pickedNums);
            }
        }
        endMyTurn();
        curAction = null;
        isMovingToTarget = false;
        return false;
    }
    private bool actInteract(HeroAction action)
    {
        BaseObject target = action.target as BaseObject;
        // Interaction requires adjacency and costs one TIME_UNIT. The actual interaction waits for
        // the shake tween, and onInteractComplete clears the action and ends the turn.
        bool close = world.getLevel().adjacent(pos, target.getPos());
        if (close)
        {
            spendTime(R.TIME_UNIT);
            setDirToCell(target.getPos());
            charSpriteObj.transform.DOShakeScale(0.1f, 0.5f, 2, 30, true).OnComplete(() =>
            {
                onInteractComplete(target);
            });
            isMovingToTarget = false;
            return false;
        }

        if (world.getLevel().map[target.getPos()].fieldOfView)
        {
            if (getCloser(target.getPos()))
            {
                return true;
            }
        }
        //stop
        isMovingToTarget = false;
        curAction = null;
        endMyTurn();
        return false;
    }
    private bool actThrow(HeroAction action)
    {
        // if it is a equipment, take it off first
        if (action.target is Equipment)
        {
            // Worn equipment is taken off the body and its events are unregistered before it
            // leaves the hero. Bag items are thrown directly.
            Equipment equip = action.target as Equipment;
            // if the equipment comes from body, take it off first
            if (!isItemInBag(equip))
            {
                removeEquipmentFromBody(equip);
                equip.unregisterEvent();
            }
        }
        (action.target as Item).throwMe(getPos(), action.dst);
        setDirToCell(action.dst);
        return false;
    }
    #region complete callbacks
    public override void onThrowComplete(Item item)
    {
        base.onThrowComplete(item);
        curAction = null;
        isMovingToTarget = false;
    }
    public override void onCastComplete(Wand wand, int cell)
    {
        base.onCastComplete(wand, cell);
        curAction = null;
        isMovingToTarget = false;
    }
    #endregion
    /// <summary>
    /// Using a bag item cancels any pending action, spends TIME_TO_USE_ITEM and ends the turn.
    /// </summary>
    public void onItemInBagUsed()
    {
        interrupt();
        spendTime(Design.TIME_TO_USE_ITEM);
        endMyTurn();
    }
    /// <summary>
    /// Clears the pending action and walk flag without spending time or ending the turn.
    /// </summary>
    public void interrupt()
    {
        isMovingToTarget = false;
        curAction = null;
    }
    /// <summary>
    /// Form scales only the base speed, and equipment deltas are added afterwards unscaled.
    /// Example: base 1 in Zombie form (0.7) with a +0.1 effect gives 0.8.
    /// </summary>
    public override float moveSpeed()
    {
        float equipEffectSpeedRate = 0f;
        var equipCompMoveSpeeds = getEffectsInEquipments<ArmorEffectMoveSpeed>();
        foreach (var c in equipCompMoveSpeeds)
        {
            equipEffectSpeedRate += (c as ArmorEffectMoveSpeed).DeltaRate;
        }
        return base.moveSpeed() * formMoveSpeedRate + equipEffectSpeedRate;
    }
    /// <summary>
    /// Returns true only when a move step starts. Zero or negative speed costs a TIME_UNIT with no
    /// movement. Standing on the target rests. An adjacent target is stepped onto when allowed, and
    /// locked doors use keys. Any other target is reached by pathfinding over known cells.
    /// </summary>
    protected virtual bool getCloser(int target)
    {
        if (moveSpeed() <= 0)
        {
            spendTime(R.TIME_UNIT);
            setDirToCell(target);
            charSpriteObj.transform.DOShakeScale(0.1f, 0.5f, 2, 30, true);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("restATurn");
            GLog.n(this.displayName + " can't move. The equipments are too heavy for you, take them off.");
            return false;
        }

        Level l = world.getLevel();
        int step = -1;
        if (target == pos)
        {
            restATurn();
        }
        else if (world.getLevel().adjacent(pos, target))
        {
            // the target maybe occupied by other actor like hero ally etc
            Actor actor = world.findActor(target);
            bool collide = world.collideWith(target, CollisionType.Actor);
            // && binds tighter than ||: the step is allowed when the cell has no actor and no
            // actor collision, or when it holds a character of the hero's visible camp.
            if (actor == null && !collide || (actor is Character && (actor as Character).Camp == this.Camp))
            {
                if (l.map[target].passable || l.map[target].avoid)
                {
                    step = target;
                    isMovingToTarget = false;
                }
                // A locked door never becomes the step. It costs a TIME_UNIT and ends the turn
                // whether or not a key works. With the key, a zombie door becomes stairs down and
                // a regular door becomes an empty door.
                if (l.map[target].type == CellType.LOCKED_DOOR || l.map[target].type == CellType.LOCKED_ZOMBIE_DOOR)
                {
                    int unlockedType = l.map[target].type == CellType.LOCKED_ZOMBIE_DOOR ? CellType.STAIRS_DOWN : CellType.EMPTY_DOOR;
                    string keyName = l.map[target].type == CellType.LOCKED_ZOMBIE_DOOR ? "Zombie Key" : "Key";
                    string soundEffectName = "unlock_door";
                    step = -1;
                    isMovingToTarget = false;
                    spendTime(R.TIME_UNIT);
                    // use key
                    Item key = findItemInBag(keyName);
                    if (key != null && key.use(this, null))
                    {
                        world.setLevelCellType(l.map[target], unlockedType);
                        world.updateMapCell(target);
                        world.ui.updateKeysText(getKeysNum());
                        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(soundEffectName);
                    }
                    else
                    {
                        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("door_locked2");
                        GLog.n(this.displayName + " need a " + keyName + " to unlock it.");
                        world.effects.speak(transform, "I need a " + keyName);
                    }
                    endMyTurn();
                }
            }
        }
        else
        {
            int len = world.getLevel().length();
            bool[] passable = new bool[len];
            for (int n = 0; n < len; n++)
            {
                // Only passable cells the hero has visited or mapped count, so paths never go
                // through unexplored areas.
                passable[n] = l.map[n].passable && (l.map[n].visited || l.map[n].mapped);
            }
            // A walk sets isMovingToTarget, so onMoveComplete keeps the Move action until the last
            // step, which goes through the adjacent branch and clears the flag. A result of -1
            // means no path, and the method returns false.
            step = world.findPath(this, pos, target, passable, l.map);
            isMovingToTarget = true;
        }

        if (step != -1)
        {
            //spend time
            spendTime(moveTime());
            move(step);
            Camera.main.GetComponent<CameraFollowChar>().enabled = true;
            return true;
        }

        return false;
    }
    protected override void move(int step)
    {
        base.move(step);
        setDirToCell(step);
        // The origin is captured before setPos so that onMoveComplete receives the cell the hero
        // left.
        int fromPos = pos;
        setPos(step);
        #region update pos
        Vector3 newPos = World.TileToWorldPos(step);

        float moveAnimationTime = 0.2f;
        // Finishing any running move tween snaps the hero to its last target before the new 0.2
        // second linear move starts.
        transform.DOComplete(true);
        transform.DOMove(newPos, moveAnimationTime, false)
            .OnComplete(() =>
            {
                onMoveComplete(fromPos);
            }).SetEase(Ease.Linear);
        Sequence s = DOTween.Sequence();
        s.Append(spriteTransform.DOLocalMoveY(spriteLocalPos.y + 0.05f, 0.1f, false));
        s.Append(spriteTransform.DOLocalMoveY(spriteLocalPos.y, 0.1f, false));
        // UnityEngine.Random.Range with ints excludes the maximum, so the suffix is 17 to 20.
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Foot_Dirt1_BareWalk" + Random.Range(17, 21));
        #endregion
    }
    private void onInteractComplete(BaseObject actor)
    {
        // Both the BaseObject's own interact and any Interactable component run, in that order.
        actor.interact(this);
        Interactable interactable = actor.GetComponent<Interactable>();
        if (interactable != null)
        {
            interactable.Interact(this);
        }
        curAction = null;
        endMyTurn();
    }
    protected override void onMoveComplete(int fromPos)
    {
        if (curAction != null)
        {
            switch (curAction.type)
            {
                case ActionType.Move:
                    // arive destination and there are stuff or take auto pick up
                    if (!isMovingToTarget)
                    {
                        if (pos == curAction.dst)
                        {
                            // Auto pickup applies only when the hero actually reached the chosen
                            // destination.
                            int pickedNums = pickUpItems(pos);
                            if (pickedNums > 0)
                            {
                                spendTime(Design.TIME_TO_PICK_UP * pickedNums);
                            }
                        }

                        curAction = null;
                        switch (world.getLevel().map[pos].type)
                        {
                            // Allies are deactivated before the level change. The analytics event
                            // records depth and elapsed world time in TIME_UNIT turns.
                            case CellType.STAIRS_DOWN:
                                world.deactiveAllAllies();
                                string eventName = "descend";
                                var bindEventParam = new Dictionary<string, object>()
                                {
                                    {"fromDepth", world.Depth},
                                    {"turnsUsed", turnManager.getWorldTime()/R.TIME_UNIT},
                                };
                                Analytics.CustomEvent(eventName, bindEventParam);
                                world.descend();
                                break;
                            case CellType.STAIRS_UP:
                                world.deactiveAllAllies();
                                string eventName2 = "ascend";
                                var bindEventParam2 = new Dictionary<string, object>()
                                {
                                    {"fromDepth", world.Depth},
                                    {"turnsUsed", turnManager.getWorldTime()/R.TIME_UNIT},
                                };
                                Analytics.CustomEvent(eventName2, bindEventParam2);
                                world.ascend();
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case ActionType.Pickup:
                    // arive destination and there are stuff or take auto pick up
                    if (pos == curAction.dst)
                    {
                        List<Item> items = world.getItemsAtPos(pos);
                        if (items != null)
                        {
                            int pickedNums = pickUpItems(pos);
                            if (pickedNums > 0)
                            {
                                spendTime(Design.TIME_TO_PICK_UP * pickedNums);
                            }
                        }
                        curAction = null;
                    }
                    break;
                default:
                    break;
            }
        }

        // The turn ends on every completed move, and field of view is recomputed from the new
        // position.
        endMyTurn();

        base.onMoveComplete(fromPos);
        world.observe();
        world.debugDrawFieldView();
    }
    protected override void onAttackComplete(Weapon w, BaseObject target)
    {
        // The hit sound plays only when attack reports success. The action is cleared either way.
        if (attack(w, target))
        {
            world.playHitSound(w, target);
        }
        curAction = null;
        base.onAttackComplete(w, target);
    }
    #endregion
    /// <summary>
    /// random damage bonus
    /// weapon damage is calculated in calcDamage
    /// </summary>
    /// <returns></returns>
    public override float getAttackBonus()
    {
        int weaponDamageBonus = 0;
        Equipment equipmentInHand1 = wearingSlots[Character.BodyPart.Hand1];
        // An empty hand uses the bare-hand formula's bonus; otherwise the Hand1 item is read as a
        // Weapon.
        if (!equipmentInHand1)
        {
            weaponDamageBonus = handDamageFormular.damageBonus;
        }
        else
        {
            Weapon weapon = equipmentInHand1 as Weapon;
            weaponDamageBonus = weapon.getDamageBonus();
        }
        // infection *0%~+20% dmg
        float infectionEffectRate = 1f + (infection / maxInfectionABS) * 0.2f;
        float buffRate = 1f;
        Buff buffAtk = findBuff(Buff.BuffType.Attack);
        if (buffAtk != null)
        {
            float delta = (buffAtk as BuffAttack).deltaAttackRate;
            // Only negative attack buffs are reduced by debuffResistance; a -0.4 delta with
            // resistance 0.5 becomes -0.2.
            if (delta < 0)
            {
                delta *= (1 - debuffResistance);
            }
            buffRate += delta;
        }
        // Example: accuracy 14 gives 1 effect point, the hand bonus is 0, infection 50 gives 1.1
        // and there is no buff, so the bonus is 1.1. Negative results are raised to 0.
        float attackBonus = (getStatisticEffectPointsZombieHero(getAccuracy()) + weaponDamageBonus) * infectionEffectRate * buffRate;
        if (attackBonus < 0)
        {
            attackBonus = 0;
        }
        return attackBonus;
    }
    /// <summary>
    /// Returns one rolled value from calcWeaponDamage, rounded; each call rolls again.
    /// </summary>
    public int getCurrentAvarageDamageForClone()
    {
        return Mathf.RoundToInt(calcWeaponDamage());
    }
    private float calcWeaponDamage()
    {
        // Might effect points plus one roll from the weapon or bare hand. A negative total is
        // clamped to 0 and logged as a warning.
        float weaponDamage = getStatisticEffectPointsZombieHero(getMight()) ;
        Equipment equipmentInHand1 = wearingSlots[Character.BodyPart.Hand1];
        if (equipmentInHand1)
        {
            Weapon weapon = equipmentInHand1 as Weapon;
            weaponDamage += weapon.rollDamage();
        }
        else
        {
            weaponDamage += handDamageFormular.rollDamage();
        }
        if (weaponDamage < 0)
        {
            weaponDamage = 0;
            Debug.LogWarning("error calculating weaponDamage");
        }
        return weaponDamage;
    }
    public override void calcDamage(Damage damage)
    {
        // Total points are weapon damage plus attack bonus. The bonus is computed again for the
        // log line, which gives the same value because it has no randomness.
        float weaponDamage = calcWeaponDamage();
        float points = weaponDamage + getAttackBonus();
        // The effect points are a float, so the division keeps fractions. Critical 14 gives 1
        // point, and 3 + 1/50*5 = 3.1% before the weapon's own critical is added.
        float critPercent = 3 + (getStatisticEffectPointsZombieHero(getCritical()) / 50) * 5;
        Equipment equipmentInHand1 = wearingSlots[Character.BodyPart.Hand1];
        if (equipmentInHand1)
        {
            critPercent += (equipmentInHand1 as Weapon).getCritical();
        }
        if (Random.Range(0.0f, 100.0f) < critPercent)
        {
            // A critical hit multiplies the total by 1.5 and flags the damage before the final
            // rounding.
            points *= 1.5f;
            damage.critical = true;
            Debug.Log("Critical!!!");
        }
        Debug.Log(name + " inflicted " + points + " points: " + getAttackBonus() + " attack bonus + " + weaponDamage + " weapon damage");
        damage.points = Mathf.RoundToInt(points);
    }
    public override int getArmorClass()
    {
        int ac = base.getArmorClass();
        // Zombie form scales armor class by 1.3; for example, 10 becomes 13.
        return Mathf.RoundToInt(ac * formACRate);
    }
    public int getMight()
    {
        float equipEffectMightRate = 1f;
        float equipEffectMightDelta = 0f;
        var equipCompMights = getEffectsInEquipments<ArmorEffectMight>();
        foreach (var c in equipCompMights)
        {
            equipEffectMightRate += (c as ArmorEffectMight).DeltaMightPercentage;
            equipEffectMightDelta += (c as ArmorEffectMight).DeltaMight;
        }
        // Percentage deltas are added onto 1 and multiply the scaled stat, and flat deltas are
        // added last. Example: 14 * 1.3 (zombie) * 1.1 (one +10% effect) = 20.02, which rounds to
        // 20.
        return Mathf.RoundToInt(MIGHT * formMightRate * equipEffectMightRate + equipEffectMightDelta);
    }
    public int getAccuracy()
    {
        float equipEffectACCDelta = 0f;
        float equipEffectACCRate = 1f;
        var equipCompACCs = getEffectsInEquipments<ArmorEffectACC>();
        foreach (var c in equipCompACCs)
        {
            equipEffectACCRate += (c as ArmorEffectACC).DeltaACCPercentage;
            equipEffectACCDelta += (c as ArmorEffectACC).DeltaACC;
        }
        // Same scheme as getMight; Zombie form lowers accuracy to 0.7 of the raw value.
        return Mathf.RoundToInt(ACCURACY * formAccuracyRate * equipEffectACCRate + equipEffectACCDelta);
    }
    public int getCritical()
    {
        float equipEffectCRIDelta = 0f;
        float equipEffectCRIRate = 1f;
        var equipCompCRIs = getEffectsInEquipments<ArmorEffectCRI>();
        foreach (var c in equipCompCRIs)
        {
            equipEffectCRIRate += (c as ArmorEffectCRI).DeltaCRIPercentage;
            equipEffectCRIDelta += (c as ArmorEffectCRI).DeltaCRI;
        }
        // Same scheme as getMight, using the critical effects.
        return Mathf.RoundToInt(CRITICAL * formCriticalRate * equipEffectCRIRate + equipEffectCRIDelta);
    }
    /// <summary>
    /// per turn
    /// </summary>
    /// <returns></returns>
    public float getHPRestoreRate()
    {
        float equipmentEffect = 0f;
        var equipCompHPRestoreRates = getEffectsInEquipments<ArmorEffectHPRestoreRate>();
        foreach (var c in equipCompHPRestoreRates)
        {
            equipmentEffect += (c as ArmorEffectHPRestoreRate).DeltaRate;
        }
        // The form rate flips the sign in Zombie form. The equipment delta is added unscaled, so
        // it raises regeneration for a human and offsets the drain for a zombie.
        return hpRestoreRate * formHPRestoreRate + equipmentEffect;
    }
    /// <summary>
    /// per turn
    /// </summary>
    /// <returns></returns>
    public float getInfectionRate()
    {
        float equipmentEffect = 0f;
        var equipCompInfectionRates = getEffectsInEquipments<ArmorEffectInfectionRate>();
        foreach (var c in equipCompInfectionRates)
        {
            equipmentEffect += (c as ArmorEffectInfectionRate).DeltaRate;
        }
        // Equipment deltas add to the base multiplier; a -0.2 effect makes every infection change
        // 80% as large.
        return infectionRate + equipmentEffect;
    }

    public int getLevel()
    {
        return LVL;
    }
    public void prepareToSelectCell(Item item, CellHandleType handleType)
    {
        // Arms handle for the next click. interrupt clears any pending action, because handle
        // refuses to run while one exists.
        itemToHandle = item;
        cellHandleType = handleType;
        interrupt();
    }
    public void cancelSelectCell()
    {
        // Only the mode is reset; itemToHandle is not read again until a new prepareToSelectCell.
        cellHandleType = CellHandleType.None;
    }
    public override float attackSpeed()
    {
        // Zombie form slows attacks to 0.7 of the base speed.
        return base.attackSpeed() * formAttackSpeedRate;
    }
    #region GOLD RELATED
    public void addGold(int g)
    {
        float equipmentEffect = 0f;
        var equipCompGoldGainRates = getEffectsInEquipments<ArmorEffectGoldGainRate>();
        foreach (var c in equipCompGoldGainRates)
        {
            equipmentEffect += (c as ArmorEffectGoldGainRate).DeltaRate;
        }
        // The gain is scaled by goldGainRate plus equipment deltas and rounded with
        // Mathf.RoundToInt, which rounds halves to even: 10 gold at rate 1.25 is 12.5, giving 12.
        // The popup text shows the unscaled g.
        float realG = g * (goldGainRate + equipmentEffect);
        gold += Mathf.RoundToInt(realG);
        world.ui.updateGoldNum(gold);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Gold01");
        world.effects.popEffectText(new Vector2(transform.position.x, transform.position.y + 0.16f), "+ " + g, Color.yellow);
    }
    #endregion
    #region SANITY
    /// <summary>
    /// These bands use unrounded infection, and the zombie band is inclusive: with max 100, 89.9 is
    /// unhealthy and 90 is zombie.
    /// </summary>
    private int getHealthyInfection()
    {
        return Mathf.RoundToInt(maxInfectionABS * InfectionHealthyPercentage);
    }
    private int getZombieInfection()
    {
        return Mathf.RoundToInt(maxInfectionABS * Hero.InfectionZombiePercentage);
    }
    public bool isHealthyInfection()
    {
        return infection < getHealthyInfection();
    }
    public bool isUnHealthyInfection()
    {
        return infection >= getHealthyInfection() && infection < getZombieInfection();
    }
    public bool isZombieInfection()
    {
        return infection >= getZombieInfection();
    }

    /// <summary>
    /// The parameter hides the field of the same name. Restore is 10%, 50% or 100% of MaxHP * rate
    /// by band, with at least 1 HP in zombie band. With MaxHP 100 and rate 0.2, that gives 2, 10 or
    /// 20.
    /// </summary>
    public override void eatAddHP(float hpRestoreRate)
    {
        float infectionbuff = 0f;
        float restore = 0f;
        if (isHealthyInfection())
        {
            infectionbuff = 0.1f;
            restore = MaxHP * hpRestoreRate * infectionbuff;
        }
        else if (isUnHealthyInfection())
        {
            infectionbuff = 0.5f;
            restore = MaxHP * hpRestoreRate * infectionbuff;
        }
        else if (isZombieInfection())
        {
            infectionbuff = 1f;
            restore = Mathf.Max(1, MaxHP * hpRestoreRate * infectionbuff);
        }
        addHP(restore);
    }
    public override string addHPByEatBrain()
    {
        // Heals 5%, 20% or 30% of MaxHP by band and returns the matching reaction text. The band
        // tests cover every value, so one branch always applies.
        string comment = null;

        float infectionbuff = 0f;
        if (isHealthyInfection())
        {
            infectionbuff = 0.05f;
            comment = "Disgusting~";
        }
        else if (isUnHealthyInfection())
        {
            infectionbuff = 0.2f;
            comment = "Not bad";
        }
        else if (isZombieInfection())
        {
            infectionbuff = 0.3f;
            comment = "Yummy!";
        }
        float addedHP = MaxHP * infectionbuff;
        addHP(addedHP);
        return comment;
    }
    /// <summary>
    /// This override, damage and addBuff each refresh the statistics panel after the base call.
    /// </summary>
    public override void addHP(float amount)
    {
        base.addHP(amount);
        world.heroStaticsUI.updateStatistics(this);
    }
    public override bool damage(Damage dmg, BaseObject src)
    {
        bool ret = base.damage(dmg, src);
        world.heroStaticsUI.updateStatistics(this);
        return ret;
    }
    public override Buff addBuff(Buff.BuffType buffType)
    {
        Buff ret = base.addBuff(buffType);
        world.heroStaticsUI.updateStatistics(this);
        return ret;
    }
    public void itemChangeStatPoint(int stat, float points)
    {
        // Integer stats use the rounded points. Move speed uses the raw fraction, so 0.1 adds 0.1
        // to baseMoveSpeedRate.
        int pointInt = Mathf.RoundToInt(points);
        string statName = string.Empty;
        switch (stat)
        {
            case ItemConsumable.STAT_HP_MAX:
                // Max HP never drops below 1. Current HP is then clamped to [2, MaxHP], which can
                // also raise it to 2.
                setBaseMaxHP(maxHP + pointInt);
                if (maxHP < 1)
                    setBaseMaxHP(1);
                hp = Mathf.Clamp(hp, 2, MaxHP);
                statName = "max HP";
                charHUD.updateHPBar(hp, MaxHP, this.Camp, this.Camp, false);
                break;
            case ItemConsumable.STAT_MIGHT:
                MIGHT += pointInt;
                statName = "STR";
                break;
            case ItemConsumable.STAT_ACCURACY:
                ACCURACY += pointInt;
                statName = "HIT";
                break;
            case ItemConsumable.STAT_CRITICAL:
                CRITICAL += pointInt;
                statName = "CRI";
                break;
            case ItemConsumable.STAT_MOVE_SPEED:
                baseMoveSpeedRate += points;
                statName = "SPD";
                break;
            case ItemConsumable.STAT_ARMOR_CLASS:
                AC += pointInt;
                statName = "AC";
                break;
        }
        world.ui.updateHeroPortraitLvl(LVL);
        world.heroStaticsUI.updateStatistics(this);
        // tips
        string gainText = points > 0 ? " gained " : " lost ";
        string pointsText = Mathf.Abs(pointInt) + (Mathf.Abs(pointInt) == 1 ? " point" : " points");
        string pointsPercentText = Mathf.Abs(Mathf.RoundToInt(points * 100)) + "%";
        string pointsTotext = stat == ItemConsumable.STAT_MOVE_SPEED ? pointsPercentText : pointsText;
        string message = displayName + gainText + pointsTotext + " of " + statName + " permanently.";
        if (points > 0)
        {
            GLog.p(message);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("level_up2");
        }
        else
        {
            GLog.n(message);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("debuff");
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("human_unhealth");
        }
    }
    #endregion
    #region EXP & LEVELUP
    public int getExp()
    {
        return EXP;
    }
    public void addExp(int e)
    {
        float equipmentEffect = 0f;
        var equipCompExpRates = getEffectsInEquipments<ArmorEffectExpGainRate>();
        foreach (var c in equipCompExpRates)
        {
            equipmentEffect += (c as ArmorEffectExpGainRate).DeltaRate;
        }
        // Experience is scaled by expGainRate plus equipment deltas and rounded. EXP is cumulative
        // and never reset, and the loop allows several level-ups from one gain.
        int realExp = Mathf.RoundToInt(e * (expGainRate + equipmentEffect));
        EXP += realExp;
        int newExp = getExpToNextLevel();
        while (EXP >= newExp)
        {
            levelUp();
            newExp = getExpToNextLevel();
        }
        world.heroStaticsUI.updateStatistics(this);
    }
    public int getExpToNextLevel()
    {
        int nextLVL = LVL + 1;
        // Total EXP needed for the next level is (L+1)(L+2)*30. From level 1 that is 180, then
        // 360, then 600; 400 EXP from zero therefore reaches level 3.
        return nextLVL * (nextLVL + 1) * 30;
    }
    private void levelUp(bool speak = true)
    {
        // Gains use the new level. Reaching level 3 gives +3 attribute points, maxHP +10, MIGHT +2
        // and ACCURACY +1. CRITICAL gains nothing because RoundToInt(0.5) is 0.
        LVL += 1;
        int curLVL = LVL;
        unusedAttributePoints += curLVL;
        // Only the maximum grows; current HP is left as it was.
        maxHP += 5 + (LVL / 2) * 5;
        MIGHT += Mathf.RoundToInt((LVL + 2) * 0.4f);
        ACCURACY += Mathf.RoundToInt((LVL + 2) * 0.2f);
        CRITICAL += Mathf.RoundToInt((LVL + 2) * 0.1f);
        updateHandDamageFormular();
        GLog.h(displayName + " upgraded to level " + LVL);
        GLog.p("Your HP, strength, hit points and critical points has increased.");
        world.effects.levelup(transform, dirFlippedX());
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("level_up2");
        world.ui.updateHeroPortraitLvl(LVL);
        world.heroStaticsUI.updateStatistics(this);
        if (speak)
            world.effects.speak(transform, "I feel stronger", true, 2f);
    }
    public void debugLevelUp()
    {
        // Levels up without the speech bubble, then refills HP to the new maximum.
        levelUp(false);
        hp = MaxHP;
        charHUD.updateHPBar(hp, MaxHP, this.Camp, this.Camp, false);
        world.heroStaticsUI.updateStatistics(this);
    }
    public void debugLevelDown()
    {
        if (LVL <= 1)
            return;

        // Subtracts the same amounts levelUp added for the current level before lowering LVL, so
        // an up followed by a down restores the previous stats. EXP is not changed.
        int curLVL = LVL;
        unusedAttributePoints -= curLVL;
        maxHP -= 5 + (LVL / 2) * 5;
        MIGHT -= Mathf.RoundToInt((LVL + 2) * 0.4f);
        ACCURACY -= Mathf.RoundToInt((LVL + 2) * 0.2f);
        CRITICAL -= Mathf.RoundToInt((LVL + 2) * 0.1f);
        LVL -= 1;
        updateHandDamageFormular();
        GLog.h(displayName + " down-graded to level " + LVL);
        world.effects.levelup(transform, dirFlippedX());
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Beep_GrenadeBombTimer1");
        world.ui.updateHeroPortraitLvl(LVL);
        world.heroStaticsUI.updateStatistics(this);
    }
    #endregion
    #region INFECTION RELATED
    public void debugCooldownAllSkills()
    {
        foreach (Skill s in skillList)
        {
            // A cooldown of 99999000 finishes every skill; one TIME_UNIT is then spent and the
            // turn ends.
            s.cooldown(99999000);
        }
        spendTime(R.TIME_UNIT);
        endMyTurn();
    }
    /// <summary>
    /// increase infection and do infected dmg to hero every 4 seconds
    /// </summary>
    /// <param name="time"></param>
    private void increaseInfectionByTime(int time)
    {
        // Infection rises by 0.5 per 1000 time units before the rate multiplier; spending 2000
        // adds 1 at rate 1.
        changeInfection(0.5f * time / 1000f);
        // Health effects apply only after TIME_TO_APPLY_INFECTION has elapsed. The whole elapsed
        // span is then applied at once: with maxHP 100, rate 0.005 and 4000 elapsed, that is 2 HP.
        if (myTime - lastInfectApplyTime >= Design.TIME_TO_APPLY_INFECTION)
        {
            float infectionDmg = maxHP * getHPRestoreRate() * (myTime - lastInfectApplyTime) / 1000; //HP restore rate is a negative value
            // Zombie form takes the magnitude as infection damage with no source. A healthy human
            // heals by it. Hybrid and camouflaged forms get neither.
            if (heroForm == HeroForm.Zombie)
            {
                float dmgToDeal = -infectionDmg;
                damage(new Damage(dmgToDeal, false, Damage.DamageType.Infection), null);
                if (hp <= 0)
                {
                    GLog.n(displayName + " were killed by infection.");
                }
            }
            else
            if (heroForm == HeroForm.Human && isHealthyInfection())
            {
                addHP(infectionDmg);
            }
            lastInfectApplyTime = myTime;
        }
    }
    /// <summary>
    /// set infection percentage between (0~100]
    /// </summary>
    /// <param name="amount"></param>
    /// <returns>whether the form has been changed</returns>
    public bool changeInfection(float amount)
    {
        // A zero amount changes nothing, refreshes nothing and returns false.
        if (amount == 0)
        {
            return false;
        }
        float oldInfection = infection;
        infection += getInfectionRate() * amount;
        infection = Mathf.Clamp(infection, 0, maxInfectionABS);
        // Feedback appears only for changes over 5 points. From 40, adding 15 at rate 1 gives 55,
        // pops "+15%" and crosses into the unhealthy band, so the method returns true.
        if (Mathf.Abs(oldInfection - infection) > 5)
        {
            world.effects.popEffectText(new Vector2(transform.position.x, transform.position.y + 0.16f), Mathf.RoundToInt(infection - oldInfection).ToString("+#;-#;0") + "%", oldInfection > infection ? new Color(0.17f, 0.58f, 0.9f, 1f) : new Color(1f, 0f, 1f, 1f));
            GLog.i("Your infection " + ((oldInfection > infection) ? " decreased " : "increased ") + Mathf.RoundToInt(Mathf.Abs(oldInfection - infection)) + "%");
        }
        updateEnegyBar();
        // The form is re-evaluated after every change, and the return value reports whether the
        // form switched.
        bool ret = updateHeroForm();
        world.ui.updateInfection(infection, maxInfectionABS);
        world.heroStaticsUI.updateStatistics(this);
        return ret;
    }
    public float Infection()
    {
        return infection;
    }
    public float InfectionPercentage()
    {
        // Returns a value from 0 to 1 rather than 0 to 100.
        return infection / maxInfectionABS;
    }
    public float HpPercentage()
    {
        return (float)HP / (float)MaxHP;
    }
    /// <summary>
    /// Sum of the Chance values of all equipped extra-gold effects; 0 without equipment. The
    /// extra-item method below works the same way.
    /// </summary>
    public float chanceToDropExtraGoldWhenKill()
    {
        float equipmentEffect = 0f;
        var equipCompExtraGold = getEffectsInEquipments<ArmorEffectExtraGoldDrop>();
        foreach (var c in equipCompExtraGold)
        {
            equipmentEffect += (c as ArmorEffectExtraGoldDrop).Chance;
        }
        return equipmentEffect;
    }
    public float chanceToDropExtraItemWhenKill()
    {
        float equipmentEffect = 0f;
        var equipCompExtraItem = getEffectsInEquipments<ArmorEffectExtraItemDrop>();
        foreach (var c in equipCompExtraItem)
        {
            equipmentEffect += (c as ArmorEffectExtraItemDrop).Chance;
        }
        return equipmentEffect;
    }
    #endregion
    #region OVERRIDE INVENTORY & EQUIPMENTS METHODS FOR REFRESHING HERO STATUE TAB
    public override bool changeEquipment(Equipment equipment, bool isFromBag)
    {
        // Changing or removing equipment cancels any pending action before the base call, then
        // refreshes the statistics panel.
        interrupt();
        bool ret = base.changeEquipment(equipment, isFromBag);
        world.heroStaticsUI.updateStatistics(this);
        return ret;
    }
    public override bool takeOffEquipment(Equipment equipment)
    {
        interrupt();
        bool ret = base.takeOffEquipment(equipment);
        world.heroStaticsUI.updateStatistics(this);
        return ret;
    }
    #endregion

    #region FORM MODIFIER
    /// <summary>
    /// return: whether hero has changed its form(like changing into zombie etc.)
    /// </summary>
    /// <returns></returns>
    private bool updateHeroForm()
    {
        // While camouflaged, the sprite, tint, log and sound are applied only when the form or the
        // sprite name differs, so repeated calls stay quiet. The method returns false, and the
        // form rates keep the values from the last real form.
        if (camouflageTicker > 0)
        {
            string spriteName = fakeCamp == Camp.Monster ? "monster_01" : "human_01";
            if (!(heroForm == HeroForm.Camouflage && spriteName == charSpriteRenderer.sprite.name))
            {
                heroForm = HeroForm.Camouflage;
                string strForm = fakeCamp == Camp.Monster ? "zombie" : "human";
                charSpriteRenderer.sprite = SpriteMgr.I.getSprite("Zombie/npc/" + spriteName);
                charSpriteRenderer.color = new Color(0.5f, 0.5f, 1f);
                GLog.p(displayName + " now look like a " + strForm);
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
            }
            return false;
        }

        // Outside camouflage the current band is compared with the current form, and only a
        // mismatch triggers setForm, effects and speech. The result is true only then.
        HeroForm oldform = heroForm;
        bool result = false;
        if (isHealthyInfection() && heroForm != HeroForm.Human)
        {
            setForm(HeroForm.Human);
            world.effects.turnFormToHumanEffect(transform);
            GLog.c(displayName + " turned back into human");
            // The relief sound and speech are skipped when the previous form was Invalid or
            // Camouflage, that is, when coming out of camouflage.
            if (oldform != Hero.HeroForm.Invalid && oldform != Hero.HeroForm.Camouflage)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("human_relief");
                world.effects.speak(transform, RandomExt.element(Design.TurnBackToHumanSpeech));
            }
            result = true;
        }
        else
        if (isUnHealthyInfection())
        {
            if (heroForm != HeroForm.HybridZombie)
            {
                setForm(HeroForm.HybridZombie);
                // The effect and speech depend on direction: from Human it is the turning effect,
                // and from any other form, including Invalid after camouflage, the back-to-human
                // effect.
                if (oldform == HeroForm.Human)
                {
                    world.effects.turnFormEffect(transform);
                    world.effects.speak(transform, RandomExt.element(Design.HumanToUnhealthySpeech));
                }
                else
                {
                    world.effects.turnFormToHumanEffect(transform);
                    world.effects.speak(transform, RandomExt.element(Design.ZombieToUnhealthySpeech));
                }
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("human_unhealth");
                result = true;
            }
        }
        else
        if (isZombieInfection() && heroForm != HeroForm.Zombie)
        {
            setForm(HeroForm.Zombie);
            world.effects.turnFormEffect(transform);
            GLog.h("The infection turned " + displayName + " into a zombie");
            GLog.i("Use Antiserum to hold off the infection");
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("human_zombie");
            world.effects.speak(transform, RandomExt.element(Design.TurnToZombieSpeech));
            result = true;
        }

        // hack fix the color bug
        charSpriteRenderer.color = Color.white;

        return result;
    }

    /// <summary>
    /// After the base change the world is notified of the new camp.
    /// </summary>
    public override void setCamp(Camp newCamp)
    {
        base.setCamp(newCamp);
        world.onHeroCampChanged(newCamp);
    }

    private void setForm(HeroForm form)
    {
        // Human and HybridZombie share all multipliers and the Human camp, and differ only in
        // sprite. Zombie switches the camp and multipliers, and -1 turns HP regeneration into a
        // drain. Invalid and Camouflage only store the form and notify the UI.
        heroForm = form;
        switch (form)
        {
            case HeroForm.Human:
            case HeroForm.HybridZombie:
                string spritename = form == HeroForm.HybridZombie ? "hero_04" : "hero_01";
                charSpriteRenderer.sprite = SpriteMgr.I.getSprite("Zombie/npc/" + spritename);
                setCamp(Camp.Human);

                formMightRate = 1f;
                formAccuracyRate = 1f;
                formCriticalRate = 1f;
                formACRate = 1f;
                formMoveSpeedRate = 1f;
                formAttackSpeedRate = 1f;
                formHPRestoreRate = 1f;

                world.ui.showHumanFormUI();
                break;
            case HeroForm.Zombie:
                charSpriteRenderer.sprite = SpriteMgr.I.getSprite("Zombie/npc/hero_03");
                setCamp(Camp.Zombie);

                formMightRate = 1.3f;
                formAccuracyRate = 0.7f;
                formCriticalRate = 1.3f;
                formACRate = 1.3f;
                formMoveSpeedRate = 0.7f;
                formAttackSpeedRate = 0.7f;
                formHPRestoreRate = -1f;

                world.ui.showZombieFormUI();
                break;
        }

        world.ui.onHeroFormChanged(heroForm);
    }
    public void putOnCamouflage(Camp camouflageCamp, int duration)
    {
        // Duration is in the time units that spendTime subtracts. The visible hand weapon sprite
        // is cleared while disguised.
        camouflageTicker = duration;
        fakeCamp = camouflageCamp;
        updateHeroForm();
        if (bodyPartSprites.ContainsKey(BodyPart.Hand1))
        {
            SpriteRenderer sr = bodyPartSprites[BodyPart.Hand1];
            sr.sprite = null;
        }
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
    }

    private void takeOffCamouflage()
    {
        // -1 makes Camp return the real camp again. Invalid forces updateHeroForm to apply the
        // band form and sprite, and the hand sprite is reloaded through Resources.Load from the
        // equipped item's sprite name.
        camouflageTicker = -1;
        heroForm = HeroForm.Invalid;
        updateHeroForm();
        if (bodyPartSprites.ContainsKey(BodyPart.Hand1))
        {
            SpriteRenderer sr = bodyPartSprites[BodyPart.Hand1];
            if (wearingSlots[BodyPart.Hand1] != null)
            {
                string weaponName = wearingSlots[BodyPart.Hand1].getEquippedSpriteName();
                sr.sprite = Resources.Load<Sprite>(weaponName);
            }
        }
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
    }
    #endregion
    public override void spendTime(int time)
    {
        // The order is base time, camouflage countdown, skill cooldowns, the skill button refresh,
        // infection growth and the total time counter. A 3000 disguise removed by three 1000
        // spends ends on the third.
        base.spendTime(time);
        // if camouflage time < 0, then put off disguise
        if (camouflageTicker > 0)
        {
            camouflageTicker -= time;
            if (camouflageTicker <= 0)
            {
                takeOffCamouflage();
            }
        }
        foreach (Skill s in skillList)
        {
            s.cooldown(time);
        }
        world.ui.updateSkillButtons(skillList);
        increaseInfectionByTime(time);
        totalTimeIngame += time;
    }
    public bool spendGold(int g)
    {
        // The purchase is refused, with nothing deducted, when gold is short; exact gold is
        // allowed.
        if (gold < g)
        {
            return false;
        }
        gold -= g;
        world.ui.updateGoldNum(gold);
        world.effects.popEffectText(new Vector2(transform.position.x, transform.position.y + 0.16f), "-" + g, Color.red);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Gold01");
        GLog.i("You spent $" + g + ".");
        return true;
    }
    #region BAG UI
    private void enableUI()
    {
    }
    private void disableUI()
    {
    }
    #endregion
    #region STATISTICS MIGHT,ACCURACY,CRITICAL
    public float getStatisticEffectPointsZombieHero(float statistic)
    {
        // Rounds to the nearest int before the table lookup.
        return getStatisticEffectPointsMightAndMagic(Mathf.RoundToInt(statistic));
    }
    public int getStatisticEffectPointsMightAndMagic(int statistic)
    {
        // A piecewise table: 14 gives 1 (7 - 6), 12 or less clamps to 1, 21 gives 4, 22 to 24 give
        // 4, 30 gives 6, 45 gives 8, 100 gives 11, 300 gives 19, 320 gives 19, 350 gives 20, 450
        // gives 25 and anything above 500 gives 30.
        if (statistic <= 21)
        {
            int result = statistic / 2 - 6;
            if (result < 1)
            {
                result = 1;
            }
            return result;
        }
        else if (21 < statistic && statistic < 25)
        {
            return 4;
        }
        else if (25 <= statistic && statistic <= 40)
        {
            return statistic / 5;
        }
        else if (40 < statistic && statistic < 50)
        {
            return 8;
        }
        else if (50 <= statistic && statistic <= 300)
        {
            return statistic / 25 + 7;
        }
        else if (300 < statistic && statistic < 350)
        {
            return 19;
        }
        else if (350 <= statistic && statistic < 400)
        {
            return 20;
        }
        else if (400 <= statistic && statistic <= 500)
        {
            return 25;
        }
        else
        {
            return 30;
        }
    }
    #endregion
    #region ES2 Save and Load
    public override void save(ES2Writer writer)
    {
        // The base data goes first, and every field after it must be written in exactly the order
        // load reads it.
        base.save(writer);
        #region ATTRIBUTES
        writer.Write(MIGHT);
        writer.Write(ACCURACY);
        writer.Write(CRITICAL);
        writer.Write(hpRestoreRate);
        writer.Write(infectionRate);
        writer.Write(goldGainRate);
        writer.Write(expGainRate);
        writer.Write(unusedAttributePoints);

        #endregion
        #region INFECTION
        writer.Write(infection);
        writer.Write(maxInfectionABS);
        writer.Write(lastInfectApplyTime);
        #endregion
        #region INVENTORY
        writer.Write(gold);
        #endregion
        #region FORM & CAMOUFLAGE
        writer.Write(camouflageTicker);
        writer.Write(fakeCamp);
        #endregion
        #region STATISTICS
        writer.Write(totalTimeIngame);
        writer.Write(peopleSaved);
        writer.Write(zombiesCreated);
        writer.Write(enemiesKilled);
        #endregion
    }
    public override void load(ES2Reader reader)
    {
        // Reads mirror save one for one. heroForm is not stored; updateHeroForm derives it from
        // the loaded infection and camouflage state.
        base.load(reader);
        #region ATTRIBUTES
        MIGHT = reader.Read<int>();
        ACCURACY = reader.Read<int>();
        CRITICAL = reader.Read<int>();
        hpRestoreRate = reader.Read<float>();
        infectionRate = reader.Read<float>();
        goldGainRate = reader.Read<float>();
        expGainRate = reader.Read<float>();
        unusedAttributePoints = reader.Read<int>();
        #endregion
        #region INFECTION
        infection = reader.Read<float>();
        maxInfectionABS = reader.Read<float>();
        lastInfectApplyTime = reader.Read<int>();
        #endregion
        #region INVENTORY
        gold = reader.Read<int>();
        #endregion
        #region FORM & CAMOUFLAGE
        camouflageTicker = reader.Read<int>();
        fakeCamp = reader.Read<Camp>();
        #endregion
        #region STATISTICS
        totalTimeIngame = reader.Read<int>();
        peopleSaved = reader.Read<int>();
        zombiesCreated = reader.Read<int>();
        enemiesKilled = reader.Read<int>();
        #endregion
        // The UI refresh follows all reads, so the bars, the form sprite or disguise, the bag,
        // gold, keys and skills show the loaded values.
        updateEnegyBar();
        updateHeroForm();
        world.ui.updateInfection(infection, maxInfectionABS);
        world.updateHeroBagSlots();
        world.heroStaticsUI.updateStatistics(this);
        world.ui.updateGoldNum(gold);
        world.ui.updateKeysText(getKeysNum());
        world.ui.updateSkillButtons(skillList);
    }
    #endregion
}
