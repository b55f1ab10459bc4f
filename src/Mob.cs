/*
 * Runs the turn-based behaviour of every non-hero character. addMobComponent picks a subclass from
 * a design type name, and initDesign then reads a MobDesign to set armour, attack, drops, camp and
 * the starting AI state. Each turn, doTurn calls doAction. doAction picks an enemy, may push the
 * Attracting state, and then hands off to one ai* method chosen by state. Most branches end by
 * moving through getCloser or getFurther (move ends the turn) or by calling spendTime and
 * endMyTurn. A one-level stack held in state and parentAi, driven by pushAiState and popAiState,
 * lets temporary Hunting or Attracting return to the previous mode. die handles infection rebirth,
 * loot, and dialogue and quest cleanup, and save and load must handle the fields in the same
 * order.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Mob : Character
{
    /// <summary>
    /// Current AI mode, read by doAction every turn; chooseNearestEnemy in other mobs also reads it
    /// to skip Passive ones.
    /// </summary>
    public MobAiState state;
    /// <summary>
    /// The single saved mode that popAiState restores; Invalid means there is nothing to return to,
    /// and several ai methods test for that.
    /// </summary>
    protected MobAiState parentAi;

    /// <summary>
    /// In Sleeping, the first sighting only sets this and costs wake-up time; a second consecutive
    /// sighting while it is still true starts the hunt.
    /// </summary>
    protected bool enemySeen;
    /// <summary>
    /// Set by alertByAttack and consumed once by doAction, which passes its old value on as
    /// justAlerted.
    /// </summary>
    protected bool alerted;

    protected int attackBonus;

    /// <summary>
    /// The object this mob approaches to eat or attack. Taking damage from a Character clears it,
    /// and chooseEnemy refreshes it only while targetLocked is false.
    /// </summary>
    protected BaseObject attractiveTarget;

    /// <summary>
    /// Set when a Character hits this mob. It makes chooseEnemy stop searching for attractive
    /// objects until a turn finds no living enemy.
    /// </summary>
    protected bool targetLocked;

    public int QuestEnemiesKillNum;

    /// <summary>
    /// Stays null when the design names no drop list; addToDropList creates it on demand.
    /// </summary>
    protected ItemDropList dropList;

    protected Dictionary<string, int> hatred;

    /// <summary>
    /// Design name of the mob this one turns into; null or empty means hasOtherForm is false and
    /// turnToForm returns null.
    /// </summary>
    protected string otherFormName;

    /// <summary>
    /// Counted up by aiWandering and reset to 0 when Hunting or Pet falls back to Wandering; it
    /// decides when a wanderer lies down to sleep.
    /// </summary>
    protected int roundsInWandering;

    /// <summary>
    /// Destination cell; -1 means none, and the ai methods check for -1 before calling getCloser.
    /// </summary>
    protected int targetPos = -1;
    /// <summary>
    /// Owner reference; isPetOrHired and isAllyOfHero depend on whether it resolves, and unPet
    /// replaces it with an empty ObjRef.
    /// </summary>
    private ObjRef master = new ObjRef();
    /// <summary>
    /// Cell set by guard(); aiGuardian and isInGuardianTargetsRoom measure against it.
    /// </summary>
    protected int guardCell = -1;
    private ObjRef questKillTarget = new ObjRef();
    /// <summary>
    /// Destination used by aiConvoy; reaching it notifies the quest manager.
    /// </summary>
    public int questTargetPos = -1;
    /// <summary>
    /// Whether this holds a real dialogue is judged only by ObjRef.IsIdValid. assignDialogue will
    /// not replace an ID that passes that test.
    /// </summary>
    protected string dialogueID = "0";
    /// <summary>
    /// Marked NonSerialized, yet save and load write and read it explicitly.
    /// </summary>
    [System.NonSerialized] public Rarity rarity = Rarity.Special;

    public enum Rarity
    {
        Regular,
        Elite,
        Special,
        Unique
    }


    /// <summary>
    /// Cleared after OnFirstTimeSeeHero runs once, and saved so the hook does not fire again after
    /// loading.
    /// </summary>
    protected bool isFirstTimeSeeHero = true;

    public ObjRef Master => master;

    public ObjRef QuestKillTarget => questKillTarget;

    public string DialogueID => dialogueID;

    /// <summary>
    /// Raised first thing in die with the killer, before the hologram, form-turn or loot handling.
    /// </summary>
    public event OnDieDelegate WillDie;

    public delegate void OnDieDelegate(BaseObject killer);

    /// <summary>
    /// Maps a design type name to the component subclass to attach, and several names share one
    /// class. Names not listed return null and attach nothing, so callers must handle null.
    /// </summary>
    public static Mob addMobComponent(GameObject obj, string typeName)
    {
        switch (typeName) {
            case "MRα":
            case "Basher":
                return obj.AddComponent<MobMRa>();
            case "MRβ":
            case "Butcher":
                return obj.AddComponent<MobMRb>();
            case "Infection Stealer":
                return obj.AddComponent<MobImp>();
            case "Spitfires α":
                return obj.AddComponent<MobSpitfiresA>();
            case "Queen":
                return obj.AddComponent<MobQueen>();
            case "Larva":
                return obj.AddComponent<MobLarva>();
            case "Joker":
                return obj.AddComponent<MobJoker>();
            case "Rocker":
                return obj.AddComponent<MobRocker>();
            case "Assassin":
                return obj.AddComponent<MobNinja>();
            case "Commando":
                return obj.AddComponent<MobCommando>();
            case "Pharaoh":
                return obj.AddComponent<MobPharaoh>();
            case "Brains on the ground":
                return obj.AddComponent<MobIceBlock>();
            case "Clone":
                return obj.AddComponent<MobClone>();
            case "Peppa":
            case "George":
                return obj.AddComponent<MobMerchant>();
            case "President":
            case "PresidenZ":
            case "Ultimate Form":
                return obj.AddComponent<MobPresident>();
            case "Zombie Mechanic":
            case "Crazy Mechanic":
                return obj.AddComponent<MobMechanic>();
            case "Robot":
                return obj.AddComponent<MobRobot>();
            case "Turret α":
            case "Turret β":
            case "Turret γ":
            case "Turret δ":
                return obj.AddComponent<MobTurret>();
            case "Scarecrow":
                return obj.AddComponent<MobDeadbody>();
            case "Mafia Bozz":
                return obj.AddComponent<MobMafiaBozz>();
            case "Mafia Boss":
                return obj.AddComponent<MobMafiaBoss>();
            case "Worker":
            case "Worker Z.":
                return obj.AddComponent<MobWorker>();
            case "Nurse":
                return obj.AddComponent<MobDoctor>();
        }
        return null;
    }

    protected override void Awake()
    {
        base.Awake();

        // The HUD is created here so that initDesign, which calls charHUD right away, has one. It
        // is parented to the mob and centred on it.
        var hud = Instantiate(world.mobHUDPrefab);
        charHUD = hud.GetComponent<CharHUD>();
        hud.transform.SetParent(gameObject.transform);
        hud.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);

        enemy = null;
        enemySeen = false;
        alerted = false;
        state = MobAiState.Passive;
    }

    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Returns false only when the base setup fails. A design that is not a MobDesign logs a
    /// warning but still returns true, with the Awake defaults left in place.
    /// </summary>
    public override bool initDesign(ActorDesign design)
    {
        if (!base.initDesign(design)) {
            return false;
        }

        if (design is MobDesign) {
            MobDesign mobDesign = design as MobDesign;
            AC = mobDesign.AC;
            attackBonus = mobDesign.attackBonus;
            // dropList is built only for a non-empty string, so mobs without one keep a null list.
            if (mobDesign.dropList != null && mobDesign.dropList != string.Empty) {
                dropList = new ItemDropList(mobDesign.dropList);
            }

            otherFormName = mobDesign.otherForm;

            // A camp string that matches none of these four leaves whatever camp the base setup
            // gave.
            if (mobDesign.camp == "Zombie") {
                setCamp(Camp.Zombie);
            }
            else if (mobDesign.camp == "Human") {
                setCamp(Camp.Human);
            }
            else if (mobDesign.camp == "Hybrid") {
                setCamp(Camp.Hybrid);
            }
            else if (mobDesign.camp == "NeutralFriendly") {
                setCamp(Camp.NeutralFriendly);
            }

            // Example: ai "Sleeping" sets state Sleeping and shows the Sleep tip. Any value not
            // listed, including empty, falls to Passive with the Passive tip.
            switch (mobDesign.ai) {
                case "Wandering":
                    state = MobAiState.Wandering;
                    break;
                case "Sleeping":
                    state = MobAiState.Sleeping;
                    charHUD.changeTipOnHead(CharHUD.TipsOnHead.Sleep);
                    break;
                case "Hunting":
                    state = MobAiState.Hunting;
                    charHUD.changeTipOnHead(CharHUD.TipsOnHead.None);
                    break;
                case "TowerDefense":
                    state = MobAiState.TowerDefense;
                    break;
                default:
                    state = MobAiState.Passive;
                    charHUD.changeTipOnHead(CharHUD.TipsOnHead.Passive);
                    break;
            }

            // Refreshes the head tip relative to the hero only after both camp and state are
            // final.
            charHUD.updateTip(world.getHero(), this);
        }
        else {
            Debug.LogWarning(design.name + " is not MobDesign");
        }

        return true;
    }

    /// <summary>
    /// Overwrites state directly without pushing, so the previous mode is not saved. unPet later
    /// restores whatever parentAi already held.
    /// </summary>
    public void pet(Character m)
    {
        master.setRef(m);
        state = MobAiState.Pet;

        // The HP bar is shown only for the hero's own pets.
        if (m == world.getHero()) {
            charHUD.showHPBar();
        }
    }

    public void unPet()
    {
        // A fresh empty reference makes isPetOrHired and isAllyOfHero return false from now on.
        master=new ObjRef();
        popAiState();
    }

    public void guard(int cell)
    {
        state = MobAiState.Guardian;
        guardCell = cell;
    }

    public bool isPetOrHired()
    {
        return master.Ref() != null;
    }

    /// <summary>
    /// Only a Hero can hire, and only when spendGold reports success for the design's HirePrice;
    /// otherwise nothing changes and false is returned.
    /// </summary>
    public bool hireBy(Character employer)
    {
        if (employer is Hero && (employer as Hero).spendGold(getHirePrice())) {
            pet(employer);
            return true;
        }

        return false;
    }

    public void setKillTarget(Mob target)
    {
        // The target is named first so the quest has a readable name to refer to.
        target.giveName();
        QuestKillTarget.Set(target);
    }

    /// <summary>
    /// Merges another list into this mob's drops; a null argument is ignored.
    /// </summary>
    public void addToDropList(ItemDropList list)
    {
        if (list == null) {
            return;
        }

        if (dropList == null) {
            dropList = new ItemDropList();
        }

        dropList.Add(list);
    }

    /// <summary>
    /// Stocks a merchant: each name from getAll becomes an item in this mob's bag, equipment is
    /// repaired, and the bag is then sorted by cost.
    /// </summary>
    public void setupBagItemsForMerchant(int itemNum)
    {
        List<string> itemNames = dropList.getAll();
        if (itemNames != null) {
            for (int i = 0; i < itemNames.Count; i++) {
                Item item = world.createItemInCharBag(itemNames[i], this);
                if (item is Equipment) {
                    (item as Equipment).repair();
                }
            }
        }

        sortBagItemsByCost();
    }

    protected void sortBagItemsByCost()
    {
        // Ascending by design cost, so costs 20, 5, 10 end up ordered 5, 10, 20 with the cheapest
        // first.
        bagItems.Sort((Item i1, Item i2) => { return i1.getItemDesign().cost.CompareTo(i2.getItemDesign().cost); });
    }

    public void createBagItemsFromDropList()
    {
        createBagItemsFromDropList(dropList);
    }

    /// <summary>
    /// Turns whatever names list.dropAll returns into items in this mob's bag; a null list or a
    /// null result adds nothing.
    /// </summary>
    protected void createBagItemsFromDropList(ItemDropList list)
    {
        if (list == null) {
            return;
        }

        List<string> itemNames = list.dropAll();
        if (itemNames != null) {
            for (int i = 0; i < itemNames.Count; i++) {
                world.createItemInCharBag(itemNames[i], this);
            }
        }
    }

    /// <summary>
    /// toChar is cast to Hero. When the hero's gold is below the cost, for example 30 gold for a
    /// 50-cost item, false is returned and both bags stay unchanged.
    /// </summary>
    public bool sellItemInBag(Item item, Character toChar)
    {
        if ((toChar as Hero).Gold < item.getItemDesign().cost) {
            return false;
        }

        // The item leaves the merchant's bag before the gold is taken and the item moves to the
        // hero's bag.
        bagItems.Remove(item);

        (toChar as Hero).spendGold(item.getItemDesign().cost);
        (toChar as Hero).addItemToBag(item, false);

        return true;
    }

    public int getGoldToDrop()
    {
        return (design as MobDesign).gold;
    }

    /// <summary>
    /// Scales attackBonus by an Attack buff, and only negative rates are softened by
    /// debuffResistance. Example: bonus 10, rate -0.4, resistance 0.5 gives a rate of -0.2, a
    /// multiplier of 0.8 and a result of 8. A rate of +0.3 gives 13.
    /// </summary>
    public override float getAttackBonus()
    {
        float skillRate = 1;
        Buff b = findBuff(Buff.BuffType.Attack);
        if (b != null) {
            float rate = (b as BuffAttack).deltaAttackRate;
            if (rate < 0) {
                rate *= 1 - debuffResistance;
            }

            skillRate += rate;
        }

        // Rounded to a whole number even though the return type is float.
        return Mathf.RoundToInt(attackBonus * skillRate);
    }

    /// <summary>
    /// True for pets and hires alike, as long as the master is the hero.
    /// </summary>
    public override bool isAllyOfHero()
    {
        return master.Ref() == world.getHero();
    }

    public bool isPassiveAI()
    {
        return state == MobAiState.Passive;
    }

    /// <summary>
    /// Pets and hires take damage scaled by Design.PetDamageIncrease. After any hit from a
    /// Character, that attacker becomes the locked enemy and the attractive target is dropped.
    /// </summary>
    public override bool damage(Damage dmg, BaseObject src)
    {
        if (isPetOrHired()) {
            dmg.points = Mathf.RoundToInt(dmg.points * Design.PetDamageIncrease);
        }

        bool killed = base.damage(dmg, src);
        if (src is Character) {
            attractiveTarget = null;
            enemy = src as Character;
            targetLocked = true;
        }

        charHUD.showHPBar();

        return killed;
    }

    /// <summary>
    /// Replaces any points already in damage with this mob's attack bonus. Pets and hires then have
    /// it scaled by Design.PetAttackRecuce.
    /// </summary>
    public override void calcDamage(Damage damage)
    {
        damage.points = Mathf.RoundToInt(getAttackBonus());
        if (isPetOrHired()) {
            damage.points = Mathf.RoundToInt(damage.points * Design.PetAttackRecuce);
        }
    }

    public override bool doTurn()
    {
        // Clears the Alarm tip at the start of every turn so it shows only for the turn it was
        // raised.
        charHUD.hideTipOnHead(CharHUD.TipsOnHead.Alarm, true);
        // When the base turn handling returns false, this mob takes no AI action this turn.
        if (!base.doTurn()) {
            return false;
        }

        doAction();

        return true;
    }

    protected override void doAction()
    {
        base.doAction();

        // The alert is read before it is reset, so a wake-up by attack affects exactly one
        // decision.
        bool justAlerted = alerted;
        alerted = false;
        enemy = chooseEnemy();
        // An enemy counts as seen only if it is alive, stands in a field-of-view cell and is not
        // invisible.
        bool enemyInFOV = enemy != null && enemy.isAlive() && world.getLevel().map[enemy.getPos()].fieldOfView
                          && !enemy.IsInvisible();

        // The first-sight hook fires only for the hero, and only when either this mob's cell or
        // the hero's cell is visible.
        if (isFirstTimeSeeHero && enemyInFOV && enemy == world.getHero()) {
            if (world.Visible(pos) || world.Visible(enemy.getPos())) {
                OnFirstTimeSeeHero();
                isFirstTimeSeeHero = false;
            }
        }

        // The state check stops Attracting from being pushed again each turn, which would
        // overwrite parentAi with Attracting and lose the real mode to return to.
        if (attractiveTarget != null && state != MobAiState.Attracting) {
            pushAiState(MobAiState.Attracting);
        }

        // States without a case here, such as Invalid, do nothing in this method.
        switch (state) {
            case MobAiState.Attracting:
                aiAttracting();
                break;
            case MobAiState.Sleeping:
                aiSleeping(enemyInFOV, justAlerted);
                break;
            case MobAiState.Wandering:
                aiWandering(enemyInFOV, justAlerted);
                break;
            case MobAiState.Hunting:
                aiHunting(enemyInFOV, justAlerted);
                break;
            case MobAiState.Passive:
                aiPassive(enemyInFOV, justAlerted);
                break;
            case MobAiState.TowerDefense:
                aiTowerDefense(enemyInFOV, justAlerted);
                break;
            case MobAiState.Pet:
                aiPet(enemyInFOV, justAlerted);
                break;
            case MobAiState.Convoy:
                aiConvoy(enemyInFOV, justAlerted);
                break;
            case MobAiState.Guardian:
                aiGuardian(enemyInFOV, justAlerted);
                break;
        }
    }

    /// <summary>
    /// Re-picks the enemy only when the camp actually changed, since opposing camps decide who
    /// counts as an enemy. The HP bar is refreshed either way.
    /// </summary>
    public override void setCamp(Camp newCamp)
    {
        Camp oldCamp = camp;
        base.setCamp(newCamp);

        if (oldCamp != camp) {
            enemy = chooseEnemy();
        }

        updateHPBar();
    }

    /// <summary>
    /// Returns the closest visible opposing character by distanceInVisual, skipping Passive mobs.
    /// The strict &lt; keeps the first one found when distances tie, and it returns null when no
    /// one qualifies.
    /// </summary>
    Character chooseNearestEnemy()
    {
        List<Character> chars = world.findVisibleOpposingCampChars(this);
        Character enemy = null;
        if (chars != null) {
            int minDistance = int.MaxValue;
            foreach (Character c in chars) {
                if (c is Mob && (c as Mob).state == MobAiState.Passive) {
                    continue;
                }

                int distance = distanceInVisual(c);
                if (distance < minDistance) {
                    minDistance = distance;
                    enemy = c;
                }
            }
        }

        return enemy;
    }

    /// <summary>
    /// Besides picking the enemy, this also refreshes attractiveTarget when no target is locked. A
    /// lock ends on any turn that finds no living enemy.
    /// </summary>
    protected virtual Character chooseEnemy()
    {
        enemy = chooseNearestEnemy();

        if (enemy != null && !enemy.isAlive()) {
            enemy = null;
        }

        if (targetLocked && enemy == null) {
            targetLocked = false;
        }

        if (!targetLocked) {
            attractiveTarget = world.findNearestAttractiveObj(this, pos, Design.AttractRange);
        }

        return enemy;
    }

    /// <summary>
    /// Steps away from target using world.flee. It returns false without spending time when the mob
    /// cannot move or no step exists, so the caller must end the turn itself.
    /// </summary>
    protected bool getFurther(int target)
    {
        if (moveSpeed() <= 0) {
            return false;
        }

        // Level.passableTemp is a shared scratch array, refilled from the map's current
        // passability before every search.
        for (int i = 0; i < Level.passableTemp.Length; i++) {
            Level.passableTemp[i] = world.getLevel().map[i].passable;
        }
        // A step of -1 means no cell is available. On success the mob spends its move time, and
        // move ends the turn.
        int step = world.flee(this, pos, target, Level.passableTemp, world.getLevel().map);
        if (step != -1) {
            spendTime(moveTime());
            move(step);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same contract as getFurther but steps toward target along world.findPath. The false result
    /// is what makes the ai methods fall back to idling or changing state.
    /// </summary>
    protected bool getCloser(int target)
    {
        if (moveSpeed() <= 0) {
            return false;
        }


        for (int i = 0; i < Level.passableTemp.Length; i++) {
            Level.passableTemp[i] = world.getLevel().map[i]
                .passable;
        }

        int step = world.findPath(this, pos, target, Level.passableTemp, world.getLevel().map);
        if (step != -1) {
            spendTime(moveTime());
            move(step);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds to a per-name running total; for example, hate("x", 3) called twice leaves 6.
    /// </summary>
    protected void hate(string name, int amount)
    {
        if (!hatred.ContainsKey(name)) {
            hatred[name] = amount;
        }
        else {
            hatred[name] += amount;
        }
    }

    /// <summary>
    /// Attacks need adjacency. An enemy that is a Mob is also refused when neither cell passes
    /// world.Visible.
    /// </summary>
    protected virtual bool canAttack(Character enemy)
    {
        if (enemy is Mob && !world.Visible(pos) && !world.Visible(enemy.getPos())) {
            return false;
        }

        return world.getLevel().adjacent(pos, enemy.getPos());
    }

    /// <summary>
    /// Fills the MOB and TARGET placeholders in the message and spends attack time. When this mob's
    /// cell is visible, it plays a shake and settles the hit in onAttackComplete, returning false
    /// because the end of the turn waits for the tween. Otherwise it hits at once, ends the turn
    /// and returns true.
    /// </summary>
    protected override bool doAttack(Character target)
    {
        base.doAttack(target);

        attackMsg = SingletonMonoBehaviour<Design>.Instance.mobAttackMsg;
        attackMsg = attackMsg.Replace("MOB", displayName);
        attackMsg = attackMsg.Replace("TARGET", target.displayName);

        spendTime(attackTime());

        bool willDelayActorEnd = world.Visible(pos);

        if (willDelayActorEnd) {
            // Completes any running sprite tween first so that shakes do not stack or leave the
            // sprite mid-animation.
            spriteTransform.DOComplete(true);
            spriteTransform.DOShakeScale(0.1f, 0.5f, 2, 30, true)
                .OnComplete(() => { onAttackComplete(null, target); });

            charHUD.showHPBar();
        }
        else {
            if (attack(null, target)) {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hit_byMob");
            }

            endMyTurn();
        }


        return !willDelayActorEnd;
    }

    /// <summary>
    /// Wakes only a Sleeping mob, and only once until doAction consumes the flag. Hunting is
    /// pushed, so a later pop returns the mob to Sleeping, and one time unit is spent on waking.
    /// </summary>
    public void alertByAttack()
    {
        if (alerted) {
            return;
        }

        if (state != MobAiState.Sleeping) {
            return;
        }

        charHUD.changeTipOnHead(CharHUD.TipsOnHead.Alarm);
        pushAiState(MobAiState.Hunting);
        spendTime(R.TIME_UNIT);
        alerted = true;
        Debug.Log(gameObject.name + " is awaken by attack ---.....>>");
    }

    /// <summary>
    /// Before the damage roll, a hit on a Human-camp Mob has a 10% chance to infect it.
    /// </summary>
    protected override void onAttackComplete(Weapon w, BaseObject target)
    {
        // a little capricious on infect
        if (target != null && target is Mob && (target as Mob).Camp == Camp.Human && RandomExt.Float() < 0.1f) {
            (target as Mob).infect(this);
        }

        if (attack(w, target)) {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hit_byMob");
        }

        base.onAttackComplete(w, target);
    }

    protected virtual void OnFirstTimeSeeHero()
    {
    }

    /// <summary>
    /// With no target left, the mob falls back (pop, or sleep when nothing is saved) and idles.
    /// When adjacent, it attacks a Character, eats an eatable or idles. Otherwise it walks closer,
    /// and it falls back when no path exists.
    /// </summary>
    public void aiAttracting()
    {
        if (attractiveTarget == null) {
            if (parentAi != MobAiState.Invalid) {
                popAiState();
            }
            else {
                state = MobAiState.Sleeping;
            }

            spendTime(moveTime());
            endMyTurn();
            return;
        }

        charHUD.changeTipOnHead(CharHUD.TipsOnHead.Alarm);

        if (world.getLevel().adjacent(pos, attractiveTarget.getPos())) {
            InteractableEatable ie = attractiveTarget.GetComponent<InteractableEatable>();
            // The Character test comes first, so a character that also carries an eatable
            // component is attacked, not eaten.
            if (attractiveTarget is Character) {
                doAttack(attractiveTarget as Character);
            }
            else if (ie != null) {
                doEat(ie);
            }
            else {
                spendTime(moveTime());
                endMyTurn();
            }
        }
        else {
            targetPos = attractiveTarget.getPos();
            // A successful step returns at once because move has already ended the turn.
            if (targetPos != -1 && getCloser(targetPos)) {
                return;
            }

            if (parentAi != MobAiState.Invalid) {
                popAiState();
            }
            else {
                state = MobAiState.Sleeping;
            }

            spendTime(moveTime());
            endMyTurn();
        }
    }

    /// <summary>
    /// Waking takes two turns in view. Example: the hero steps into sight, so the mob shows Notice
    /// and spends TIME_TO_WAKE_UP. If the hero is still seen next turn, Hunting is pushed. If the
    /// hero leaves in between, enemySeen resets and the count starts again.
    /// </summary>
    public bool aiSleeping(bool enemyInFOV, bool justAlerted)
    {
        if (enemyInFOV && (world.Visible(pos) || world.Visible(enemy.getPos()))) {
            if (!enemySeen) {
                enemySeen = true;
                charHUD.changeTipOnHead(CharHUD.TipsOnHead.Notice);
                spendTime(Design.TIME_TO_WAKE_UP);
            }
            else {
                pushAiState(MobAiState.Hunting);
                targetPos = enemy.getPos();
                charHUD.changeTipOnHead(CharHUD.TipsOnHead.Alarm);
                spendTime(R.TIME_UNIT);
            }
        }
        else {
            //Notice some objects if standing on them
            bool hasObj = false;
            List<BaseObject> baseObjs = world.getBaseObjectsInCell(pos);
            // An open door under the mob counts as an object to get off, the same as any other
            // object in the cell.
            if (world.getLevel().map[pos].type == Tiles.OPEN_DOOR) {
                hasObj = true;
            }
            else if (baseObjs != null) {
                foreach (BaseObject bo in baseObjs) {
                    if (bo != this) {
                        hasObj = true;
                        break;
                    }
                }
            }

            if (hasObj) {
                // Tries up to 8 random neighbouring cells. The first reachable one moves the mob,
                // and move has already ended the turn, so it returns at once.
                int MAX_TRYTIME = 8;
                while (MAX_TRYTIME-- > 0) {
                    int step = pos + RandomExt.element(Level.NEIGHBOURS8);
                    if (getCloser(step)) {
                        return true;
                    }
                }
            }

            enemySeen = false;
            spendTime(R.TIME_UNIT);
        }

        endMyTurn();

        return true;
    }

    /// <summary>
    /// Each turn unnoticed adds a round. Once past the limit, the mob may fall asleep; otherwise it
    /// keeps walking to a destination, picking a new random one when the path fails.
    /// </summary>
    bool aiWandering(bool enemyInFOV, bool justAlerted)
    {
        roundsInWandering++;
        // Random.Range over ints excludes the upper bound. Distance 6 and Stealth 2 give Range(0,
        // 5), a 1-in-5 chance of noticing. When the upper bound is 0, Range returns 0, so noticing
        // is certain.
        if (enemyInFOV && (justAlerted
                           || Random.Range(0, distanceInVisual(enemy) / 2 + enemy.Stealth) == 0)) {
            enemySeen = true;
            charHUD.changeTipOnHead(CharHUD.TipsOnHead.Alarm);
            pushAiState(MobAiState.Hunting);
            targetPos = enemy.getPos();

            spendTime(R.TIME_UNIT);
            endMyTurn();
        }
        else {
            enemySeen = false;

            // someone who works will most likely stay, so no turning back
            int maxWanderingRounds = canInteract() ? 2 : 6;
            float chance = canInteract() ? 0.9f : 0.5f;
            if (roundsInWandering > maxWanderingRounds && RandomExt.Float() < chance) {
                state = MobAiState.Sleeping;
            }
            else {
                if (targetPos != -1 && getCloser(targetPos)) {
                    return true;
                }

                state = MobAiState.Wandering;
                targetPos = world.getLevel().randomDestination();
            }

            spendTime(R.TIME_UNIT);
            endMyTurn();
        }

        return true;
    }

    /// <summary>
    /// Uses the same noticing roll as wandering. Otherwise it escorts toward questTargetPos: out of
    /// the hero's sight it only spends 1 to 3 time units, and in sight it steps forward on 70% of
    /// turns.
    /// </summary>
    bool aiConvoy(bool enemyInFOV, bool justAlerted)
    {
        if (enemyInFOV && (justAlerted
                           || Random.Range(0, distanceInVisual(enemy) / 2 + enemy.Stealth) == 0)) {
            enemySeen = true;
            charHUD.changeTipOnHead(CharHUD.TipsOnHead.Alarm);
            pushAiState(MobAiState.Hunting);
            targetPos = enemy.getPos();

            spendTime(R.TIME_UNIT);
            endMyTurn();
        }
        else {
            enemySeen = false;

            targetPos = questTargetPos;

            if (!world.Visible(pos)) {
                spendTime(R.TIME_UNIT * RandomExt.IntRange(1, 3));
                endMyTurn();
            }
            else {
                if (RandomExt.Float() < 0.7f && targetPos != -1 && getCloser(targetPos)) {
                    return true;
                }

                spendTime(R.TIME_UNIT);
                endMyTurn();

                // Checked after the turn has ended, so sleeping and the quest notification take
                // effect for the next turn. A distance below 1 means standing on the target cell.
                if (world.getLevel().distance(pos, questTargetPos) < 1) {
                    state = MobAiState.Sleeping;

                    // The quest manager is notified only when a real target cell was set, and the
                    // tip is refreshed only when that completed the quest.
                    if (questTargetPos >= 0 && world.QuestMgr != null) {
                        world.QuestMgr.onTargetPosReached();
                        if (questCompleted()) {
                            getHUD().updateTip(world.getHero(),this);
                        }
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// True when the guard cell and this mob's cell map to the same room. Levels that are not
    /// RogueLevel.RegularLevel always give false.
    /// </summary>
    protected bool isInGuardianTargetsRoom()
    {
        RogueLevel.RegularLevel levelInfo = world.getLevel() as RogueLevel.RegularLevel;
        if (levelInfo && levelInfo.getRoomForPoint(levelInfo.cell2Point(guardCell)) ==
            levelInfo.getRoomForPoint(levelInfo.cell2Point(pos))) {
            return true;
        }

        return false;
    }

    protected virtual bool aiHunting(bool enemyInFOV, bool justAlerted)
    {
        enemySeen = enemyInFOV;
        // A hunting guardian that has left the guarded room stops chasing and returns to Guardian
        // right away.
        if (parentAi == MobAiState.Guardian && !isInGuardianTargetsRoom()) {
            popAiState();
            spendTime(moveTime());
            endMyTurn();
            return true;
        }

        if (enemyInFOV && canAttack(enemy)) {
            return doAttack(enemy);
        }


        if (enemyInFOV) {
            targetPos = enemy.getPos();
        }

        // Set after the enemy position, so an attractive target overrides the enemy as the
        // destination.
        if (attractiveTarget != null) {
            targetPos = attractiveTarget.getPos();
        }

        if (targetPos != -1 && getCloser(targetPos)) {
            return true;
        }
        else {
            // With no path, the mob returns to its saved mode. When nothing is saved, it starts a
            // fresh wander with a reset round count and a random destination.
            if (parentAi != MobAiState.Invalid) {
                popAiState();
            }
            else {
                state = MobAiState.Wandering;
                roundsInWandering = 0;
                targetPos = world.getLevel().randomDestination();
            }

            spendTime(moveTime());
            endMyTurn();
        }

        return true;
    }

    /// <summary>
    /// Only one level deep. Example: Sleeping, then push Hunting (parent Sleeping), then push
    /// Attracting (parent Hunting), then pop gives Hunting with parent Invalid, and Sleeping is
    /// lost.
    /// </summary>
    protected virtual void pushAiState(MobAiState newState)
    {
        parentAi = state;
        state = newState;
    }

    protected virtual void popAiState()
    {
        state = parentAi;
        parentAi = MobAiState.Invalid;
    }

    /// <summary>
    /// An enemy in view makes the pet hunt, and popping later returns it to Pet. Otherwise it
    /// follows the master's LastPos, idling a unit when blocked, and wanders once the master is
    /// gone or dead.
    /// </summary>
    protected bool aiPet(bool enemyInFOV, bool justAlerted)
    {
        if (enemyInFOV) {
            pushAiState(MobAiState.Hunting);
            endMyTurn();
        }
        else {
            Character charRef = master.Ref() as Character;

            if (master != null && charRef != null && charRef.isAlive()) {
                targetPos = charRef.LastPos;
                if (!getCloser(targetPos)) {
                    spendTime(R.TIME_UNIT);
                    endMyTurn();
                }
            }
            else {
                state = MobAiState.Wandering;
                roundsInWandering = 0;
                spendTime(R.TIME_UNIT);
                endMyTurn();
            }
        }


        return true;
    }

    /// <summary>
    /// The guardian hunts only enemies seen while it is inside the guarded room. When more than 2
    /// cells away, it heads for an empty cell near guardCell, and otherwise it idles.
    /// </summary>
    protected bool aiGuardian(bool enemyInFOV, bool justAlerted)
    {
        if (enemyInFOV && isInGuardianTargetsRoom()) {
            pushAiState(MobAiState.Hunting);
            endMyTurn();
        }
        else if (world.getLevel().distance(guardCell, pos) > 2) {
            targetPos = world.getLevel().findEmptyCellAround(guardCell);
            if (!getCloser(targetPos)) {
                spendTime(moveTime());
                endMyTurn();
            }
        }
        else {
            spendTime(moveTime());
            endMyTurn();
        }

        return true;
    }

    /// <summary>
    /// Never reacts to enemies; it only spends one time unit and ends the turn.
    /// </summary>
    bool aiPassive(bool enemyInFOV, bool justAlerted)
    {
        enemySeen = false;
        spendTime(R.TIME_UNIT);
        endMyTurn();

        return true;
    }

    bool aiTowerDefense(bool enemyInFOV, bool justAlerted)
    {
        enemySeen = enemyInFOV;
        if (enemyInFOV && canAttack(enemy)) {
            // Marking a Pet as the attractive target makes the next doAction push Attracting
            // toward it.
            if (enemy is Pet) {
                attractiveTarget = enemy;
            }
            
            return doAttack(enemy);
        }


        if (enemyInFOV) {
            targetPos = enemy.getPos();
        }

        if (targetPos != -1 && getCloser(targetPos)) {
            return true;
        }

        spendTime(R.TIME_UNIT);
        // After a failed path, the next destination is the hero's base.
        targetPos = world.getHeroBase().getPos();

        endMyTurn();
        return true;
    }

    /// <summary>
    /// Also true while a pet hunts or is attracted, because its saved parent state is Pet.
    /// </summary>
    public bool moveSyncronizely()
    {
        return state == MobAiState.Pet ||
               parentAi == MobAiState.Pet;
    }

    protected override void move(int step)
    {
        base.move(step);

        // Read after base.move, so it is whatever pos holds once the base call returns.
        int fromPos = pos;

        // Animated only when either end of the step is visible, or the hero is dead. Otherwise the
        // mob is placed at once with no tween.
        if (world.Visible(fromPos) || world.Visible(step)
                                   || (world.getHero() && world.getHero().isDead())
        ) {
            // The logical position changes before the tween starts, so other actors acting in the
            // same frame see the new cell.
            setPos(step); //move immediately; important!
            Vector3 toPos = World.TileToWorldPos(step);
            float movingTime = 0.2f;

            transform.DOComplete(true);

            transform.DOMove(toPos, movingTime)
                .OnComplete(() => { onMoveComplete(fromPos); })
                .SetEase(Ease.Linear);

            setDirToPostion(toPos);

            // A small hop of 0.05 up and back, 0.1 s each, which matches the 0.2 s slide.
            var extraJumping = DOTween.Sequence();
            extraJumping.Append(spriteTransform.DOLocalMoveY(spriteLocalPos.y + 0.05f, 0.1f));
            extraJumping.Append(spriteTransform.DOLocalMoveY(spriteLocalPos.y, 0.1f));

            // The integer range excludes 21, so one of four footstep sounds (17 to 20) plays.
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Foot_Dirt1_BareWalk" + Random.Range(17, 21));

            // The turn ends right away while the slide tween keeps running.
            endMyTurn();
        }
        else {
            setAndMoveToPos(step);

            onMoveComplete(fromPos);
        }
    }

    bool hasOtherForm()
    {
        return otherFormName != null && otherFormName != string.Empty;
    }

    

    public override void die(BaseObject killer)
    {
        if (WillDie != null) {
            WillDie(killer);
        }

        // Holograms only run the actor death: no kill count, loot, exp or quest updates.
        if (isHologram) {
            actorDie();
            return;
        }

        world.getHero().enemiesKilled++;

        bool formTurned = false;

        // An infected Human with another form is reborn as that form instead of leaving loot, and
        // it becomes the pet of whoever infected it when that character still exists.
        if (camp == Camp.Human && hasOtherForm()) {
            Buff infectionBuff = findBuff(Buff.BuffType.Infect);
            if (infectionBuff != null) {
                BuffInfected infection = infectionBuff as BuffInfected;
                Mob newForm = turnForm(true);
                // Overrides the halved HP set by turnForm with MaxHP scaled by
                // Design.HPInfectedReborn.
                newForm.hp = Mathf.RoundToInt(newForm.MaxHP * Design.HPInfectedReborn);
                Character infector = infection.srcCharRef.Ref() as Character;
                if (infector != null) {
                    newForm.pet(infector);
                }

                formTurned = true;
            }
        }

        // Flesh spawns only for Human-camp bodies of Human or Zombie bio type that did not turn.
        bool hasFlesh = false;
        if (Camp == Camp.Human) {
            if(bioType==BioType.Human||bioType==BioType.Zombie){
                if (!formTurned) {
                    hasFlesh = true;

                    world.createDamageableObjFoodECS(world.fleshECSPrefab, pos);
                }
            }
        }

        if (killer is Hero) {
            Hero hero = killer as Hero;
            // Experience goes only to a Hero killer.
            hero.addExp((design as MobDesign).exp);
        }

        if (!formTurned) {
            dropItems(hasFlesh);
        }

        // The dialogue is removed and the quest manager told before the base death runs.
        world.DialogueMgr.removeDialogue(dialogueID);
        world.QuestMgr.onSourceMobKilled(this);
        base.die(killer);
    }

    protected virtual void dropItems(bool hasFlesh)
    {
        // When flesh was spawned, nothing is excluded from dropAround; otherwise this mob is
        // passed as the object to exclude.
        BaseObject excludedDropper = hasFlesh ? null : this;

        // The base gold roll is followed by a second roll whose chance comes from the hero, 0 when
        // there is no hero.
        if (UnityEngine.Random.Range(0f, 1f) < Design.MobGoldDropRate) {
            Gold gold = (Gold) world.createItemInCell(Design.GoldName, pos);
            gold.setAmountType(this, Gold.AmountType.small);
            gold.dropAround(pos, false, true, excludedDropper);
        }

        float goldRate =
            world.getHero() == null ? 0 : world.getHero().chanceToDropExtraGoldWhenKill();
        if (RandomExt.Float() < goldRate) {
            Gold gold = (Gold) world.createItemInCell(Design.GoldName, pos);
            gold.setAmountType(this, Gold.AmountType.small);
            gold.dropAround(pos, false, true, excludedDropper);
        }

        int itemCount = 0;
        float itemRate =
            world.getHero() == null ? 0 : world.getHero().chanceToDropExtraItemWhenKill();
        if (RandomExt.Float() < itemRate) {
            itemCount = 1;
        }

        if (camp == Camp.Human) {
            // Antiserum can drop from humans only at depth 15 or shallower.
            if (world.Depth <= 15 && RandomExt.Float() < Design.HumanDropSerumChance) {
                Item item = world.createItemInCell("Antiserum", pos);
                item.dropAround(pos, false, true, excludedDropper);
            }
        }
        else if (camp == Camp.Zombie) {
            float noItemRate = 0.81f;
            // The branches use the chosen index: 0 drops Brain, 1 drops Strange Brain, and 2 (the
            // 0.81 weight) drops nothing.
            int brainDrop = Utils.randomChoose(new[] {Design.ZombieDropBrainChance, Design.ZombieDropStrangeBrainChance, noItemRate});
            if (brainDrop == 0) {
                Item item = world.createItemInCell("Brain", pos);
                item.dropAround(pos, false, true, excludedDropper);
            }
            else if (brainDrop == 1) {
                Item item = world.createItemInCell("Strange Brain", pos);
                item.dropAround(pos, false, true, excludedDropper);
            }
        }

        // Picks index 0, 1 or 2 with weights 80, 18 and 2, and passes it as the first argument of
        // the random drop.
        int quality = Utils.randomChoose(new[] {80, 18, 2});
        world.itemGenerator.mobDropRandomItems(quality, Design.CurrentTire(), pos, Design.MobDropRate, this);
        if (itemCount > 0) {
            world.itemGenerator.mobDropRandomItems(itemCount, Design.CurrentTire(), pos, 1, this);
        }

        // Every item still in the bag is scattered around the body.
        for (int i = bagItems.Count - 1; i >= 0; i--) {
            bagItems[i].dropAround(pos, false, true, excludedDropper);
        }
    }

    /// <summary>
    /// Refuses when the mob already has a valid dialogue ID, or when dialogue creation fails.
    /// Otherwise it names the mob, creates the dialogue and its quest, and writes the real quest ID
    /// back into the dialogue.
    /// </summary>
    public bool assignDialogue(int designId)
    {
        if (ObjRef.IsIdValid(dialogueID)) {
            return false;
        }

        giveName();

        Dialogue d = World.instance.DialogueMgr.createDialogue(this, designId);
        if (d == null) {
            UnityEngine.Debug.LogError("failed to create dialogue:" + designId);
            return false;
        }


        dialogueID = d.DialogueID;
        QuestSystem.Quest q = World.instance.QuestMgr.createQuest(this, d.QuestID);
        // The dialogue keeps its design quest ID unless the quest manager returns a quest.
        if (q) {
            d.QuestID = q.QuestID;
        }

        if (charHUD) {
            charHUD.changeTipOnHead(CharHUD.TipsOnHead.HasDialogueOrQuest);
        }

        Debug.Log("Assign dialogue " + designId + "/" + dialogueID + "/" + d.QuestID + " to " +
                  displayName);
        return true;
    }

    public bool canInteract()
    {
        return ObjRef.IsIdValid(dialogueID);
    }

    /// <summary>
    /// True only when the dialogue exists, carries a valid quest ID and that quest has started.
    /// </summary>
    public bool questAccepted()
    {
        Dialogue d = World.instance.DialogueMgr.findDialogue(dialogueID);
        if (d) {
            return ObjRef.IsIdValid(d.QuestID) && World.instance.QuestMgr.isQuestStarted(d.QuestID);
        }

        return false;
    }

    /// <summary>
    /// False when there is no dialogue or no valid quest ID; otherwise it asks the quest manager.
    /// </summary>
    public bool questCompleted()
    {
        Dialogue d = World.instance.DialogueMgr.findDialogue(dialogueID);
        if (d && ObjRef.IsIdValid(d.QuestID)) {
            return World.instance.QuestMgr.isQuestCompleted(d.QuestID);
        }

        return false;
    }

    public override void interact(Actor sourceActor)
    {
        base.interact(sourceActor);

        // Turns to face whoever started the interaction before the dialogue opens.
        setDirToCell(sourceActor.getPos());

        Debug.Log("show dialogue of Mob:" + this.name);
        World.instance.ui.showDialogue(this, dialogueID);
    }

    public virtual Mob turnForm(bool looseHealth)
    {
        return turnToForm(otherFormName, looseHealth);
    }

    /// <summary>
    /// Replaces this mob with a new one of formName in the same cell and returns it, or returns
    /// null when formName is null or empty. The quest manager treats the old mob as killed, and the
    /// old object is removed and destroyed.
    /// </summary>
    protected Mob turnToForm(string formName, bool looseHealth)
    {
        if (formName == null || formName == string.Empty) {
            return null;
        }

        endMyTurn();
        world.QuestMgr.onSourceMobKilled(this);

        Mob newForm = world.createMob(formName, pos, false);

        // Halves the current HP, rounded with a minimum of 1: HP 7 gives 4 and HP 1 gives 1.
        if (looseHealth) {
            newForm.hp = Mathf.Max(1, Mathf.RoundToInt(HP * 0.5f));
        }


        // Zombie to Human adds to the hero's peopleSaved count, and Human to Zombie adds to
        // zombiesCreated.
        if (camp == Camp.Zombie && newForm.Camp == Camp.Human) {
            world.getHero().peopleSaved++;
        }
        else if (Camp == Camp.Human && newForm.Camp == Camp.Zombie) {
            world.getHero().zombiesCreated++;
        }

        world.effects.turnFormEffect(newForm.transform);
        GLog.i(displayName + " turned into " + newForm.displayName);
        world.removeObjectByEvent(this);
        Destroy(gameObject);
        return newForm;
    }

    /// <summary>
    /// Only designs whose nameType is "m" or "f" get names, and only when the display name is empty
    /// or still equal to the object name, so a name is never replaced.
    /// </summary>
    public void giveName()
    {
        string nameKey = (design as CharDesign).nameType;
        if (nameKey != "m" && nameKey != "f") {
            return;
        }

        if (displayName == null || displayName == string.Empty || displayName == name) {
            displayName = SingletonPersistMonoBehaviour<GameLogic>.Instance.randomFirstName(nameKey);

            if (displayName == null || displayName == string.Empty) {
                Debug.LogError("error generate name for :" + this.name + GetInstanceID());
            }

            // The name panel is updated against the hero's camp, so a hero must exist when this
            // runs.
            charHUD.updateNamePanel(displayName, world.getHero().Camp, Camp, false, isPassiveAI());
            charHUD.showNamePanel();
        }
    }

    public int getHirePrice()
    {
        return (design as MobDesign).HirePrice;
    }

    /// <summary>
    /// The write order here must match the read order in load exactly, or every later field reads
    /// the wrong value.
    /// </summary>
    public override void save(ES2Writer writer)
    {
        base.save(writer);

        writer.Write(state);
        writer.Write(parentAi);
        writer.Write(enemySeen);
        writer.Write(alerted);

        writer.Write(attackBonus);

        master.save(writer);

        writer.Write(guardCell);
        questKillTarget.save(writer);
        writer.Write(QuestEnemiesKillNum);
        writer.Write(questTargetPos);

        writer.Write(dialogueID);
        writer.Write(rarity);
        writer.Write(isFirstTimeSeeHero);
        writer.Write(roundsInWandering);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);

        state = reader.Read<MobAiState>();
        parentAi = reader.Read<MobAiState>();
        enemySeen = reader.Read<bool>();
        alerted = reader.Read<bool>();

        attackBonus = reader.Read<int>();

        master.load(reader);

        guardCell = reader.Read<int>();
        questKillTarget.load(reader);
        QuestEnemiesKillNum = reader.Read<int>();
        questTargetPos = reader.Read<int>();
        dialogueID = reader.Read<string>();
        rarity = reader.Read<Rarity>();
        isFirstTimeSeeHero = reader.Read<bool>();
        roundsInWandering = reader.Read<int>();

        // load done
        if (displayName != name) {
            charHUD.showNamePanel();
        }
        charHUD.updateTip(world.getHero(), this);
    }
}
