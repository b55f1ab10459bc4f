/*
 * Base class for every character in the game, covering hit points, worn equipment, the item bag,
 * buffs, skills, facing, turn handling and saving. Hit points change through a fractional
 * accumulator: addHP and damage add to hpIncreament and move only whole points into hp. Stats such
 * as max HP, stealth, view distance, attack speed and armor class are recomputed on each read.
 * Each one adds up the effect components found on worn equipment, and where a Speed or AC buff
 * exists, adds its delta, with negative deltas shrunk by debuffResistance. Action completion
 * callbacks spend time and then call endMyTurn, and save and load must stay in the same field
 * order. Awake has to run before initDesign or any equipment call, and charHUD must be set before
 * Start.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public abstract class Character : Actor, IRewardGiver
{
	/// <summary>
	/// Raised by damage on every call that reaches the subtraction, even when no whole point is
	/// lost yet. loadWearingEquipment subscribes each loaded equipment's OnOwnerDamage here.
	/// </summary>
	public delegate void OnDamageDelegate(BaseObject attacker, Damage damage);
	
	public event OnDamageDelegate OnDamage;

	/// <summary>
	/// Slot keys for wearingSlots. None is never added as a key, so it only serves as a "no slot"
	/// result, and indexing wearingSlots with it would throw.
	/// </summary>
	public enum BodyPart
	{
		None,
		Hand1,
		Hand2,
		Head,
		Body,
		Feet,
		Finger1,
		Finger2
	}

	/// <summary>
	/// The cell held before the most recent move(), exposed as LastPos.
	/// </summary>
	protected int lastPos;

	// rates based on 1.0f
	protected float baseMoveSpeedRate = 1.0f;
	protected float baseAttackSpeedRate = 1.0f;

	[SerializeField] protected int viewDistance = 8;//maybe value from equipments
	protected int stealth; //maybe value from equipments
	protected float durabilityDropRate = 1.0f;
	/// <summary>
	/// Facing stored as bit flags set by setDirToPostion: 1 when the target lies at lower x, 2 at
	/// higher x, 4 at higher y, 8 at lower y. Awake starts it at 1.
	/// </summary>
	protected int dir;

	protected Character enemy;

	// HP
	protected float hpIncreament;
	/// <summary>
	/// Whole hit points; hpIncreament holds the fractional carry, which goes positive from healing
	/// and negative from damage.
	/// </summary>
	protected int hp;
	/// <summary>
	/// Base maximum before equipment effects; MaxHP returns the effective value.
	/// </summary>
	[SerializeField] protected int maxHP;
	protected int EXP;

	protected int LVL = 1;
	protected int AC;//maybe value from equipments

	protected bool isInvisible;
	protected bool isHologram;
	/// <summary>
	/// Remaining lifetime of a hologram in time units, counted down in spendTime.
	/// </summary>
	protected int holoGramTicker;
	protected Camp camp;

	protected BioType bioType;
	/// <summary>
	/// Default used until updateAttrackTypes recomputes it from the camp.
	/// </summary>
	protected AttractType attractableType = AttractType.Light | AttractType.Sound;

	protected List<Item> bagItems;

	/// <summary>
	/// Treated as a fraction that reduces negative buff deltas by multiplying them by (1 -
	/// debuffResistance). Positive deltas are not scaled.
	/// </summary>
	protected float debuffResistance;

	/// <summary>
	/// Awake fills this with all seven slots mapped to null, so every later lookup can index it
	/// directly.
	/// </summary>
	protected Dictionary<BodyPart, Equipment> wearingSlots = new Dictionary<BodyPart, Equipment>(7);

	protected List<Buff> buffs = new List<Buff>();

	
	public GameObject hand1;
	public GameObject hand2;
	public GameObject head;
	public GameObject body;
	public GameObject feet;
	/// <summary>
	/// Filled in Awake only when hand1 is assigned, and then only for the five visible parts; the
	/// finger slots have no sprite.
	/// </summary>
	protected Dictionary<BodyPart, SpriteRenderer > bodyPartSprites = new Dictionary <BodyPart,SpriteRenderer >();

	/// <summary>
	/// attack() swaps any "POINTS" token in this text for the formatted damage value before logging
	/// it.
	/// </summary>
	protected string attackMsg = string.Empty;

	protected List<Skill> skillList = new List<Skill>();

	// object reference
	protected CharHUD charHUD;
	protected SpriteRenderer charSpriteRenderer;
	protected SpriteRenderer shadowSR;
	protected GameObject charSpriteObj;
	protected Transform spriteTransform;
	/// <summary>
	/// Resting local position of the sprite child, cached in Awake.
	/// </summary>
	protected Vector3 spriteLocalPos;

	protected Character()
	{
	}

	/// <summary>
	/// Read by hit() only when the attacker is a Hero.
	/// </summary>
	public abstract float getAttackBonus();

	public int LastPos
	{
		get
		{
			return lastPos;
		}
	}

	// stealth combined by base stealth and equipments
	public int Stealth
	{
		// Adds DeltaStealth from every ArmorEffectStealth on worn equipment to the base stealth;
		// distanceInVisual uses the result.
		get
		{
			int deltaStealth = 0;
			List<Component> stealthArmorEffects = getEffectsInEquipments<ArmorEffectStealth>();
			foreach (Component comp in stealthArmorEffects)
			{
				deltaStealth += (comp as ArmorEffectStealth).DeltaStealth;
			}
			return stealth + deltaStealth;
		}
	}

	public int HP
	{
		get
		{
			return hp;
		}
	}

	// actual, Combine by BaseMaxHP and Equipment
	public int MaxHP
	{
		// Percentages add to 1 and flats add together. Example: base 100, effects +0.1 and +0.2
		// with +5 flat gives round(100*1.3)+5 = 135. Reading this also lowers hp if it exceeds the
		// result, without refreshing the HP bar.
		get
		{
			float maxHPPercentage = 1f;
			int maxHPFlat = 0;
			List<Component> maxHPArmorEffects = getEffectsInEquipments<ArmorEffectMaxHP>();
			foreach (Component comp in maxHPArmorEffects)
			{
				maxHPPercentage += (comp as ArmorEffectMaxHP).DeltaMaxHPPercentage;
				maxHPFlat += (comp as ArmorEffectMaxHP).DeltaMaxHP;
			}

			int actualMaxHP = Mathf.RoundToInt(maxHP * maxHPPercentage) + maxHPFlat;
			if (hp > actualMaxHP)
				hp = actualMaxHP;
			return actualMaxHP;
		}
	}

	/// <summary>
	/// Clamps hp against the new base value rather than the effective MaxHP. The HP bar is
	/// refreshed only when that clamp happens.
	/// </summary>
	public void setBaseMaxHP(int newMaxHP)
	{
		maxHP = newMaxHP;
		if (hp > newMaxHP)
		{
			hp = newMaxHP;
			updateHPBar();
		}
	}

	public int getBaseMaxHP()
	{
		return maxHP;
	}

	public bool IsHologram
	{
		get
		{
			return isHologram;
		}
	}

	public virtual Camp Camp
	{
		get
		{
			return camp;
		}
	}

	public AttractType AttractableType
	{
		get
		{
			return attractableType;
		}
	}

	/// <summary>
	/// Requires child objects named "sprite" and "shadow". When hand1 is assigned, hand2, head,
	/// body and feet are expected to be assigned as well. hp starts at the serialized base maxHP.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		name = "unknown char";

		hp = this.maxHP;
		dir = 1;
		charSpriteObj = transform.Find("sprite").gameObject;
		charSpriteRenderer = charSpriteObj.GetComponent<SpriteRenderer>();
		shadowSR = transform.Find("shadow").gameObject.GetComponent<SpriteRenderer>();
		spriteTransform = transform.Find("sprite");
		spriteLocalPos = spriteTransform.localPosition;

		bagItems = new List<Item>();

		wearingSlots.Add(BodyPart.Hand1, null);
		wearingSlots.Add(BodyPart.Hand2, null);
		wearingSlots.Add(BodyPart.Head, null);
		wearingSlots.Add(BodyPart.Body, null);
		wearingSlots.Add(BodyPart.Feet, null);
		wearingSlots.Add(BodyPart.Finger1, null);
		wearingSlots.Add(BodyPart.Finger2, null);

		if (hand1)
		{
			bodyPartSprites.Add(BodyPart.Hand1, hand1.GetComponent<SpriteRenderer>());
			bodyPartSprites.Add(BodyPart.Hand2, hand2.GetComponent<SpriteRenderer>());
			bodyPartSprites.Add(BodyPart.Head, head.GetComponent<SpriteRenderer>());
			bodyPartSprites.Add(BodyPart.Body, body.GetComponent<SpriteRenderer>());
			bodyPartSprites.Add(BodyPart.Feet, feet.GetComponent<SpriteRenderer>());
		}
	}
	

    /// <summary>
    /// updateHPBar needs charHUD and the world's hero, so both must exist by now.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        updateHPBar();
    }

    public void updateHPBar()
    {
        // Passes MaxHP, so each refresh can also clamp hp to the effective maximum.
        charHUD.updateHPBar(hp, MaxHP, world.getHero().Camp, this.Camp, isAllyOfHero());
    }

	public bool isFriendlyToHero()
	{
		// True for the hero's own camp or for NeutralFriendly, regardless of isAllyOfHero.
		return Camp == world.getHero().Camp || Camp == global::Camp.NeutralFriendly;
	}

    /// <summary>
    /// Returns false if the base init fails or the design's sprite can't be found. A design that is
    /// not a CharDesign only logs a warning and still returns true. hp is set from MaxHP after
    /// setBaseMaxHP, so it starts at the equipment-adjusted maximum. A bioType code that matches no
    /// case leaves bioType unchanged.
    /// </summary>
    public override bool initDesign(ActorDesign design)
    {
        if (!base.initDesign(design))
            return false;

        if (charSpriteRenderer)
        {
            charSpriteRenderer.sprite = SpriteMgr.I.getSprite(design.sprite);
            if (!charSpriteRenderer.sprite)
            {
                Debug.LogError("can't find actor sprite: " + design.name);
                return false;
            }
        }
        
        if (design is CharDesign)
        {
            CharDesign charDesign = design as CharDesign;
            LVL = charDesign.lvl;
            viewDistance = charDesign.viewDistance;
            setBaseMaxHP(charDesign.hp);
            hp = this.MaxHP;
			baseMoveSpeedRate = charDesign.moveSpeed;
			baseAttackSpeedRate = charDesign.attackSpeed;
			
			switch (charDesign.bioType)
			{
			case "H":
				bioType = BioType.Human;
				break;
			case "Z":
				bioType = BioType.Zombie;
				break;
			case "Animal":
				bioType = BioType.Animal;
				break;
			case "Plant":
				bioType = BioType.Plant;
				break;
			case "Insect":
				bioType = BioType.Insect;
				break;
			case "Robot":
				bioType = BioType.Robot;
				break;
			}
        }
        else
        {
            Debug.LogWarning(design.name + " is not CharDesign");
        }

        return true;
    }    
	
	protected override void Update()
	{
		base.Update();
	}

	
	/// <summary>
	/// Freeze overrides everything and returns -1. Otherwise a Speed buff scales the base rate.
	/// Example: base 1.0, delta -0.5, resistance 0.2 gives -0.4, so the result is 0.6. addBuff
	/// keeps one buff per type, so at most one Speed buff applies.
	/// </summary>
	public virtual float moveSpeed()
	{
		Buff b = findBuff(Buff.BuffType.Freeze);
		if (b != null)
			return -1;
			
		Buff bs = findBuff(Buff.BuffType.Speed);
		if (bs != null)
		{
			float speedRateDelta = (bs as BuffSpeed).deltaSpeedRate;
			if (speedRateDelta < 0)
				speedRateDelta = speedRateDelta * (1 - debuffResistance);
			return baseMoveSpeedRate * (1 + speedRateDelta);
		}
		return baseMoveSpeedRate;
	}
	
	/// <summary>
	/// A non-positive speed, such as Freeze's -1, falls back to the plain TIME_TO_MOVE. Otherwise
	/// time scales inversely: speed 0.6 gives round(1.667 * TIME_TO_MOVE).
	/// </summary>
	public int moveTime()
	{
		if (moveSpeed() <= 0)
			return Design.TIME_TO_MOVE;
		return Mathf.RoundToInt(1f / moveSpeed() * Design.TIME_TO_MOVE);
	}
	
	
	/// <summary>
	/// Equipment deltas and the Speed buff delta add into a single rate; Freeze is not checked
	/// here. Example: equipment +0.2 and a buff of -0.5 with no resistance give 1.0 * (1 - 0.3) =
	/// 0.7.
	/// </summary>
	public virtual float attackSpeed()
	{
		float deltaRate = 0;
		List<Component> attackSpeedArmorEffects = getEffectsInEquipments<ArmorEffectAttackSpeed>();
		foreach (Component comp in attackSpeedArmorEffects)
		{
			deltaRate += (comp as ArmorEffectAttackSpeed).DeltaRate;
		}

		Buff bs = findBuff(Buff.BuffType.Speed);
		if (bs != null)
		{
			float speedRateDelta = (bs as BuffSpeed).deltaSpeedRate;
			if (speedRateDelta < 0)
				speedRateDelta = speedRateDelta * (1 - debuffResistance);
			deltaRate += speedRateDelta;
		}
		return baseAttackSpeedRate * (1 + deltaRate);
	}

	
	/// <summary>
	/// A hologram whose ticker runs out dies before base.spendTime runs, so the time is still spent
	/// afterward.
	/// </summary>
	public override void spendTime(int time)
	{
		if (isHologram)
		{
			holoGramTicker -= time;
			if (holoGramTicker <= 0)
			{
				die(null);
			}
		}
		base.spendTime(time);
	}
	
	public virtual bool isFlying()
	{
		return false;
	}
	
	// health argument from 0 to 1
	public virtual void eatAddHP(float hpRestoreRate)
	{
		float hpIncreamentThisTime = Mathf.Max(1, MaxHP * hpRestoreRate);
		addHP(hpIncreamentThisTime);
	}
	
	// eat brain add hp
	public virtual string addHPByEatBrain()
	{
		float hpIncreamentThisTime = MaxHP * 0.3f;
		addHP(hpIncreamentThisTime);
		return null;
	}
	
	// deltaHP could be negative
	// health change from two ways: fractional amount & integer amount
	// every time we first add the deltaHP to the fractional part, if the fractional part >= 1
	// then move the whole number part to the real HP
	// notice: v1.10, change this function to public, because cast "health" skill need direct add HP
	public virtual void addHP(float amount)
	{
		int hpBeforeChange = hp;
		hpIncreament += amount;
		if (hpIncreament >= 1) // continuous change
		{
			hp += Mathf.FloorToInt(hpIncreament);
			hpIncreament = hpIncreament % 1;
			if (hp > MaxHP)
				hp = MaxHP;
			
			updateHPBar ();
			if (hp - hpBeforeChange > 0)
			{
				world.effects.popEffectText(new Vector2(transform.position.x, transform.position.y + 0.16f), "+" + (hp - hpBeforeChange), new Color(0, 1, 0, 1f), false);
				world.effects.heal(transform);
			}
		}
	}

	/// <summary>
	/// dt is taken before the base call. Every buff's startTime shifts by the same amount, so buff
	/// timing stays relative to the character's clock.
	/// </summary>
	public override void setTime(int newTime)
	{
		int dt = newTime - myTime;
		base.setTime(newTime);

		// adjust buff fight time
		foreach (Buff b in buffs)
		{
			b.startTime += dt;
		}
	}

	// decide how to react
	protected virtual void doAction()
	{
		world.getLevel().updateFieldOfView(this);

		if (this.name != "You")
			world.debugDrawFieldView(false);
	}


	/// <summary>
	/// Action
	/// Most action is moving/attack
	/// Compare with Move to Target, checking other Track
	/// If meet re-track target, return value could be true, else false, end turn by caller.
	/// </summary>
	public override bool doTurn()
	{
		bool ret = base.doTurn();

		if (!isDead())
		{
			// buff effect check, remove buff already now
			checkBuffs();

			// buff effect countdown, show effect
			buffsEffect();

			// stun buff check
			Buff b = findBuff(Buff.BuffType.Stun);
			if (b != null)
			{
				spendTime(R.TIME_UNIT);
				endMyTurn();
				ret = false;
			}
		}

		return ret;
	}

	/// <summary>
	/// Set the character face direction to target position
	/// Notice: this only change sprite "LocalScale.x", but not the "dir" info, it's for UI detail.
	/// </summary>
	protected void setDirToPostion(Vector3 targetPosition)
	{
		int newDir = 0;

		if (targetPosition.x > transform.position.x)
			newDir |= 2;
		else if (targetPosition.x < transform.position.x)
			newDir |= 1;

		if (targetPosition.y > transform.position.y)
			newDir |= 4;
		else if (targetPosition.y < transform.position.y)
			newDir |= 8;
		setDir(newDir);
	}

	protected void setDirToCell(int targetCell)
	{
		Vector3 targetPosition = World.TileToWorldPos(targetCell);
		setDirToPostion(targetPosition);
	}

	/// <summary>
	/// Only a horizontal bit changes the sprite. Bit 2 flips the sprites on X and bit 1 clears the
	/// flip. A purely vertical direction keeps the current flip. dir is stored even when unchanged.
	/// </summary>
	protected void setDir(int newDir)
	{
		if (dir != newDir)
		{
			// flip to left or right or not flip
			if ((newDir & 2) != 0 || (newDir & 1) != 0)
			{
				bool shouldFlipX = false;
				if ((newDir & 2) != 0)
					shouldFlipX = true;

				charSpriteRenderer.flipX = shouldFlipX;
				foreach (SpriteRenderer i in bodyPartSprites.Values)
				{
					i.flipX = shouldFlipX;
				}
			}

			// vertical change of dir does not change sprite at the moment
		} // end if dir changed

		dir = newDir;
	}

	/// <summary>
	/// True when the last stored direction had the bit for higher x.
	/// </summary>
	public bool dirFlippedX()
	{
		return (dir & 2) != 0;
	}


	public void invisible()
	{
	}

	public virtual bool IsInvisible()
	{
		return isInvisible;
	}


	/// <summary>
	/// Inverse of attackSpeed. Example: speed 0.8 gives round(1.25 * TIME_TO_ATTACK).
	/// </summary>
	protected virtual int attackTime ()
	{
		return Mathf.RoundToInt (1f / attackSpeed() * Design.TIME_TO_ATTACK);
	}

	// add now for subclass invoke
	// overide function, subclass must invoke base.onMoveComplete
	protected virtual void onMoveComplete (int fromPos)

	{
		world.onCharMoveToCell (this, fromPos, getPos());
		toggleVisibility ();
		endMyTurn ();
	}

	/// <summary>
	/// Ends the turn without spending time itself.
	/// </summary>
	protected virtual void onAttackComplete (Weapon w, BaseObject target)
	{
		endMyTurn ();
	}

	public virtual void onThrowComplete(Item item)
	{
		spendTime (Design.TIME_TO_THROW);
		endMyTurn ();
	}

	/// <summary>
	/// Casting costs the wand's speed multiplied by this character's attackTime.
	/// </summary>
	public virtual void onCastComplete(Wand wand, int cell)
	{
		spendTime (wand.getSpeed() * attackTime ());
		endMyTurn ();
	}

	public virtual void onRangedWeaponHitTarget(RangedWeapon w, BaseObject target)
	{
		onAttackComplete (w, target);
	}

	public virtual void onQuestStarted()
	{
		charHUD.changeTipOnHead(CharHUD.TipsOnHead.QuestAccepted);
	}

	public virtual void onQuestComplete()
	{
		charHUD.changeTipOnHead(CharHUD.TipsOnHead.QuestCompleted);
	}

	public virtual bool isAlive()
	{
		return hp > 0;
	}

	public virtual bool isAllyOfHero()
	{
		return false;
	}


	// see Level.Distance(int a, int b)
	public int distanceInVisual(BaseObject other)
	{
		int disV = world.getLevel().distance(pos, other.getPos());
		if (other is Character)
			disV += (other as Character).Stealth;
		return disV;
	}


	/// <summary>
	/// Recomputes the attract types immediately, because they depend on the camp.
	/// </summary>
	public virtual void setCamp(Camp newCamp)
	{
		camp = newCamp;
		updateAttrackTypes();
	}

	// notice: attackable types depend on camp, so if camp changed, please use this function to update attack types
	// do not update attackable types directly
	public virtual void updateAttrackTypes()
	{
		switch (Camp)
		{
		case Camp.Human:
			attractableType = AttractType.Light | AttractType.HumanFood | AttractType.Sound;
			break;
		case Camp.Zombie:
			attractableType = AttractType.Light | AttractType.ZombieFood | AttractType.Sound;
			break;
		case Camp.Hybrid:
			attractableType = AttractType.Light | AttractType.HumanFood | AttractType.ZombieFood | AttractType.Sound;
			break;
		case Camp.NeutralFriendly:
			attractableType = AttractType.Light | AttractType.Sound;
			break;
		}
	}

	public virtual void bounceForward()
	{

	}

	// believe that char will always choose eat food in the direction which is the eyes
	// service for human player player click food, auto move towards to it then start eat action
	protected virtual void move(int step)
	{
		lastPos = pos;
	}

	// interface to let char know how to react for a food
	protected virtual bool doEat(InteractableEatable eatable)
	{
		spriteTransform.DOComplete(true);
		spriteTransform.DOShakeScale(0.1f, 0.5f, 2, 30, true);
		eatable.Interact(this);
		spendTime(R.TIME_UNIT);
		endMyTurn();
		return true;
	}

	// generic attack interface
	// it will invoke enemy.damage(), and the enemy.damage() will invoke die() if the enemy die
	// die() will invoke Hero.onDeath after inform the world will process it's action, so here the char has no chance to react anythong
	protected virtual bool doAttack(Character enemy)
	{
		setDirToCell(enemy.pos);

		return !world.Visible(pos);
	}

	/// <summary>
	/// Returns whether the attack hit, not whether the target died. The damage is scaled by bonus,
	/// for example 12 points at 1.5 gives 18. Against a Character, the weapon's debuff runs before
	/// damage, and this character's own applyAttackDebuff runs only if the target survived. Other
	/// objects take damage only through a Damageable component. A melee weapon loses durability
	/// only on a hit, while a ranged weapon loses it on every call. A surviving Mob is alerted and
	/// a surviving Hero is interrupted.
	/// </summary>
	public virtual bool attack(Weapon weapon, BaseObject enemy, float bonus = 1.0f)
	{
		bool attacked = false;
		bool died = false;

		if (hit(this, enemy))
		{
			// Damage
			Damage dmg = new Damage();
			calcDamage(dmg);
			dmg.points = Mathf.RoundToInt(dmg.points * bonus);
			attackMsg = attackMsg.Replace("POINTS", GLog.format(dmg.points + "", GLog.TextStyle.Important));
			GLog.i(attackMsg);


			// notice:
			// usally only Character has Active Skills, so use specifically Character class type is recommended
			// because diferent enemy type may has diffrent call processing, for example a switch now been return diretly
			// usally skill is effective when normal attack hit, execpt some statement show below
			if (enemy is Character)
			{
				Character enemyChar = enemy as Character;

				// buff
				if (weapon != null)
					weapon.applyAttackDebuff(this, enemyChar, dmg);
				died = enemyChar.damage(dmg, this);
				if (!died)
					applyAttackDebuff(enemyChar, dmg);

			}
			else
			{
				// BaseObject other, attack surging wall, fence, destructible switch(T.B.D), vault or other type like partner faction member or container
				// use common processing: Damageable
				Damageable de = enemy.GetComponent<Damageable>();
				if (de != null)
				{
					died = de.Damage(dmg);
				}
			}

			attacked = true;
		}
		else
		{
			world.effects.popEffectText(new Vector2(transform.position.x, transform.position.y + 0.16f), "miss", GameColors.uiOrange);

            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("attack_miss");
		}

		// durability change
		if (weapon != null)
		{
			if ((weapon is MeleeWeapon && attacked) || weapon is RangedWeapon)
				weapon.decreaseDurability(Design.DURABILITY_LOSS_ATTACK);
		}

		// fight back for esily been killed object
		if (!died)
		{
			if (enemy is Mob)
			{
				(enemy as Mob).alertByAttack();
			}
			else if (enemy is Hero)
			{
				(enemy as Hero).interrupt();
			}


			Debug.Log(displayName + " attack " + enemy.displayName + " ->[src" + myTime + ", dest" + world.getHero ().getMyTime ()
				+", w" + world.turnManager.getWorldTime()
				+ "]");
		}

		return attacked;
	}

	// Accuracy
	// fixed accurracy currentlly
	public bool hit(Character attacker, BaseObject defender)
	{
		float hitChance = 0;
		int defenderAC = (defender is Character) ? (defender as Character).getArmorClass() : 0;

		if (attacker is Hero)
		{
			hitChance = (15 + attacker.getAttackBonus() * 2) * 1.0f / (20 + attacker.getAttackBonus() * 2 + defenderAC);
		} else
		{
			hitChance =  (5 + LVL*2) * 1.0f / (7 + LVL*2 + defenderAC);
		}

		return Random.Range(0f, 1.0f) < hitChance;
	}

	// child class over ride
	protected virtual void applyAttackDebuff(Character enemy, Damage damage)
	{
	}

	public CharHUD getHUD()
	{
		return charHUD;
	}

	/// <summary>
	/// Only human-camp characters that are not robots can be infected. addBuff reuses an existing
	/// Infect buff, so repeated infection resets its source and applies it again.
	/// </summary>
	protected void infect(Character srcChar)
	{
		if (Camp == global::Camp.Human && bioType != BioType.Robot)
		{
			BuffInfected bi = addBuff(Buff.BuffType.Infect) as BuffInfected;
			if (bi != null)
			{
				bi.srcCharRef.Set(srcChar);
				bi.apply();
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("infect");
			}
		}
	}

	public virtual void calcDamage(Damage d)
	{

	}

	public float getDebuffResistance()
	{
		return debuffResistance;
	}

	// get effects in all equipments
	protected List<Component> getEffectsInEquipments<T>()
	{
		List<Component> retList = new List<Component>();
		foreach (BodyPart bodyPart in wearingSlots.Keys)
		{
			if (wearingSlots[bodyPart] != null)
			{
				Component[] comps = wearingSlots[bodyPart].GetComponentsInChildren(typeof(T));
				if (comps.Length > 0)
				{
					retList.AddRange(comps);
				}
			}
		}

		return retList;
	}

	/// <summary>
	/// Base view distance plus DeltaDistance from every view-distance armor effect.
	/// </summary>
	public virtual int getViewDistance()
	{
		int deltaDistance = 0;
		List<Component> viewDistanceArmorEffects = getEffectsInEquipments<ArmorEffectCharViewDistance>();
		foreach (Component comp in viewDistanceArmorEffects)
		{
			deltaDistance += (comp as ArmorEffectCharViewDistance).DeltaDistance;
		}
		return viewDistance + deltaDistance;
	}

	/// <summary>
	/// Base drop rate plus the summed DeltaRate of the durability effects on worn equipment.
	/// </summary>
	public virtual float getDurabilityDropRate()
	{
		float deltaRate = 0;
		List<Component> armorEffects = getEffectsInEquipments<ArmorEffectDurabilityDropRate>();
		foreach (Component comp in armorEffects)
		{
			deltaRate += (comp as ArmorEffectDurabilityDropRate).DeltaRate;
		}
		return durabilityDropRate + deltaRate;
	}

	/// <summary>
	/// Example: base AC 10, effects +0.2 and +3, and an AC buff of -4 with resistance 0.5 gives
	/// round(-2) = -2, so the result is round(10*1.2 + 3 - 2) = 13.
	/// </summary>
	public virtual int getArmorClass()
	{
		float AC_percentage = 1f;
		int AC_flat = 0;
		List<Component> armorEffects = getEffectsInEquipments<ArmorEffectAC>();
		foreach (Component comp in armorEffects)
		{
			AC_percentage += (comp as ArmorEffectAC).DeltaACPercentage;
			AC_flat += (comp as ArmorEffectAC).DeltaAC;
		}

		// buff
		Buff bac = findBuff(Buff.BuffType.AC);
		if (bac != null)
		{
			int acDelta = (bac as BuffAC).deltaAC;
			if (acDelta < 0)
				acDelta = Mathf.RoundToInt(acDelta * (1 - debuffResistance));
			AC_flat += acDelta;
		}

		return Mathf.RoundToInt(AC * AC_percentage + AC_flat);
	}

	// dmageValue could be negative
	public virtual bool damage(Damage dmg, BaseObject src)
	{
		if (hp <= 0)
			return true;

		// infect
		Character srcChar = src as Character;
		if (srcChar != null)
		{
			Buff b = srcChar.findBuff(Buff.BuffType.CanInfect);
			if (b != null)
			{
				infect(srcChar);
			}
		}

		// decrease
		hpIncreament -= dmg.points;

		// damage invoke
		if (null != OnDamage)
			OnDamage(src, dmg);

		if (hpIncreament <= -1)
		{
			int hpCut = Mathf.FloorToInt(hpIncreament / -1);
			hp -= hpCut;
			hpIncreament = hpIncreament % -1;
			if (hp < 0)
				hp = 0;

			// blood effect
			world.createBloodAnim(this);
			charHUD.showHPBar();
			updateHPBar();

			Color color = dmg.critical ? new Color(1, 0.2f, 0f, 1) : new Color(1, 0.5f, 0f, 1);
			world.effects.popEffectText(new Vector2(transform.position.x, transform.position.y + 0.16f), "-" + hpCut, color, dmg.critical);

			if (hp <= 0)
			{
				die(src);
				return true;
			}
		}
		return false;
	}

	public bool isDead()
	{
		return hp <= 0;
	}

	/// <summary>
	/// Holograms skip the blood, the quest kill count and the death sound. Every buff's onDestroy
	/// runs, in reverse order, before the base death handling.
	/// </summary>
	public override void die(BaseObject killer)
	{
		// death process
		if (!isHologram)
		{
			// blood
			world.createBlood(transform, bioType);

			// Kill count
			world.QuestMgr.onEnemyKill(name, ECSID, 1);

			// sound
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("mob_die1");
		}

		for (int i = buffs.Count - 1; i >= 0; i--)
		{
			buffs[i].onDestroy();
		}

		base.die(killer);
	}

	/// <summary>
	/// Reports the collected amount to quests first, then lets the world apply the powerup.
	/// </summary>
	public void pickUpPowerup(Item item)
	{
		PowerupItem powerup = item as PowerupItem;
		world.QuestMgr.onCollectItem(powerup.name, powerup.Amount);
		world.onPowerupPickUp(this, powerup);
	}

	// interface for char move to a pos, it will pick up items there and auto equip it
	public virtual int pickUpItems(int cell)
	{
		int itemCnt = 0;
		List<Item> items = world.getItemsAtPos(cell);
		if (items is List<Item>)
		{
			foreach (Item item in items)
			{
				if (item is PowerupItem)
				{
					pickUpPowerup(item);
				}
				else if (addItemToBag(item, true))
				{
					++itemCnt;
					// sound
					if (item.name == "Key" || item.name == "Zombie Key")
					{
						SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("pickup_key");
					}
					else
					{
						SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("pickup_item");
					}
				}
				else
				{
					Debug.Log("Can't pickup item, failed to add it into bag");
				}
			}
		}

		return itemCnt;
	}

	public virtual bool removeItemFromBag(Item item)
	{
		return bagItems.Remove(item);
	}

	/// <summary>
	/// Name and amount are saved first because a stackable item that joins an existing stack is
	/// destroyed. Stacking happens even when the bag is full, because the capacity check is only on
	/// the new-slot path. A full bag shows the item again, throws it onto this character's cell and
	/// returns false. "s" is appended when more than one item was picked up.
	/// </summary>
	public virtual bool addItemToBag(Item item, bool showPickupLog)
	{
		Item itemExist = findItemInBag(item.name);

		string itemName = item.name;
		int amount = item.Amount; // save the amount before destroy this item

		item.setAndMoveToPos(getPos());

		if ((item is IStackable) && itemExist != null)
		{
			item.onPickup(this);

			itemExist.addAmount(item.Amount);

			world.removeItem(item);
			Destroy(item.gameObject);
			item = null;

			if (showPickupLog)
				GLog.i(displayName + " picked up " + amount + " " + itemName + (amount > 1 ? "s" : string.Empty));
		}
		else
		{
			// put into bag, till has space...
			if (bagItems.Count >= Design.BagCapacity)
			{
				item.showHideSelf(true);
				// drop it for npc
				world.onItemThrowToCell(item, this, false);

				item.bounceOnGround();
				Debug.LogWarning("Charactor bag is full, can't put equipment into bag");
				return false;
			}

			item.onPickup(this);
			bagItems.Add(item);

			world.removeItem(item);

			if (showPickupLog)
				GLog.i(displayName + " picked up " + amount + " " + itemName + (amount > 1 ? "s" : string.Empty));
		}

		return true;
	}

	public bool isItemInBag(Item item)
	{
		foreach (Item i in bagItems)
		{
			if (item == i)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the first bag item with this name, or null.
	/// </summary>
	public Item findItemInBag(string itemName)
	{
		foreach (Item i in bagItems)
		{
			if (i.name == itemName)
				return i;
		}
		return null;
	}

	public virtual List<Item> getBagItems()
	{
		return bagItems;
	}

	/// <summary>
	/// Each of the seven slots returns its item or null; None is not a key.
	/// </summary>
	public Equipment GetEquipment(BodyPart bodyPart)
	{
		return wearingSlots[bodyPart];
	}

	/// <summary>
	/// The slot comes from findBodyPartEquipment, but the sprite lookup uses
	/// equipment.getBodyPart(). Only equipping from the bag spends time, ends the turn and removes
	/// the item from the bag. A replaced item goes back to the bag without a log, and if the bag is
	/// full addItemToBag drops it on the cell.
	/// </summary>
	public virtual bool changeEquipment(Equipment equipment, bool isFromBag)
	{
		string fileName = equipment.getEquippedSpriteName();

		BodyPart bodyPart = findBodyPartEquipment(equipment);
		if (bodyPart == BodyPart.None)
		{
			GLog.w(displayName + " don't have ablility to put on equipment: " + equipment.name);
			return false;
		}

		Equipment old = wearingSlots[bodyPart];
		wearingSlots[bodyPart]= equipment;

		if (bodyPartSprites.ContainsKey(equipment.getBodyPart()))
		{
			SpriteRenderer sr = bodyPartSprites[equipment.getBodyPart()];
			if (sr)
				sr.sprite = Resources.Load<Sprite>(fileName);
		}

		world.onPutOnEquipment(equipment, bodyPart);

		if (isFromBag)
		{
			spendTime(Design.TIME_TO_EQUIPMENT);
			endMyTurn();
			removeItemFromBag(equipment);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("equip_on");
			GLog.i(displayName + " put on " + equipment.name);
		}

		// if we change a equipment, put the old one into bag
		if (old)
		{
			old.unregisterEvent();
			addItemToBag(old, false);
		}

		return true;
	}

	/// <summary>
	/// When the equipment is not worn, bodyPart stays None, no sprite changes, and the world is
	/// still notified with None.
	/// </summary>
	public void removeEquipmentFromBody(Equipment equipment)
	{
		BodyPart bodyPart = BodyPart.None;
		foreach (BodyPart b in wearingSlots.Keys)
		{
			if (wearingSlots[b] == equipment)
			{
				bodyPart = b;
				wearingSlots[b] = null;
				break;
			}
		}

		if (bodyPartSprites.ContainsKey(bodyPart))
		{
			SpriteRenderer sr = bodyPartSprites[bodyPart];
			if (sr)
			{
				sr.sprite = null;
			}
		}

		world.onTakeOffEquipment(bodyPart);
	}

	/// <summary>
	/// The item leaves the body before the bag is tried. If the bag is full, addItemToBag has
	/// already dropped it on the cell, and this returns false without spending time.
	/// </summary>
	public virtual bool takeOffEquipment(Equipment equipment)
	{
		removeEquipmentFromBody(equipment);

		if (addItemToBag(equipment, false) == false)
		{
			GLog.w("Your backpack is full.");
			return false;
		}

		spendTime(Design.TIME_TO_EQUIPMENT);
		endMyTurn();
        GLog.i(displayName + " took off " + equipment.displayName);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("equip_off");

		return true;
	}

	/// <summary>
	/// Drops the item at the current cell only if it was actually in the bag.
	/// </summary>
	public virtual void dropItemFromBag(Item item)
	{
		if (removeItemFromBag(item))
		{
			item.drop(pos, false);
		}
	}

	/// <summary>
	/// TurnForm reads its speech from the design as a MobDesign.
	/// </summary>
	public virtual void speakBubble(SpeakContent content)
	{
		switch (content)
		{
		case SpeakContent.TurnFormAndHasQuest:
			world.effects.speak(transform, "Thank you!");
			break;

		case SpeakContent.TurnForm:
			world.effects.speak(transform, (design as MobDesign).turnSpeech);
			break;
		}
	}

	/// <summary>
	/// Weapons always go to Hand1. Finger1 rings fill Finger1 first and otherwise go to Finger2,
	/// replacing whatever is worn there. Anything else uses the equipment's own body part.
	/// </summary>
	protected BodyPart findBodyPartEquipment(Equipment newEquipment)
	{
		BodyPart bodyPart = BodyPart.None;

		if (newEquipment is Weapon)
			return BodyPart.Hand1;

		if (newEquipment.getBodyPart() == BodyPart.Finger1)
		{
			if (!wearingSlots[BodyPart.Finger1])
				return BodyPart.Finger1;
			return BodyPart.Finger2;
		}

		bool ableToWear = true/*player or char has enough skill for this equipment*/;
		if (ableToWear)
			return newEquipment.getBodyPart();

		return bodyPart;
	}

	/// <summary>
	/// Keeps at most one buff per type and returns an existing one unchanged, so callers decide
	/// whether to apply it again.
	/// </summary>
	public virtual Buff addBuff(Buff.BuffType buffType)
	{
		Buff b = findBuff(buffType);
		if (b == null)
		{
			b = Buff.createBuff(this, buffType);
			buffs.Add(b);
		}
		return b;
	}

	public Buff findBuff(Buff.BuffType t)
	{
		foreach (Buff b in buffs)
		{
			if (b.getBuffType() == t)
			{
				return b;
			}
		}
		return null;
	}

	//
	// remove expired buffs
	private void checkBuffs()
	{
		for (int i = buffs.Count - 1; i >= 0; i--)
		{
			if (buffs[i].check())
			{
				buffs.RemoveAt(i);
			}
		}
	}

	//
	// buffs effect	
	private void buffsEffect()
	{
		foreach (Buff b in buffs)
		{
			b.effect();
		}
	}

	public void addSkill(Skill skill)
	{
		skillList.Add(skill);
	}

	/// <summary>
	/// Example: a source with 25 hp and MaxHP 40 gives hp 8 and base max 12, each raised to at
	/// least 1. The hologram lasts 15 time units. It stays Human only if the source was Human;
	/// every other camp becomes Zombie.
	/// </summary>
	public virtual void makeHologramFrom(Character src)
	{
		isHologram = true;
		holoGramTicker = 15 * R.TIME_UNIT;

		hp = Mathf.RoundToInt(src.hp * 0.3f);
		setBaseMaxHP(Mathf.RoundToInt(src.MaxHP * 0.3f));

		if (hp < 1)
		{
			hp = 1;
		}
		if (MaxHP < 1)
		{
			setBaseMaxHP(1);
		}

		charSpriteRenderer.color = Color.yellow;
		setCamp(src.Camp == global::Camp.Human ? global::Camp.Human : global::Camp.Zombie);
	}

	/// <summary>
	/// Adds a child named "halo", which removeHalo finds by that name. It sits on the character's
	/// sorting layer at order -1, behind sprites at order 0 or above. Each call adds another halo.
	/// </summary>
	public void createHalo()
	{
		Transform t = new GameObject("halo").transform;
		t.transform.SetParent(transform);
		t.transform.localPosition = new Vector3();
		SpriteRenderer sr = t.gameObject.AddComponent<SpriteRenderer>();
		sr.sortingLayerID = charSpriteRenderer.sortingLayerID;
		sr.sortingOrder = -1;
		sr.sprite = Resources.Load<Sprite>("Zombie/cellHalo");
		sr.color = Color.green;
	}

	public void removeHalo()
	{
		Transform target = transform.Find("halo");
		if (target)
		{
			Destroy(target.gameObject);
		}

	}

	/// <summary>
	/// Writes the item name, used to recreate it on load, followed by its data, or the tag "null"
	/// for an empty slot.
	/// </summary>
	private void saveWearingEquipment(BodyPart bodyPart, ES2Writer writer)
	{
		if (wearingSlots[bodyPart])
		{
			writer.Write(wearingSlots[bodyPart].name); // use name to call "initItems" for loading
			wearingSlots[bodyPart].save(writer);
		}
		else
		{
			writer.Write("null");
		}

	}

	/// <summary>
	/// Skips null, empty and "null" tags. Equipping with isFromBag false costs no time. The item is
	/// also hooked to OnDamage.
	/// </summary>
	private void loadWearingEquipment(BodyPart bodyPart, ES2Reader reader)
	{
		string loadedTag = reader.Read<string>();
		if (loadedTag != null && loadedTag != string.Empty && loadedTag != "null")
		{
			Equipment equipment = world.initItem(loadedTag, 1) as Equipment;
			equipment.load(reader);
			equipment.onPickup(this);
			changeEquipment(equipment, false);
			OnDamage += equipment.OnOwnerDamage;
		}
	}

	/// <summary>
	/// Fields are written in sequence, and load reads them back in exactly the same order, so any
	/// addition must go into both at the same position.
	/// </summary>
	public override void save(ES2Writer writer)
	{
		base.save(writer);
		//	write lastPos,moveRate,attackRate,viewDistance,stealth,durabilityDropRate,dir,hpIncreament, hp,maxHP,EXP,LVL, AC;
		writer.Write(lastPos);
		writer.Write(baseMoveSpeedRate);
		writer.Write(baseAttackSpeedRate);
		writer.Write(viewDistance);
		writer.Write(stealth);
		writer.Write(durabilityDropRate);
		writer.Write(dir);

		writer.Write(hpIncreament);
		writer.Write(hp);
		writer.Write(maxHP);
		writer.Write(EXP);
		writer.Write(LVL);
		writer.Write(AC);

		// flags
		writer.Write(isInvisible);

		// hologram
		writer.Write(isHologram);
		writer.Write(holoGramTicker);

		// spriteColor
		writer.Write(charSpriteRenderer.color);

		// camp
		writer.Write(camp);

		// attractable
		writer.Write(attractableType);

		// bioType
		writer.Write(bioType);

		// Bag items
		writer.Write(bagItems.Count);
		for (int i = 0; i < bagItems.Count; i++)
		{
			writer.Write(bagItems[i].getItemDesign().name); // use name to call "initItems" for loading
			bagItems[i].save(writer);
		}

		// buffs
		writer.Write(buffs.Count);
		for (int i = 0; i < buffs.Count; i++)
		{
			writer.Write(buffs[i].getBuffType());
			buffs[i].save(writer);
		}

		writer.Write(debuffResistance);

		// equipments
		saveWearingEquipment(BodyPart.Hand1, writer);
		saveWearingEquipment(BodyPart.Hand2, writer);
		saveWearingEquipment(BodyPart.Head, writer);
		saveWearingEquipment(BodyPart.Body, writer);
		saveWearingEquipment(BodyPart.Feet, writer);
		saveWearingEquipment(BodyPart.Finger1, writer);
		saveWearingEquipment(BodyPart.Finger2, writer);

		// skills
		writer.Write(skillList.Count);
		for (int i = 0; i < skillList.Count; i++)
		{
			writer.Write(skillList[i].GetType().AssemblyQualifiedName);
			skillList[i].save(writer);
		}
	}

	// ABSOLUTE SEQUENCE with Save
	public override void load(ES2Reader reader)
	{
		base.load(reader);

		//	read lastPos,moveRate,attackRate,viewDistance,stealth,durabilityDropRate,dir,hpIncreament, hp,maxHP,EXP,LVL, AC;
		lastPos = reader.Read<int>();
		baseMoveSpeedRate = reader.Read<float>();
		baseAttackSpeedRate = reader.Read<float>();
		viewDistance = reader.Read<int>();
		stealth = reader.Read<int>();
		durabilityDropRate = reader.Read<float>();
		setDir(reader.Read<int>());

		hpIncreament = reader.Read<float>();
		hp = reader.Read<int>();
		maxHP = reader.Read<int>();
		EXP = reader.Read<int>();
		LVL = reader.Read<int>();
		AC = reader.Read<int>();

		// flags
		isInvisible = reader.Read<bool>();

		// hologram
		isHologram = reader.Read<bool>();
		holoGramTicker = reader.Read<int>();

		// spriteColor
		charSpriteRenderer.color = reader.Read<Color>();

		// camp
		camp = reader.Read<Camp>();

		// attractable
		attractableType = reader.Read<AttractType>();

		// bioType 
		bioType = reader.Read<BioType>();

		// bag equipments
		int ecnt = reader.Read<int>();
		for (int i = 0; i < ecnt; i++)
		{
			string loadedTag = reader.Read<string>();
			Item item = world.initItem(loadedTag, 1);
			addItemToBag(item, false);
			item.load(reader);
		}

		// buffs
		int bcnt = reader.Read<int>();
		for (int i = 0; i < bcnt; i++)
		{
			Buff.BuffType buffType = (Buff.BuffType)reader.Read<int>();
			Buff b = addBuff(buffType);
			b.apply(); // init color and s on.
			b.load(reader);
		}

		debuffResistance = reader.Read<float>();

		// equipments
		loadWearingEquipment(BodyPart.Hand1, reader);
		loadWearingEquipment(BodyPart.Hand2, reader);
		loadWearingEquipment(BodyPart.Head, reader);
		loadWearingEquipment(BodyPart.Body, reader);
		loadWearingEquipment(BodyPart.Feet, reader);
		loadWearingEquipment(BodyPart.Finger1, reader);
		loadWearingEquipment(BodyPart.Finger2, reader);

		updateHPBar();

		// skills
		int scnt = reader.Read<int>();
		skillList = new List<Skill>(scnt);
		for (int i = 0; i < scnt; i++)
		{
			System.Type type = System.Type.GetType(reader.Read<string>());
			Skill skill = System.Activator.CreateInstance(type) as Skill;
			skill.setup(this);
			skillList.Add(skill);
			skill.load(reader);
		}
	}

	/// <summary>
	/// Leaves EXP unchanged; in this class EXP is set only by load.
	/// </summary>
	public void rewardExperience(int exp) {
	}
}
