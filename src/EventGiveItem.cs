/*
 * Dialogue event that moves a number of one item type between an NPC and the hero, or uses it, as
 * set by the JSON fields "item", "num", "to" and "use".
 */
using UnityEngine;

public class EventGiveItem : GameEvent {

    string itemType ;
    int number;
    string targetCharName;
    bool useItemNow = false;
    public EventGiveItem(  JSONObject json):base(json) {
        itemType = json.GetString("item"); 
        number = (int)json.GetNumber("num");
        targetCharName = json.GetString("to");
        // Only the presence of the "use" key matters; its value is never read.
        if (json.ContainsKey("use"))
        {
            useItemNow = true;
        }
    }

    public override bool trigger(Mob npc)
    {
        if (!base.trigger(npc))
            return false;
        
        Character srcMob = npc;
        Character toMob = World.instance.getHero();
        // Any "to" other than "Hero" reverses the direction, so the hero is the source and the NPC
        // receives.
        if (targetCharName != "Hero")
        {
            srcMob = World.instance.getHero();
            toMob = npc;
        }

        if (useItemNow)
            return World.instance.useItem(srcMob, toMob, itemType, number);
        
        return World.instance.giveItem(srcMob, toMob, itemType, number);
    }
}
