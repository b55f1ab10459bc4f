/*
 * Event that switches the mob to the dialogue id read from "dialogueId" and at once starts an
 * interaction between the mob and the hero.
 */
using UnityEngine;

public class EventLinkToDialogue : GameEvent {
    int dialogId;

    public EventLinkToDialogue(JSONObject json):base(json) {
        dialogId = (int) json.GetNumber("dialogueId");
    }
    public override bool trigger(Mob mob)
    {
        if (!base.trigger(mob))
            return false;

        mob.assignDialogue(dialogId);

        mob.interact(World.instance.getHero());

        return true;
    }
}
