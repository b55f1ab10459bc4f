/*
 * Event that submits, on behalf of the NPC, the quest named by the NPC's current dialogue; returns
 * true whenever the base check passes.
 */
using UnityEngine;

public class EventSubmitQuest : GameEvent {
    public EventSubmitQuest(JSONObject json):base(json) {
    }
    public override bool trigger(Mob npc)
    {
        if (!base.trigger(npc))
            return false;

        Dialogue dialogue = World.instance.DialogueMgr.findDialogue(npc.DialogueID);
        World.instance.QuestMgr.submitQuest(npc, dialogue.QuestID);


        return true;
    }

}
