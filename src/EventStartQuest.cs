/*
 * Event that looks up the NPC's current dialogue and starts the quest that dialogue names,
 * reporting success once the base check passes.
 */
using UnityEngine;

public class EventStartQuest : GameEvent {
	
	public EventStartQuest(JSONObject json):base(json) {
	}
	
	
	public override bool trigger(Mob npc)
	{
		if (!base.trigger(npc))
			return false;

        Dialogue dialogue = World.instance.DialogueMgr.findDialogue(npc.DialogueID);
        World.instance.QuestMgr.StartQuest(dialogue.QuestID);

        return true;
	}
}
