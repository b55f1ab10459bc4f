/*
 * Builds a dialogue tree from a JSON text asset. Create reads the design id, an optional quest id
 * and a list of contents. Each content becomes a DialogueContent whose speaker and text have their
 * @ placeholders filled in by parse, using the speaking mob. Navigation moves a current-content
 * pointer by content id, starting at id 1. save and load keep only the runtime id, the quest id
 * and the current content id, so Create must run first to rebuild the contents.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

//build dialogue tree from json file

public  class Dialogue : MonoBehaviour
{
	public TextAsset jsonTxt;

	string dialogueID;
	protected ObjRef speaker = new ObjRef ();//speaker
	public ObjRef Speaker {
		get { return speaker; }
	}

	string questID = "0";//0 or empty indicate no quest relative to this dialogue

	#region properties
	public string DialogueID {
		get { return dialogueID; }
		// Setting through the property also renames the GameObject, so id abc gives Dialogueabc;
		// Create writes the field directly and leaves the name as it was.
		set {
			dialogueID = value;
			name = "Dialogue" + dialogueID;
		}
	}

	int designID;
	public int DesignID {
		get { return designID; }
	}

	public string QuestID {
		get { return questID; }
		set { questID = value; }
	}

	List<DialogueContent> contents;
	public List<DialogueContent> Contents {
		get { return contents; }
	}


	DialogueContent currentContent;
	public DialogueContent CurrentContent {
		get { return currentContent; }
	}
	#endregion properties
	public void Create (Mob mobSpeaker)
	{
		// Each call makes a new GUID, so two dialogues cloned from one template still have
		// distinct ids for findDialogue and removeDialogue.
		dialogueID = System.Guid.NewGuid ().ToString ();
		if (mobSpeaker) {
			speaker.Set (mobSpeaker);
		}
		
		// Expects a top-level object whose array field holds the dialogue object as its first
		// element.
		JSONArray jsonData = JSONObject.Parse (jsonTxt.text).GetValue ("array").Array;

		//dialogue id
		JSONObject dialogueObj = jsonData [0].Obj;
		designID = (int)dialogueObj.GetNumber ("dialogueID");

		//quest id
		if (dialogueObj.ContainsKey ("questID")) {
			// Stores the number as text, so a questID of 12 becomes the string 12.
			questID = string.Empty + dialogueObj.GetNumber ("questID");
		}
		
		JSONArray jContents = dialogueObj.GetArray ("contents");
		contents = new List<DialogueContent> ();
		if (jContents != null) {
			for (int i = 0; i < jContents.Length; i++) {
				// Contents are parsed here, so their placeholders are resolved with the speaker
				// set above; with no speaker, the placeholders that need a mob stay as written.
				DialogueContent content = new DialogueContent (this, jContents [i].Obj);
				contents.Add (content);
			}
		}

		// Dialogues start at content id 1; if no content has that id, the current content is left
		// as it was.
		gotoContent (1);
	}

	//get content by id
	public DialogueContent getContent (int id)
	{
		for (int i = 0; i < contents.Count; i++) {
			if (contents [i].Id == id) {
				return contents [i];
			}
		}
		return null;
	}

	public void gotoContent (int id)
	{
		DialogueContent c = getContent (id);	
		if (c != null) {
			currentContent = c;
		}
	}
	
	public void gotoNextContent ()
	{
		// A content without a next field has NextId -1.
		gotoContent (currentContent.NextId);
	}

	#region parse speak & choices text
	//static parse method shared via a speaker mob
	//useful for certain npc, such as blacksmith, let him offer a same dialogue for repairing hand1 weapon.
	public static string parse (Mob sourceMob, string txt)
	{
		// Splits on spaces, so a placeholder is only recognised when the text after @, up to the
		// next space, is exactly a keyword. For example, Hello @HERO yields HERO and is replaced,
		// but @NPC, with a trailing comma yields NPC, and stays as written.
		string[] sections = txt.Split (' ');
		foreach (string section in sections) {
			int index = section.IndexOf ('@');
			// Taken from the mob's quest kill target, and null when there is no mob.
			Character killTarget = sourceMob == null ? null : sourceMob.QuestKillTarget.Ref ();
			
			if (index >= 0) {
				string str = section.Substring (index + 1);
				switch (str) {
				case "NpcPrice":
					if (sourceMob != null) {//only keeping3er needs this
						txt = txt.Replace ("@" + str, QuestLog.format ("$" + sourceMob.getHirePrice (), QuestLog.TextStyle.Important));
					}
					break;
				case "FixPrice":
					Hero hero = World.instance.getHero ();
					Equipment weapon = hero.GetEquipment (Character.BodyPart.Hand1);
					string priceDescIfDontHaveWeapon = "some money";
					if (weapon) {	
						priceDescIfDontHaveWeapon = "$" + weapon.getFixGold ();
					}
					txt = txt.Replace ("@" + str, QuestLog.format (priceDescIfDontHaveWeapon, QuestLog.TextStyle.Important));
					break;
				case "RandomItem":
					List<Item> bagItems = World.instance.getHero ().getBagItems ();
					// With an empty bag the placeholder stays in the text.
					if (bagItems.Count > 0) {
						Item random = bagItems [RandomExt.Int (bagItems.Count)];
						txt = txt.Replace ("@" + str, QuestLog.format (random.name, QuestLog.TextStyle.Important));
					}
					break;
				case "KillTarget":
					if (sourceMob != null && killTarget != null) {
						txt = txt.Replace ("@" + str, QuestLog.format (killTarget.displayName, QuestLog.TextStyle.Important));
					}
					break;
				case "RewardGoldByKillTarget":
					if (sourceMob != null && killTarget != null) {
						txt = txt.Replace ("@" + str, QuestLog.format ("$" + (killTarget.DesignData as MobDesign).Bounty, QuestLog.TextStyle.Important));
					}
					break;
				case "RewardGoldByEnemiesKill":
					// Runs even when sourceMob is null; the amount comes from
					// RewardGoldByEnemiesKill.calculateGold.
					txt = txt.Replace ("@" + str, QuestLog.format ("$" + RewardGoldByEnemiesKill.calculateGold (sourceMob), QuestLog.TextStyle.Important));
					break;
				case "EnemyNum":
					if (sourceMob != null) {
						txt  = txt.Replace ("@" + str, QuestLog.format (string.Empty + sourceMob.QuestEnemiesKillNum, QuestLog.TextStyle.Important));
					}
					break;
				case "EnemyType":
					if (sourceMob != null && killTarget != null) {
						txt = txt.Replace ("@" + str, QuestLog.format (string.Empty + killTarget.name, QuestLog.TextStyle.Important));
					}
					break;
				case "NPC":
					if (sourceMob != null) {
						txt = txt.Replace ("@" + str, QuestLog.format (sourceMob.displayName, QuestLog.TextStyle.Important));
					}
					break;
				case "HERO":
					txt = txt.Replace ("@" + str, QuestLog.format (World.instance.getHero ().displayName, QuestLog.TextStyle.Important));
					break;
				}
			}
		}
		return txt;
	}
	#endregion
	#region Save & Load
	public void save (ES2Writer writer)
	{
		writer.Write<string> (DialogueID); //dialogue id
		writer.Write<string> (questID); //quest id
		
		// Only the position in the tree is stored; the contents come back from the JSON when
		// Create runs on load.
		writer.Write<int> (CurrentContent.Id);
	}

	public void load (ES2Reader reader)
	{
		// Uses the property so that the restored id also renames the GameObject.
		DialogueID = reader.Read<string> ();
		questID = reader.Read<string> ();
		int contentId = reader.Read<int> ();
		gotoContent (contentId);
		Debug.Log ("loaded dialogue: " + DialogueID);
	}
	#endregion
}
#region Data container class
/// <summary>
/// One player option: toID is the content it leads to, while isEnd and ExitEvent stay false and
/// null when their keys are absent.
/// </summary>
public class DialogueChoice
{
	private int toID;
	
	public int ToID {
		get { return toID; }
	}

	private string text;
	
	public string Text {
		get {
			return text;
		}
	}

	private bool isEnd;

	public bool IsEnd {
		get {
			return isEnd;
		}
	}

	private GameEvent exitEvent;
	
	public GameEvent ExitEvent {
		get { return exitEvent; }
	}

	public DialogueChoice (JSONObject json)
	{
		toID = (int)json.GetNumber ("toID");
		text = json.GetString ("text");
		if (json.ContainsKey ("isEnd")) {
			isEnd = json.GetBoolean ("isEnd");
		}
		if (json.ContainsKey ("ExitEvent")) {
			exitEvent = GameEvent.createInstance (json.GetObject ("ExitEvent"));
		}
	}
}

/// <summary>
/// One node of the tree. A node with a condition key is a branch and keeps only the condition name
/// and its yes and no target ids. Any other node holds the speaker, text, next id (-1 when absent),
/// end flag, choices and enter and exit events.
/// </summary>
public class DialogueContent
{
	private int id = -1;
	
	public int Id {
		get { return id; }
	}

	private int nextId = -1;
	
	public int NextId {
		get { return nextId; }
	}

	private bool isEnd;

	public bool IsEnd {
		get {
			return isEnd;
		}
	}

	private string speaker = string.Empty;//necessary
	
	public string Speaker ()
	{
		return speaker;
	}

	private string text = string.Empty;//necessary

	public string Text ()
	{
		return text;
	}
	
	private List<DialogueChoice> choices;
	
	public List<DialogueChoice> Choices {
		get { return choices; }
	}
	
	Dialogue dialogue;

	private GameEvent exitEvent;
	
	public GameEvent ExitEvent {
		get { return exitEvent; }
	}

	private GameEvent enterEvent;
	
	public GameEvent EnterEvent {
		get { return enterEvent; }
	}

	private bool isCondition;
	
	public bool IsCondition {
		get {
			return isCondition;
		}
	}

	private string conditionName;
	
	public string ConditionName {
		get {
			return conditionName;
		}
	}

	private int yesBranchId;
	
	public int YesBranchId {
		get {
			return yesBranchId;
		}
	}
	
	private int noBranchId;
	
	public int NoBranchId {
		get {
			return noBranchId;
		}
	}

	public DialogueContent (Dialogue d, JSONObject json)
	{
		dialogue = d;
		id = (int)json.GetNumber ("id");
		
		if (json.ContainsKey ("condition")) {
			isCondition = true;
			conditionName = json.GetString ("condition");
			yesBranchId = (int)json.GetNumber ("yes");
			noBranchId = (int)json.GetNumber ("no");
		} else {
			
			if (json.ContainsKey ("next")) {
				nextId = (int)json.GetNumber ("next");
			}

			if (json.ContainsKey ("isEnd")) {
				isEnd = json.GetBoolean ("isEnd");
			}
		
			// The speaker mob is read from the owning dialogue, so Create must set it before
			// contents are built.
			Mob mob = dialogue.Speaker.Ref () as Mob;
			speaker = Dialogue.parse (mob, json.GetString ("speaker"));
			text = Dialogue.parse (mob, json.GetString ("text"));
		
			if (json.ContainsKey ("choices")) {
							//choices
				choices = new List<DialogueChoice> ();
				JSONArray jChoices = json.GetArray ("choices");
				if (jChoices != null) {
					for (int i = 0; i < jChoices.Length; i++) {
						DialogueChoice choice = new DialogueChoice (jChoices [i].Obj);
						choices.Add (choice);
					}
				}
			}

			if (json.ContainsKey ("ExitEvent")) {
				exitEvent = GameEvent.createInstance (json.GetObject ("ExitEvent"));
			}
			if (json.ContainsKey ("EnterEvent")) {
				enterEvent = GameEvent.createInstance (json.GetObject ("EnterEvent"));
			}
		}
	}

	//copy new instance from an existed
	public DialogueContent (DialogueContent src)
	{
		// Copies only the id; every other field keeps its default.
		id = src.id;
	}
}
#endregion
