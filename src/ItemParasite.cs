using UnityEngine;

public class ItemParasite : MiscItem {
	protected override void onThrowComplete(Actor who, bool interact){
		base.onThrowComplete (who, interact);
		if (interact) {
			Actor ch = world.findActor (this.pos);
			if (ch != null && ch is Character && ch != who) {
				float damest = 0.5f;
				if (ch is MobBoss) {
					damest = 0.01f;
				}

				(ch as Character).damage (new Damage ((who as Character).MaxHP * damest, false, Damage.DamageType.Attack), who);
				world.removeItem (this);
				use (who, null);
				AudioManager.Instance.PlaySE ("hit_bullet");
			}
		}
	}
}
