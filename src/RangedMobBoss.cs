/*
 * A ranged boss that seals the level exit and guards it while alive, with its debuff resistance
 * set to 0.5. On first sight of the hero it shows a dialogue bubble; on death it stops the music,
 * plays the slain effect and reopens the exit.
 */
using UnityEngine;

public class RangedMobBoss : RangedMob
{
    protected int bossTalkID = -1;

    public RangedMobBoss() : base() { }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        world.getLevel().sealLevelExit();
        guard(world.getLevel().exit);
        debuffResistance = 0.5f;
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override void die(BaseObject killer)
    {
        base.die(killer);
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM(-1f);
        world.ui.bossSlainEffect();
        world.getLevel().unsealLevelExit();
    }

    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();

        int area = Design.CurrentTire();
        // A positive bossTalkID set through setBossTalk wins; the default of -1 falls back to
        // BOSS_TALK_ID plus the current area value.
        int id = bossTalkID > 0 ? bossTalkID : Design.BOSS_TALK_ID + area;
        Dialogue talk = world.DialogueMgr.createDialogue(this, id);
        if (talk != null)
        {
            world.ui.showDialogueBubble(this, talk.DialogueID, 1.5f, true);
        }
    }

    public void setBossTalk(int talkID)
    {
        bossTalkID = talkID;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // Saved so that a custom talk ID survives reloading.
        writer.Write(bossTalkID);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        bossTalkID = reader.Read<int>();
    }
}
