/*
 * Loads every dialogue prefab under Resources/Prefabs/Dialogues in Init and keeps one created copy
 * of each as a template. Live dialogues are clones of those templates, chosen by design id. Live
 * dialogues can then be found or removed by their runtime id. save writes them in a fixed field
 * order, and load rebuilds them by reading that same order back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class DialogManager : MonoBehaviour
{
	List<Dialogue> dialoguePrefabs = new List<Dialogue> ();
	/// <summary>
	/// Templates are created once in Init with no speaker. They never enter dialogues, so they are
	/// not saved, found or cleared.
	/// </summary>
	List<Dialogue> loadedDialoguePrefabs = new List<Dialogue> ();
	List<Dialogue> dialogues = new List<Dialogue> ();

	public void Init ()
	{
		Object[] objs = Resources.LoadAll (Path.Combine ("Prefabs", "Dialogues"), typeof(GameObject));
		foreach (Object obj in objs) {
			Dialogue dp = (obj as GameObject).GetComponent<Dialogue> ();
			dialoguePrefabs.Add (dp);
		}

		//auto instantiate all dialogues in resources
		foreach (Dialogue dp in dialoguePrefabs) {
			Dialogue dialogue = Object.Instantiate (dp.gameObject).GetComponent<Dialogue> ();
			dialogue.Create (null);
			dialogue.transform.SetParent (transform);
			
			loadedDialoguePrefabs.Add (dialogue);
			Debug.Log ("Dialogue Manager auto loaded dialogue: " + dialogue.DesignID);
		}
	}

	public void clearAll ()
	{
		// Walks backwards so that RemoveAt does not shift entries that have not been visited yet.
		for (int i = dialogues.Count - 1; i >= 0; i--) {
			Dialogue dialogue = dialogues [i];
			dialogues.RemoveAt (i);
			Destroy (dialogue.gameObject);
		}
	}

	public Dialogue createDialogue (Mob mobSpeaker, int designId)
	{
		Dialogue dialogue = InstantiateDialogue (designId);
		if (dialogue) {
			dialogue.Create (mobSpeaker);
		}
		return dialogue;
	}

	Dialogue InstantiateDialogue (int designId)
	{
		// The first template with a matching design id wins; an unknown id returns null and adds
		// nothing.
		foreach (Dialogue item in loadedDialoguePrefabs) {
			if (item.DesignID == designId) {
				GameObject go = Object.Instantiate (item.gameObject);
				go.transform.SetParent (transform);
				Dialogue dialogue = go.GetComponent<Dialogue> ();
				dialogues.Add (dialogue);
				return dialogue;
			}
		}
		return null;
	}

	public Dialogue findDialogue (string id)
	{
		foreach (Dialogue dialogue in dialogues) {
			if (dialogue.DialogueID == id) {
				return dialogue;
			}
		}
		return null;
	}

	public void removeDialogue (string id)
	{
		for (int i = 0; i < dialogues.Count; i++) {
			if (dialogues [i].DialogueID == id) {
				Dialogue dialogue = dialogues [i];
				dialogues.RemoveAt (i);
				if (dialogue != null) {
					GameObject.Destroy (dialogue.gameObject);
				}
				break;
			}
		}
	}

	#region Save & Load
	public void save (ES2Writer writer)
	{
		writer.Write (dialogues.Count);	//number of dialogues
		for (int i = 0; i < dialogues.Count; i++) {
			writer.Write (dialogues [i].DesignID); //dialogue design id
			dialogues [i].Speaker.save (writer); //speaker
			dialogues [i].save (writer);
		}
	}

	public void load (ES2Reader reader)
	{
		// Mirrors save: the count, then for each dialogue its design id, its speaker data and its
		// own fields.
		int count = reader.Read<int> ();
		for (int i = 0; i < count; i++) {
			int designID = reader.Read<int> ();
			Dialogue dialogue = InstantiateDialogue (designID);
			dialogue.Speaker.load (reader);
			// Create must run before dialogue.load, because it assigns a fresh id, restarts at
			// content 1 and rereads the quest id, and load then overwrites those with the saved
			// values.
			dialogue.Create (dialogue.Speaker.Ref () as Mob);
			dialogue.load (reader);
		}
	}

	#endregion
}
