/*
 * Stationary block that takes exactly one non-critical point per hit and idles each turn. It
 * removes itself 15 time units after Start. Its death bypasses the normal death handling, only
 * playing a sound, ending its turn and destroying the game object.
 */
using UnityEngine;

public class MobIceBlock : Mob {
    int startTime;
    int duration;
	// Use this for initialization
    protected override void Awake() {
        base.Awake();
        // Set in Awake and not saved; only startTime is persisted.
        duration = R.TIME_UNIT * 15;
    }

	protected override void Start () {
        base.Start();            
        startTime = myTime;
	}
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
	}
    public override bool damage(Damage dmg, BaseObject src) {
        dmg.critical = false;
        dmg.type = Damage.DamageType.Eat;
        // Every hit is forced to one point, so the number of hits, not their strength, decides how
        // long it lasts.
        dmg.points = 1;
        return base.damage(dmg, src);
    }

    public override void die(BaseObject killer) {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("mob_die1", false);
        endMyTurn();
        // base.die is never called, so none of its death logic runs here.
        Destroy(gameObject);
    }

    public override bool initDesign(ActorDesign design) {
        if (!base.initDesign(design))
            return false;
        return true;
    }
    public override bool doTurn() {
        if (!base.doTurn())
            return false;
        // It dies on the first turn where myTime reaches startTime plus 15 time units.
        if (myTime >= startTime + duration) {
            die(null);
            return false;
        }
        spendTime(1 * R.TIME_UNIT);
        endMyTurn();
        return true;
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(startTime);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        startTime = reader.Read<int>();
    }
}
