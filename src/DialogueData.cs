/*
 * ScriptableObject assets for a dialogue graph. Each node links to one next node, content nodes
 * add speaker, text and choice nodes, and a DialogueSO lists its nodes and tracks a current node.
 * GotoNode sets that current node, and GotoNextNode moves it along NextNode.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Game/Dialogue/Choice")]
public class DialogueChoiceSO : DialogueNodeSO
{
		[SerializeField] private string text;
		[SerializeField] private GameEventSO exitEvent;

		public string Text { get { return text; } }
		public GameEventSO ExitEvent { get { return exitEvent; } }
}

[CreateAssetMenu(menuName = "Game/Dialogue/Condition")]
public class DialogueConditionSO : DialogueNodeSO
{
		public bool MeetCondition()
		{
				// Returns true, so any condition node counts as met.
				return true;
		}
}

[CreateAssetMenu(menuName = "Game/Dialogue/Content")]
public class DialogueContentSO : DialogueNodeSO
{
		[SerializeField] private string text;
		/// <summary>
		/// Each choice asset carries its own text, its exit event and, through DialogueNodeSO, its
		/// own next node.
		/// </summary>
		[SerializeField] private List<DialogueChoiceSO> choices;
		[SerializeField] private GameEventSO exitEvent;
		[SerializeField] private GameEventSO enterEvent;
		[SerializeField] private string speaker = string.Empty;//necessary

		public List<DialogueChoiceSO> Choices { get { return choices; } }

		public string Speaker()
		{
				return speaker;
		}

		public string Text()
		{
				return text;
		}
}

public class DialogueNodeSO : ScriptableObject
{
		/// <summary>
		/// This is the link GotoNextNode follows; a null link makes the current node null.
		/// </summary>
		[SerializeField] protected DialogueNodeSO nextNode;
		public DialogueNodeSO NextNode { get { return nextNode; } }
}

[CreateAssetMenu(menuName = "Game/Dialogue/Dialogue")]
public class DialogueSO : ScriptableObject
{
		[SerializeField] private List<DialogueNodeSO> nodes;
		[SerializeField] private DialogueNodeSO currentNode;
		string dialogueID;
		protected ObjRef speaker = new ObjRef();//speaker

		public List<DialogueNodeSO> Nodes { get { return nodes; } }
		public DialogueNodeSO CurrentNode { get { return currentNode; } }
		public ObjRef Speaker { get { return speaker; } }

		public void Create(Mob mobSpeaker)
		{
		}

		public void GotoNode(DialogueNodeSO node)
		{
				currentNode = node;
		}

		public void GotoNextNode()
		{
				// Needs a current node; each call moves one link forward, for example from A to B
				// when A's next node is B.
				currentNode = currentNode.NextNode;
		}

		public void save(ES2Writer writer)
		{
		}

		public void load(ES2Reader reader)
		{
		}
}

[CreateAssetMenu(menuName = "Game/Dialogue/GameEvent")]
public class GameEventSO : ScriptableObject
{
		private DialogueContentSO failedTo;
}
