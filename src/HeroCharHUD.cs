/*
 * Hero HUD: the energy bar starts visible, and each HP update also refreshes the portrait HP.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroCharHUD : CharHUD
{
    protected override void Awake() {
		base.Awake();
		this.showEnergyBar();
    }

    public override void updateHPBar(int hp, int maxHP, Camp heroCamp, Camp myCamp, bool isAllyOfHero) {
        base.updateHPBar(hp, maxHP, heroCamp, myCamp, isAllyOfHero);
        World.instance.ui.updateHeroPortraitHP(hp, maxHP);
    }

    public override void showHPBar() {
        base.showHPBar();
    }
}
