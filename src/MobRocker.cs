/*
 * A boss that summons zombie fans while hunting and spends most of its hunting turns idle. Every
 * TurnsPerDesicion hunting turns, it may spawn fans on free neighbouring cells while keeping
 * fanNumber at or below MaxFan, and each fan's death handler lowers the count. Guitar sounds and
 * boss music are tied to first sighting and death. turnCounter and fanNumber are saved, so the
 * rhythm and the fan count survive a load.
 */
using UnityEngine;

public class MobRocker : MobBoss
{
    /// <summary>
    /// Hunting turns since the last decision; it is wrapped back below TurnsPerDesicion after each
    /// decision.
    /// </summary>
    private int turnCounter;
    /// <summary>
    /// Number of living summoned fans, raised on each spawn and lowered by every fan's WillDie
    /// handler.
    /// </summary>
    private int fanNumber;
    private const int MaxFan = 4;
    private const int TurnsPerDesicion = 8;

    public MobRocker() : base() { }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // fans loaded with the floor: their deaths count again
        foreach (Mob fan in FindObjectsOfType(typeof(Mob)))
        {
            // Summoned fans are recognised by the name "Fan" together with the Hybrid camp they
            // were given at creation.
            if (fan.name == "Fan" && fan.Camp == Camp.Hybrid)
            {
                fan.WillDie += (BaseObject killer) => { fanNumber--; };
            }
        }
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override void die(BaseObject killer)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("GuitarEnd");
        base.die(killer);
    }
    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("GuitarStart");

        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss rocker", true);
    }

    protected override bool aiHunting(bool enemyInFOV, bool justAlerted)
    {
        // Counter values after the increment run 1 to 7, then 8, which triggers a decision and
        // wraps the counter to 0.
        turnCounter++;
        if (turnCounter >= TurnsPerDesicion)
        {
            turnCounter -= TurnsPerDesicion;

            if (fanNumber < MaxFan)
            {
                // random rolling
                int furyNumber = Utils.randomChoose(new int[]{35, 20, 10}) + 1;

                // furyNumber is one plus Utils.randomChoose over weights 35, 20, 10, and it sets
                // how many spawn attempts this decision makes.
                for (int i = 0; i < furyNumber; i++)
                {
                    // Each attempt scans the four neighbours and spawns in the first valid,
                    // passable, empty cell, then stops scanning; the MaxFan check stops spawning
                    // once the cap is reached.
                    for (int j = 0; j < Level.NEIGHBOURS4.Length; j++)
                    {
                        int cell = pos + Level.NEIGHBOURS4[j];
                        if (world.getLevel().isCellValid(cell) && world.getLevel().map[cell].passable && world.findInCell<BaseObject>(cell) == null)
                        {
                            if (fanNumber >= MaxFan)
                            {
                                break;
                            }

                            // create ZOMBIE fan
                            Mob fan = world.createMob("Fan", cell, true);
                            fan.setCamp(Camp.Hybrid);

                            // The death handler keeps fanNumber in step, so new fans can be
                            // summoned after others die.
                            fan.WillDie += (BaseObject killer) =>
                            {
                                fanNumber--;
                            };
                            fanNumber++;

                            GLog.i(displayName + " summoned a few " + fan.displayName + "s");
                            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
                            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("GuitarSummon");

                            break;
                        }
                    }
                }
            }
        }

        // After the increment and wrap, values 0 to 4 idle for one time unit and 5 to 7 run the
        // normal ranged AI, giving five idle turns and three active ones in every eight.
        if (turnCounter % TurnsPerDesicion < 5)
        {
            spendTime(R.TIME_UNIT);
            endMyTurn();
            return true;
        }
        else
        {
            // normal AI
            return base.aiHunting(enemyInFOV, justAlerted);
        }
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage)
    {
        base.applyAttackDebuff(enemy, damage);
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // Write order must match the read order in load.
        writer.Write(turnCounter);
        writer.Write(fanNumber);
    }
    
    public override void load(ES2Reader reader)
    {
        base.load(reader);
        turnCounter = reader.Read<int>();
        fanNumber = reader.Read<int>();
    }
}
