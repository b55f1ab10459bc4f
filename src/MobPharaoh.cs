/*
 * Boss that survives its first two deaths. Each such death leaves blood, frees its cell and enters
 * a reborn state that delays its next action by six time units. That action brings it back hunting
 * with its HP topped up, and the third death is final. While hunting, it summons hybrid-camp
 * mummies into a free neighbouring cell every few turns. It keeps at most three counted alive
 * through their WillDie events. Start subscribes to hybrid mummies already in the scene, so loaded
 * ones still lower the count.
 */
using UnityEngine;

public class MobPharaoh : MobBoss {
    public const int maxDieTimes = 2;
    public const int timeToReborn = 6 * R.TIME_UNIT;
    /// <summary>
    /// Deaths so far: the first and second trigger rebirth, and the third goes to base.die.
    /// </summary>
    int dieTimes = 0;
    bool isInRebornState = false;
    int myTurnsInHuntingState = 0;
    int nextTurnsToSpawn = 7;
    /// <summary>
    /// Live summoned mummies, saved and lowered by each subscribed WillDie handler.
    /// </summary>
    int mummyNumber = 0;
    const int MaxMummy = 3;
    protected override void Start() {
        base.Start();
        // mummies loaded with the floor: their deaths count again
        foreach (Mob mummy in FindObjectsOfType(typeof(Mob)))
            if (mummy.name == "Mummy" && mummy.Camp == Camp.Hybrid)
                mummy.WillDie += delegate (BaseObject killer) { mummyNumber--; };
    }
    protected override void OnFirstTimeSeeHero() {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss pharaoh", true);
    }
    protected override void doAction() {
        // While in the reborn state the normal AI is skipped entirely.
        if (!isInRebornState) {
            base.doAction();
            if (state == MobAiState.Hunting) {
                myTurnsInHuntingState++;
                // First summon after 7 hunting turns, later ones after 6 plus
                // RandomExt.IntRange(0, 4).
                if (myTurnsInHuntingState % nextTurnsToSpawn == 0) {
                    myTurnsInHuntingState = 0;
                    nextTurnsToSpawn = 6 + RandomExt.IntRange(0, 4);                    
                    // find valid place around
                    for (int i = 0; i < Level.NEIGHBOURS4.Length; i++) {
                        int cell = pos + Level.NEIGHBOURS4[i];
                        if (world.getLevel().isCellValid(cell) && world.getLevel().map[cell].passable
                            && world.findInCell<BaseObject>(cell) == null) {
                            // The cap is checked only once a free cell is found. The turn counter
                            // was already reset, so at the cap the wait simply starts over.
                            if (mummyNumber >= MaxMummy)
                                break;
                            // summoned
                            Mob summoned = world.createMob("Mummy", cell, true);
                            summoned.setCamp(Camp.Hybrid);
                            mummyNumber++;
                            summoned.WillDie += delegate (BaseObject killer)
                            {
                                mummyNumber--;
                            };
                            GLog.i(displayName + " summoned a " + summoned.displayName);
                            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth2");
                            break;
                        }
                    }
                }
            }
        }
        else {
            reborn();
            endMyTurn();
            GLog.i(displayName + " has reborned!");
        }
    }

    public override void die(BaseObject killer) {
        dieTimes++;
        if (dieTimes <= maxDieTimes) {
            isInRebornState = true;
            world.createBlood(transform, bioType);
            // Spending the reborn time pushes its next action six time units ahead; that action
            // takes the reborn branch.
            spendTime(timeToReborn);
            endMyTurn();
            // Frees its cell while it lies dead; reborn occupies it again.
            world.objectReleaseCell(this);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("mob_die2", false);
        }
        else {
            base.die(killer);
        }
    }
    void reborn() {
        isInRebornState = false;
        state = MobAiState.Hunting;
        // Requests a heal many times larger than MaxHP.
        addHP(MaxHP * 99999);
        world.objectOccupyCell(this);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth1", false);
    }
    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(dieTimes);
        writer.Write(isInRebornState);
        writer.Write(myTurnsInHuntingState);
        writer.Write(mummyNumber);
        writer.Write(nextTurnsToSpawn);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        // Read order mirrors save.
        dieTimes = reader.Read<int>();
        isInRebornState = reader.Read<bool>();
        myTurnsInHuntingState = reader.Read<int>();
        mummyNumber = reader.Read<int>();
        nextTurnsToSpawn = reader.Read<int>();

    }
}
