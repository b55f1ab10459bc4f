/*
 * Base behavior for anything lying on the map or carried in a bag. Each item tracks an owner and a
 * stack amount. drop moves an item to a cell and plays a flight tween, and onThrowComplete then
 * releases the owner and reports the landing to the world; subclasses extend that step to react.
 * throwMe splits one unit off a stack before dropping it. Pickup hides the item, while DestroySelf
 * and use remove it from its owner.
 */
using UnityEngine;
using ES2Types;
using DG.Tweening;

public class Item : BaseObject {
  protected ItemDesign itemDesign;
	protected Character owner;
	protected SpriteRenderer spriteRenderer;
	protected SpriteRenderer shadowSpriteRenderer;
	protected int amount = 1;


	public Character Owner { get { return owner; } }
	public int Amount { get { return amount; } }

	protected override void Awake () {
		base.Awake ();
		name = "noname item";
		// Awake expects a scene object named World and children named sprite and shadow.
		world = GameObject.Find ("World").GetComponent<World>();
		spriteRenderer = transform.Find ("sprite").gameObject.GetComponent<SpriteRenderer> ();
		shadowSpriteRenderer = transform.Find ("shadow").gameObject.GetComponent<SpriteRenderer> ();

	}

	protected override void Start () {
		base.Start ();
	}

	protected override void Update () {
		base.Update ();
	}

	public override bool initDesign (ActorDesign c) {
		if (!base.initDesign(c))
			return false;

		// If c is not an ItemDesign, the as cast leaves itemDesign null.
		itemDesign = c as ItemDesign;

		if (spriteRenderer) {
			spriteRenderer.sprite = Resources.Load<Sprite> (c.sprite);
		}
		return true;
	}


	/*
	 * 丢弃自己，比如在战斗中被打毁
	 */
	public virtual void DestroySelf(){
		if (owner) {
			owner.removeItemFromBag (this);
		}
		world.removeItem (this);

		// Flickers the sprite for about 1.2 seconds in total before the final callback destroys
		// the GameObject.
		Sequence sequence = DOTween.Sequence();
		sequence.Append (spriteRenderer.DOFade(0.5F,0.1F));
		sequence.Append (spriteRenderer.DOFade(1F,0.1F));
		sequence.Append (spriteRenderer.DOFade(0.5F,0.3F));
		sequence.Append (spriteRenderer.DOFade(0.8F,0.2F));
		sequence.Append (spriteRenderer.DOFade(0.3F,0.2F));
		sequence.Append (spriteRenderer.DOFade(0.6F,0.2F));
		sequence.Append (spriteRenderer.DOFade(0F,0.1F));
		sequence.AppendCallback (DestroyGO);
	}

	public void DestroyGO(){
		Destroy (gameObject);
	}

	public SpriteRenderer getSpriteRenderer() {
		return spriteRenderer;
	}

  protected virtual void setOwner (Character a) {
    owner = a;
  }

  public void playShakeAnim () {
   var c = transform.Find ("sprite").transform;
   c.DOShakeRotation(0.2F, 90, 10, 90);
  }

	public virtual void throwMe (int from, int to) {
		int cell = Ballistica.cast (from, to, -1, false, true);
		Item thrown = this;
		// A stack is split: a new single item is created at the owner's cell and thrown, and the
		// original keeps the rest.
		if (amount > 1) {
			thrown = world.createItemInCell (name, owner.getPos (), amount: 1);
			thrown.setOwner (owner);
			amount--;
			if (owner == world.getHero ())
				world.bagUI.updateSlots (world.getHero ().getBagItems ());
		}
		thrown.drop (cell, true);
		AudioManager.Instance.PlaySE ("throw_short");
	}

	public void dropFromOwner(){
		if (owner) {
			drop (owner.getPos ());
		}
	}

	// 掉在周围随机位置
	public void dropAround(int cell, bool interact = false, bool playAnim = true, BaseObject centerObjToBeDestroy = null){
		int aroundPos = world.getLevel ().findEmptyCellAroundMyself (this, cell, centerObjToBeDestroy);
		drop (aroundPos, interact, playAnim);
	}

