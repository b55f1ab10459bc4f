/*
 * Mob whose hits on the hero drain the hero's infection at five points per damage point. It keeps
 * a running total of what was actually removed. When that total reaches 16, it turns into one of
 * the listed forms, picked at random, which then starts hunting.
 */
using UnityEngine;

public class MobImp : Mob {
    public const int pointsNeededToTransform = 16;
    public const float absorbRate = 5f;

    public int pointsAbsorbed;
    public bool hasTransformed;

    public string[] charNamesToTransform = new string[] { "MRα", "MRβ" };
	// Use this for initialization
	protected override void Start () {
        base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
	}
    protected override void applyAttackDebuff(Character enemy, Damage damage) {
        base.applyAttackDebuff(enemy, damage);
        if (!hasTransformed && enemy is Hero) {
            Hero hero = enemy as Hero;
            float infectionOld = hero.Infection();
            // Absorption is measured as infection before minus after, so if changeInfection
            // removes less than damage times 5, only the real change counts.
            hero.changeInfection(-damage.points * absorbRate);
            float infectionNew = hero.Infection();
            int absorbedInfection = Mathf.RoundToInt(infectionOld - infectionNew);
            pointsAbsorbed += absorbedInfection;
            GLog.i(displayName + " absorbed "+absorbedInfection+" points of infection.");

            if (pointsAbsorbed >= pointsNeededToTransform) {
                // The integer Random.Range excludes its upper bound, so either of the two names
                // can be picked.
                string charToTransform = charNamesToTransform[Random.Range(0, charNamesToTransform.Length)];
                Mob mob = turnToForm(charToTransform, false);
                mob.state = MobAiState.Hunting;
                // Stops any further absorption by this object.
                hasTransformed = true;
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth"+RandomExt.IntRange(1,2));
            }

        }

    }
}
