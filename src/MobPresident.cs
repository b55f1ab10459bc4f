/*
 * Boss with two named variants. On death, either variant spends a time unit and turns into its
 * next form, which gets a fixed talk ID and starts hunting; any other name dies normally. Its
 * hunting runs in cycles of eight turns: on five it only waits, and on three it hunts normally.
 * When the counter wraps, it tries to summon one pet of a type chosen by its name into a free
 * neighbouring cell, and keeps at most three counted alive through their WillDie events.
 */
using UnityEngine;

public class MobPresident : MobBoss {
    int turnCounter = 0;
    const int TurnsPerDesicion = 8;
    /// <summary>
    /// Live pets, saved and lowered by each WillDie handler, including those added in Start.
    /// </summary>
    int petsNumber = 0;
    const int MaxPet = 3;

    protected override void Start() {
        base.Start();
        // pets loaded with the floor: their deaths count again
        foreach (Mob pet in FindObjectsOfType(typeof(Mob)))
            if (pet.name == (name == "President" ? "President's Bodyguarbie" : "Clone"))
                pet.WillDie += delegate (BaseObject killer) { petsNumber--; };
    }
    
    protected override void OnFirstTimeSeeHero() {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss president", true);
    }
    public override void die(BaseObject killer) {
        // Only these two names transform; any other name falls through to base.die.
        if (name == "President" || name == "PresidenZ") {
            spendTime(1 * R.TIME_UNIT);
            Mob boss = turnForm(false);
            if (name == "President")
                (boss as MobBoss).setBossTalk(8000100);
            else if (name == "PresidenZ")
                (boss as MobBoss).setBossTalk(8000101);
            boss.state = MobAiState.Hunting;
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2), false);
        }
        else {
            base.die(killer);
        }
    }
    protected override bool aiHunting(bool enemyInFOV, bool justAlerted) {
        string petName = null;
        if (name == "President")
            petName = "President's Bodyguarbie";
        else if (name == "PresidenZ")
            petName = "Clone";
        turnCounter++;
        if (turnCounter >= TurnsPerDesicion) {
            // Subtracting leaves the counter at 0 after the wrap turn, so that turn counts as the
            // cycle's first.
            turnCounter -= TurnsPerDesicion;
            if (petName != null && petsNumber < MaxPet) {
                // The outer loop runs exactly once.
                for (int i = 0, n = 1; i < n; ++i) {
                    // find valid place around
                    for (int j = 0; j < Level.NEIGHBOURS4.Length; j++) {
                        int cell = pos + Level.NEIGHBOURS4[j];
                        if (world.getLevel().isCellValid(cell) && world.getLevel().map[cell].passable
                            && world.findInCell<BaseObject>(cell) == null) {
                            // summoned
                            
                            Mob summoned = world.createMob(petName, cell, true);
                            // The handler is attached before the count is raised, so a pet's death
                            // always lowers it.
                            summoned.WillDie += delegate (BaseObject killer)
                            {
                                petsNumber--;
                            };
                            petsNumber++;
                            if (petsNumber >= MaxPet)
                                break;
                            GLog.i(displayName + " summoned a few " + summoned.displayName + "s.");
                            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
                            break;
                        }
                    }
                }
            }
        }
        // Counter values 0 to 4 wait a time unit, and 5 to 7 use normal hunting.
        if (turnCounter % TurnsPerDesicion < 5) {
            spendTime(1 * R.TIME_UNIT);
            endMyTurn();
            return true;
        }

        return base.aiHunting(enemyInFOV, justAlerted);
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(turnCounter);
        writer.Write(petsNumber);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        turnCounter = reader.Read<int>();
        petsNumber = reader.Read<int>();
    }
    
}
