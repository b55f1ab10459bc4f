/*
 * Boss that turns invisible on Start and, while hunting, spawns weaker copies of itself next to it
 * at random intervals. At most three copies are counted alive. Copies are flagged as replicates:
 * they skip the first-sighting boss handling and music. Their death only fires ReplicateDie,
 * removes the actor and leaves blood. The original tracks its live copies through that event, and
 * on Start it subscribes to copies already in the scene.
 */
using UnityEngine;
using DG.Tweening;

public class MobNinja : MobBoss {
    bool isShowed = false;
    int myTurnsInHuntingState = 0;
    int nextTurnsToSpawn = 5;
    public bool isReplicate = false;
    /// <summary>
    /// Live copies: raised when one is spawned, lowered by the ReplicateDie handler, and saved.
    /// </summary>
    protected int myReplicateCount = 0;
    const int MaxReplicates = 3;
    public delegate void OnReplicateDieDelegate(BaseObject killer);
    /// <summary>
    /// Raised only by replicates as they die, before the actor is removed.
    /// </summary>
    public event OnReplicateDieDelegate ReplicateDie;
    // Use this for initialization
    protected override void Start() {
        base.Start();
        invisible();
        // replicates loaded with the floor: their deaths count again
        if (!isReplicate)
            foreach (MobNinja replicate in FindObjectsOfType(typeof(MobNinja)))
                if (replicate.isReplicate)
                    replicate.ReplicateDie += delegate(BaseObject killer) { myReplicateCount--; };
    }

    public override void die(BaseObject killer) {
        if (isReplicate) {
            if (ReplicateDie != null)
                ReplicateDie(killer);
            actorDie();
            world.createBlood(transform, bioType);
        }
        else {
            base.die(killer);
        }
    }

    // Update is called once per frame
    protected override void Update () {
        base.Update();
	}
    protected override void OnFirstTimeSeeHero() {
        if (isReplicate)
            return;
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss ninja", true);
    }
    protected override void applyAttackDebuff(Character enemy, Damage damage) {
        base.applyAttackDebuff(enemy, damage);
    }
    protected override void doAction() {
        base.doAction();
        // Only hunting turns below the cap count. With the first interval of 5, a copy is
        // attempted on the fifth such turn; later intervals are 7 plus RandomExt.IntRange(0, 4).
        if (!isReplicate && state == MobAiState.Hunting && myReplicateCount < MaxReplicates) {
            myTurnsInHuntingState++;
            if (myTurnsInHuntingState % nextTurnsToSpawn == 0) {
                myTurnsInHuntingState = 0;
                nextTurnsToSpawn = 7 + RandomExt.IntRange(0, 4);
                spawnReplicate ();
            }
        }
    }
    public void spawnReplicate () {
        // Tries the four neighbours in order and uses the first valid, passable, empty one. If
        // none qualifies, no copy appears, but the turn counter has already been reset.
        for (int i = 0; i < Level.NEIGHBOURS4.Length; i++) {
            int cell = pos + Level.NEIGHBOURS4 [i];
            if (world.getLevel ().isCellValid (cell) && world.getLevel ().map [cell].passable &&
                world.findInCell<BaseObject> (cell) == null) {
                Mob summoned = world.createMob ("Assassin", cell, true);
                world.effects.smoke (summoned.transform.position);
                (summoned as MobNinja).isReplicate = true;
                myReplicateCount++;
                (summoned as MobNinja).ReplicateDie += delegate(BaseObject killer) {
                    myReplicateCount--;
                };
                // A copy gets 20% of the original's max HP; for example 300 gives 60.
                summoned.setBaseMaxHP (Mathf.RoundToInt (MaxHP * 0.2f));
                summoned.state = MobAiState.Hunting;
                GLog.i (displayName + " summoned an avatar");
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("Squish_ZombieEmerge2");
                break;
            }
        }
    }
    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(isShowed);
        writer.Write(myTurnsInHuntingState);

        writer.Write(isReplicate);
        writer.Write(myReplicateCount);
        writer.Write(nextTurnsToSpawn);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        isShowed = reader.Read<bool>();
        myTurnsInHuntingState = reader.Read<int>();
        // Read order mirrors save: isShowed, turn count, replicate flag, copy count, interval.
        isReplicate = reader.Read<bool>();
        myReplicateCount = reader.Read<int>();
        nextTurnsToSpawn = reader.Read<int>();
        
    }
}
