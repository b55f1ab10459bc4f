/*
 * Boss mob that seals the level exit and guards it while it lives. On death it stops the
 * background music, plays the boss-slain effect and unseals the exit. When it first sees the hero
 * it shows a speech bubble, chosen by an explicit talk ID or else by the current tier.
 */
using UnityEngine;

public class MobBoss : Mob {
    /// <summary>
    /// Talk ID stored by setBossTalk. -1, or any value not above zero, means fall back to the
    /// tier-based ID.
    /// </summary>
    protected int bossTalkID = -1;
    
	// Use this for initialization
	protected override void Start () {
        base.Start();
        // Sealing is done in Start, so the exit stays sealed until die unseals it.
        world.getLevel().sealLevelExit();
        guard(world.getLevel().exit);
        debuffResistance = 0.5f;
    }
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
	}
    public override void die(BaseObject killer) {
        base.die(killer);
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
        world.ui.bossSlainEffect();
        world.getLevel().unsealLevelExit();
    }

    protected override void popAiState() {
        base.popAiState();
    }

    protected override void OnFirstTimeSeeHero() {
        base.OnFirstTimeSeeHero();
        int tier = Design.CurrentTire();
        // Example: with bossTalkID -1 and tier 2 the ID is Design.BOSS_TALK_ID + 2; a positive ID
        // set through setBossTalk takes priority.
        int talkID = bossTalkID > 0 ? bossTalkID :  Design.BOSS_TALK_ID + tier;
        Dialogue dialogue = world.DialogueMgr.createDialogue(this, talkID);
        // The bubble only shows if the dialogue manager returned a dialogue for that ID.
        if (dialogue != null) {
            world.ui.showDialogueBubble(this, dialogue.DialogueID, 1.5f);
        }
    }
    public void setBossTalk(int talkID) {
        this.bossTalkID = talkID;
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(bossTalkID);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        // Read order must match save: base data first, then the talk ID.
        bossTalkID = reader.Read<int>();       
    }
}
