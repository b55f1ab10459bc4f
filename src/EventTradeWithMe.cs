/*
 * Event that opens the trading UI with the mob and reports success once the base check passes.
 */
using UnityEngine;

public class EventTradeWithMe : GameEvent {
    public EventTradeWithMe(  JSONObject json):base(json) {
    }


    public override bool trigger(Mob mob)
    {
        if (!base.trigger(mob))
            return false;

        World.instance.ui.showTradingWith(mob);
        return true;
    }
}
