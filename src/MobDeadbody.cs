/*
 * Short-lived mob kept in the pet AI state. Every spendTime call takes from its 20-time-unit life,
 * and once that reaches zero its next action kills it, leaving blood and a sound. It also
 * implements IAttractive.
 */
using UnityEngine;

public class MobDeadbody : Mob, IAttractive {
    int lifeTime = 0;
	// Use this for initialization
	protected override void Start () {
        base.Start();
        state = MobAiState.Pet;
	}
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
	}
    public override bool initDesign(ActorDesign design) {
        if (!base.initDesign(design))
            return false;
        // Set in initDesign so design-created bodies start with full life; load overwrites it
        // afterwards.
        lifeTime = 20 * R.TIME_UNIT;
        return true;
    }
    public override void spendTime(int time) {
        // Every spent time unit shortens life, and the value can go below zero.
        lifeTime -= time;
        base.spendTime(time);
    }

    protected override void doAction() {
        if (lifeTime <= 0) {
            actorDie();
            world.createBlood(transform, bioType);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("mob_die1", false);
        }
        else
            base.doAction();
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(lifeTime);
    }
    public override void load(ES2Reader reader) {
        base.load(reader);
        lifeTime = reader.Read<int>();
    }
    
}
