/*
 * Wearable item that occupies a body part and wears out. initDesign checks the design and parses
 * the body part, and Create then rolls a starting durability from it. Equipping from the bag hooks
 * OnOwnerDamage onto the wearer's OnDamage, so attacked non-hand gear loses durability; taking it
 * off, or destroying it while owned, unhooks it. When durability reaches zero the item announces
 * the break and destroys itself. Durability is saved after the base item data.
 */
using UnityEngine;
using ES2Types;

public class Equipment : Item {
	public delegate void EquipmentEventHandler (Equipment e);
	public event EquipmentEventHandler OnDurabilityChanged;
	public delegate void OnEquipDelegate (Character src);
	public event OnEquipDelegate OnEquip;
	public delegate void OnTakeoffDelegate (Character src);
	public event OnTakeoffDelegate OnTakeoff;

	protected EquipmentDesign equipmentDesign;

	protected Character.BodyPart bodyPart;
	protected float durability = 100.0f;

	public float Durability {
		get { return durability; }
		set { durability = value; }
	}

	protected override void Start () {
		base.Start ();
	}
		
	protected override void Update () {
		base.Update ();
	}

	public override bool Create (GameObject prefab) {
		if (base.Create (prefab)) {
			generateRandomAttributes ();
			return true;
		}
		return false;
	}

	public override bool initDesign (ActorDesign design) {
		if (base.initDesign (design)) {
			if (!(design is EquipmentDesign))
				return false;
			equipmentDesign = design as EquipmentDesign;
			bodyPart = (Character.BodyPart)System.Enum.Parse (typeof(Character.BodyPart), equipmentDesign.bodyPart);
			return true;
		}
		return false;
	}


	/*
	 * 耐久25%-100%随机
	 */
	public virtual void generateRandomAttributes(){
		// The lower bound uses integer division, so a design durability of 10 gives a floor of 2,
		// not 2.5.
		durability = RandomExt.IntRange (equipmentDesign.durability / 4, equipmentDesign.durability);
	}

	public void repair(){
		durability = equipmentDesign.durability;
	}

	public string getEquippedSpriteName(){
		return equipmentDesign.equippedSprite;
	}

	public Character.BodyPart getBodyPart(){
		return bodyPart;
	}


	public void OnOwnerDamage(BaseObject attacker, Damage dmg){
		if (attacker != null) {
			// Only hits with a known attacker count, and gear on Hand1 is spared.
			if (this.bodyPart != Character.BodyPart.Hand1)
				this.decreaseDurability (Design.DURABILITY_LOSS_DEFEND);
		}
	}

	protected override void onThrowComplete(Actor who, bool interact){
		base.onThrowComplete (who, interact);
		decreaseDurability (Design.DURABILITY_LOSS_THROW_TO_GROUND);
	}

	public bool equipFromBag(){
		if (!owner || !owner.isAlive ()) {
			GLog.w ("You are dead.");
			Debug.Log ("equipByOwner failed. owner not exist");
			return false;
		}
		bool succ = owner.changeEquipment (this, true);
		// The damage hook is attached only on success, but OnEquip is raised either way.
		if (succ)
			owner.OnDamage += OnOwnerDamage;
		if (OnEquip != null)
			OnEquip (owner);
		return succ;
	}

	public bool takeoff(){
		if (!owner) {
			GLog.w ("You are dead.");
			Debug.Log ("takeoff failed, owner not exist");
			return false;
		}
		bool succ =  owner.takeOffEquipment (this);
		// Unhooks and raises OnTakeoff whether or not takeOffEquipment succeeded.
		unregisterEvent ();
		if (OnTakeoff != null)
			OnTakeoff (owner);
		return succ;
	}

	public override void DestroySelf ()	{
		if (owner) {
			owner.removeEquipmentFromBody (this);
			unregisterEvent ();
		}
		base.DestroySelf ();
	}

	public void unregisterEvent ()	{
		owner.OnDamage -= OnOwnerDamage;
	}


	//返回false，表示是否破损了
	public virtual bool decreaseDurability (float points = 1) {
		// Gear already at zero or below is destroyed without further loss.
		if (durability <= 0) {
			DestroySelf ();
			return false;
		}
		if (owner != null) {
			// The owner's drop rate scales the loss: 2 points at a rate of 1.5 removes 3.
			points *= owner.getDurabilityDropRate ();
		}
		durability -= points;
		if (OnDurabilityChanged != null)
			OnDurabilityChanged (this);
		if (durability <= 0) {
			string text = displayName + " was broken.";
			GLog.n (text);
			AudioManager.Instance.PlaySE ("item_break3", false);
			if (owner != null)
				world.effects.speak (owner.transform, text, true, 2);
			DestroySelf ();
			return false;
		}
		return true;
	}


	/*
	 * 返回耐久点剩余百分比
	 */
	public float getDurabilityPercentage (){
		// Float division since durability is a float: 30 of a design 120 gives 0.25.
		return durability / equipmentDesign.durability;
	}

	/*
	 * 返回修理需要付的金钱数
	 */
	public int getFixGold(){
		float percent = 1.0f - getDurabilityPercentage ();
		// Cost 200 at 25% durability gives 200 × 0.5 × 0.75 = 75 gold; full durability costs 0.
		int gold = Mathf.RoundToInt (equipmentDesign.cost * 0.5f * percent); // 满耐久最多用50%
		return gold;
	}


	/*
	 * 修理装备，将耐久度恢复到满
	 */
	public void fix(){
		// Unlike repair, this raises OnDurabilityChanged so listeners can refresh.
		durability = equipmentDesign.durability;
		if (OnDurabilityChanged != null)
			OnDurabilityChanged (this);
	}



	public override void save (ES2Writer writer) {
		base.save (writer);
		// Written after the base item data; load must read it at the same position.
		writer.Write (durability);
	}

	public override void load (ES2Reader reader){
		base.load (reader);
		durability = reader.Read<float> ();
	}
}
