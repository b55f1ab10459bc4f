/*
 * Base class for NPC dialogue events. createInstance builds the subclass named by the JSON "type"
 * field, and each subclass's trigger calls this base trigger first and stops when it returns
 * false. The base trigger itself returns true.
 */
using UnityEngine;

public class GameEvent  {
	/// <summary>
	/// Stays -1 when the JSON has no "failedToId".
	/// </summary>
	protected int failedToId = -1; //dialog id

	public GameEvent(JSONObject json) {
		if (json.ContainsKey("failedToId"))
			failedToId = (int)json.GetNumber("failedToId");

       
	}

    public int FailedToId
    {
        get { return failedToId; }
    }
	public static GameEvent createInstance(JSONObject json)
	{
		string type = json.GetString("type");
		
		switch (type)
		{
        case "ChangeToZombie":
            return new EventChangeToZombie(json);
        case "GiveItem":
			return new EventGiveItem(json);
        case "StartQuest":
            return new EventStartQuest(json);
        case "SubmitQuest":
            return new EventSubmitQuest(json);
        case "LinkToDialogue":
            return new EventLinkToDialogue(json);
        case "HireMe":
            return new EventHireMe(json);
        case "TradeWithMe":
            return new EventTradeWithMe(json);
        case "FixHand1Weapon":
            return new EventFixHand1Weapon(json);
        }
		
		// An unknown or missing type gives null, so callers have to check the result.
		return null;
	}
	
	
	public virtual bool trigger(Mob npc)
	{
		return true;
	}
}
