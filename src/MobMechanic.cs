/*
 * Mob that, after first seeing the hero, counts down a random number of its turns. It then spawns
 * a turret in an empty cell near it, making the turret its pet, shakes its sprite and plays a
 * sound. The sighting flag and the countdown are saved.
 */
using UnityEngine;
using DG.Tweening;

public class MobMechanic : Mob {
    bool sawHero = false;
    int roundToSpawnTurret = 1;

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
        // Countdown drawn from RandomExt.IntRange(1, 3), replacing the default of 1.
        roundToSpawnTurret = RandomExt.IntRange(1, 3);
    }

    public override bool doTurn() {
        if (sawHero && roundToSpawnTurret > 0) {
            roundToSpawnTurret--;
            // This happens once; the counter then stays at 0.
            if (roundToSpawnTurret <= 0) { // spawn a turret
                Mob mob = world.createMob("Turret δ", world.getLevel().findEmptyCellAround(pos), true);
                // The turret becomes this mechanic's pet.
                mob.pet(this);
                spriteTransform.DOShakeScale(0.1f, 0.5f, 2, 30f);
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
            }
        }

        return base.doTurn();
    }
    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(sawHero);
        writer.Write(roundToSpawnTurret);
    }
    public override void load(ES2Reader reader) {
        base.load(reader);
        sawHero = reader.Read<bool>();
        roundToSpawnTurret = reader.Read<int>();
        
    }
}
