/*
 * Wand whose single-target bolt applies one of six random effects to a character: burning, stun,
 * slowing, HP loss, HP gain or an attack boost.
 */
using UnityEngine;

public class MagicStick : Wand {
	protected override void Awake () {
		base.Awake ();
		bulletKeepFlying = false;
		bulletHitChar = true;
		bulletHitObjs = false;
	}

	protected override void bulletHit(int cell) {
		Actor ch = world.findActor (cell);
		if (ch != null && ch is Character) {
			Character chr = ch as Character;
			switch (RandomExt.IntRange (1, 6)) {
			case 1:
				{
					DebuffFire bff = chr.addBuff (Buff.BuffType.FireDebuff) as DebuffFire;
					bff.duration = 6000;
					// deltaHP is minus 2 to 4 percent of MaxHP, so −4 to −8 for a MaxHP of 200.
					bff.deltaHP = -Mathf.RoundToInt (chr.MaxHP * RandomExt.Float (0.02f, 0.04f));
					bff.apply ();
				}
				break;
			case 2:
				{
					Buff bf = chr.addBuff (Buff.BuffType.Stun);
					bf.duration = 5000;
					bf.apply ();
				}
				break;
			case 3:
				{
					BuffSpeed bs = chr.addBuff (Buff.BuffType.Speed) as BuffSpeed;
					bs.duration = 5000;
					// A negative rate halves speed.
					bs.deltaSpeedRate = -0.5f;
					bs.apply ();
				}
				break;
			case 4:
				{
					BuffHP buf = chr.addBuff (Buff.BuffType.HP) as BuffHP;
					if (buf != null) {
						buf.duration = 5000;
						buf.deltaHP = -Mathf.RoundToInt (chr.MaxHP * RandomExt.Float (0.03f, 0.06f));
						buf.apply ();
					}
				}
				break;
			case 5:
				{
					BuffHP buf = chr.addBuff (Buff.BuffType.HP) as BuffHP;
					buf.duration = 6000;
					// A positive deltaHP here gives back 3 to 5 percent of MaxHP.
					buf.deltaHP = Mathf.RoundToInt (chr.MaxHP * RandomExt.Float (0.03f, 0.05f));
					buf.apply ();
				}
				break;
			case 6:
				{
					BuffAttack buf = chr.addBuff (Buff.BuffType.Attack) as BuffAttack;
					buf.deltaAttackRate = 0.2f;
					buf.apply ();
				}
				break;
			}
		}
	}
		

}