	public void drop (int cell, bool interact = false, bool playAnim = true) {
		// Captured before the tween so the completion callback can tell whether ownership changed
		// mid-flight.
		Character thrower = owner;
		setPos (cell);
		if (owner) {
			owner.removeItemFromBag (this);
			// Flight starts from the carrier's position rather than from the item's hidden one.
			this.transform.position = owner.transform.position;
		}
		Vector3 targetWorldPos = World.TileToWorldPos (this.pos);
    showHideSelf (true);
		if (playAnim) {
			var child = this.transform.Find ("sprite").transform;
			var parent = this.transform;
			var dist = Vector3.Distance (targetWorldPos, parent.position);
			// Constant speed of 2.5 world units per second; a distance of 0.96 takes 0.384 seconds
			// and gives 3 full spins (0.96 / 0.32).
			var duration = dist / 2.5f;
			Sequence sequence = DOTween.Sequence ();
			sequence.Append (parent.DOMove (targetWorldPos, duration).SetEase (Ease.Linear));
			child.DORotate (new Vector3 (0, 0, 360 * Mathf.RoundToInt (dist / 0.32f)), duration, RotateMode.FastBeyond360);
			sequence.AppendCallback (() => {
				if (this && owner == thrower) // not picked up, nor left on a floor left behind
					onThrowComplete (Owner, interact);
			});
		} else {
			// Without animation the item snaps to the tile and completes at once.
			this.transform.position = targetWorldPos;
			onThrowComplete (Owner, interact);
		}
	}

	public void showHideSelf(bool show){
		gameObject.SetActive (show);
		spriteRenderer.enabled = show;
		if (shadowSpriteRenderer)
			shadowSpriteRenderer.enabled = show;
	}

	protected virtual void onThrowComplete(Actor who, bool interact){
		// Releases the owner before the world is told of the landing.
		if (owner) {
			owner.onThrowComplete (this);
			setOwner (null);
		}
    toggleVisibility ();
		world.onItemThrowToCell (this, who, interact);
	}

  public virtual void onThrowTo(Actor who, Actor target){
  }

	/*
	 * 当角色踩到道具时回调
	 */
	public virtual void stepOnByChar(Character ch){
	}

  /*
   * 当直接使用时回调
   */
	public virtual bool use(Actor src, Actor target){
		// Consumes one unit. At zero the object is destroyed at once, without the DestroySelf
		// fade. Returns false when nothing is left.
		if (amount > 0) {
			amount--;
			if (amount <= 0) {
				if (owner)
					owner.removeItemFromBag (this);
				DestroyGO ();
			}
			return true;
		}
		return false;
	}

  /*
   * 失去数量为number个的道具，如果数量不够则失败
   */
  public virtual bool lose (int number) {
    // Fails and changes nothing when fewer than number remain; taking exactly the rest destroys
    // the item, which needs an owner here.
    if (amount >= number) {
      amount -= number;
      if (amount == 0) {
        Debug.Log ("destroy item: " + name);
        owner.removeItemFromBag (this);
        Destroy (gameObject);
      }
      return true;
    }

    return false;
  }

  public virtual void onPickup (Character owner) {
    setOwner (owner);
    // Position -1 is used while the item is carried.
    setPos (-1);
    showHideSelf (false);
  }
  
  public void onIntoChest(int chestPos){
		setAndMoveToPos (chestPos);
		showHideSelf (false);
  }

	public ItemDesign getItemDesign(){
		return itemDesign;
	}


	public virtual string getFullDesc(){
		string desc = string.Empty;

		if (design.desc != null && design.desc != string.Empty) {
			desc += design.desc;
		}
		return desc;
	}

	public void bounceOnGround(){
		// Finishes any running tween first, so the jump starts from its final position.
		transform.DOComplete();
		transform.DOLocalJump (transform.localPosition, 0.2f, 1, 0.8f).SetEase (Ease.OutBounce);
		AudioManager.Instance.PlaySE ("itemDrop" + RandomExt.IntRange (1, 2));
	}

	public void addAmount(int num){
		amount += num;
	}

	public override void save (ES2Writer writer) {
		base.save (writer);
		writer.Write (amount);
	}

	public override void load (ES2Reader reader) {
		base.load (reader);

		// Uses pos after base.load, so the base data must be read first; amount follows, matching
		// save.
		transform.position = World.TileToWorldPos (pos);
		amount = reader.Read<int> ();
	}

}
