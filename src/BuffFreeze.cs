/*
 * A timed freeze whose duration is cut by the owner's debuff resistance. It shows an icon, plays a
 * sound and spawns a freeze effect on the owner. The effect is trashed on expiry or when the buff
 * is destroyed.
 */
using UnityEngine;

public class BuffFreeze : Buff
{	
	/// <summary>
	/// Holds the spawned effect so that either check or onDestroy can remove it.
	/// </summary>
	private GameObject effectObj = null;

	public BuffFreeze(Character _owner):base(_owner)
	{
		this.duration = 8000;
		this.buffType = BuffType.Freeze;
	}

	public override void onDestroy()
	{
		destroyEffect();
	}

	public override void apply()
	{
		base.apply ();

		owner.getHUD().showBuffIcon(this.buffType, true);

		// Scales the duration after setup, so a resistance of 0.25 turns 8000 into 6000.
		this.duration = Mathf.RoundToInt((1- owner.getDebuffResistance()) * duration);

		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("icebolt", false);


		effectObj = World.instance.effects.freeze(owner.transform);
	}
	
	void destroyEffect()
	{
		// Skips the call when no effect was spawned.
		if(effectObj){
			effectObj.GetComponent<TrashSelf>().SelfTrash();
		}
	}

	public override bool check()
	{
		if(base.check())
		{
			owner.getHUD().hideBuffIcon(this.buffType);
			destroyEffect();
			return true;
		}
		
		return false;
	}
}
