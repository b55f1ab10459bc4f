/*
 * Mob that grows for five time units, counted down by every spendTime call. On its next action
 * after that it turns into its next form, which starts hunting. The remaining time is saved.
 */
using UnityEngine;

public class MobLarva : Mob {
    /// <summary>
    /// Not set or read by any code here.
    /// </summary>
    public MobQueen myQueen;
    int growTime = 0;
	// Use this for initialization
	protected override void Start () {
        base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
	}
    public override bool initDesign(ActorDesign design) {
        if (!base.initDesign(design))
            return false;
        growTime = 5 * R.TIME_UNIT;
        return true;
    }
    public override void spendTime(int time) {
        growTime -= time;
        base.spendTime(time);
    }

    protected override void doAction() {
        if (growTime <= 0) {
            // Replaces the normal action entirely on that turn.
            Mob mob = turnForm(false);
            mob.state = MobAiState.Hunting;
        }
        else
            base.doAction();
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(growTime);
    }
    public override void load(ES2Reader reader) {
        base.load(reader);
        growTime = reader.Read<int>();
    }
    
}
