/*
 * Mob that, a set number of its turns after first seeing the hero, rescales itself to half the
 * hero's base max HP, armor class and current average damage, and refills its HP. Both the
 * sighting flag and the countdown are saved, so a reload neither repeats nor skips the change.
 */
using UnityEngine;

public class MobClone : Mob {
    bool sawHero = false;
    /// <summary>
    /// Turns left after the sighting. With 1, the change happens on the very next doTurn; the
    /// counter then stays at 0, so it never repeats.
    /// </summary>
    int roundToTurn = 1;

	// Use this for initialization
	protected override void Start () {
        base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
	}
    protected override void OnFirstTimeSeeHero() {
        base.OnFirstTimeSeeHero();
        sawHero = true;
    }

    public override bool doTurn() {
        if (sawHero && roundToTurn > 0) {
            roundToTurn--;
            if (roundToTurn <= 0) { // turn into copy
                Hero hero = World.instance.getHero();
                // Example: hero base max HP 41 gives Mathf.RoundToInt(20.5) = 20, because halves
                // round to even.
                setBaseMaxHP(Mathf.RoundToInt(0.5f * hero.getBaseMaxHP()));
                hp = MaxHP;
                // The HUD must be refreshed because both HP and max HP just changed.
                charHUD.updateHPBar(hp, MaxHP, hero.Camp, this.Camp, isAllyOfHero());
                AC = Mathf.RoundToInt(0.5f * hero.getArmorClass());

                int bestAvgDamage = Mathf.RoundToInt(0.5f * hero.getCurrentAvarageDamageForClone());
                // Half of the hero's average damage becomes this clone's attack bonus.
                attackBonus = bestAvgDamage;

                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
            }
        }

        return base.doTurn();
    }
    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(sawHero);
        // Write order sawHero then roundToTurn must match load.
        writer.Write(roundToTurn);
    }
    public override void load(ES2Reader reader) {
        base.load(reader);
        sawHero = reader.Read<bool>();
        roundToTurn = reader.Read<int>();        
    }
}
