using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs an NPC dialogue (format: DialogManager): shows a node's text and its choices, and a chosen
/// choice runs its events on the NPC. Lives on an always active object and shows or hides its panel
/// child; while open it counts as one in UI.ClickBlockCount.
/// </summary>
public class DialoguePanel : MonoBehaviour
{
	static DialoguePanel instance;

	public GameObject panel;
	public Text nameText;
	public Text dialogueText;
	// The label of each is the Text in its children.
	public Button[] choiceButtons = new Button[0];

	Mob npc;
	Dialogue dialogue;
	JSONArray nodes;
	JSONArray choices;
	bool isOpen;

	public static DialoguePanel Instance()
	{
		if (!instance)
		{
			instance = FindObjectOfType<DialoguePanel>();
		}
		return instance;
	}

	void Awake()
	{
		for (int i = 0; i < choiceButtons.Length; i++)
		{
			int index = i;
			choiceButtons[i].onClick.AddListener(() => choose(index));
		}
	}

	/// <summary>
	/// May be called again while open (a linked dialogue): the new dialogue replaces the old one.
	/// </summary>
	public void show(Mob speaker, Dialogue d)
	{
		npc = speaker;
		dialogue = d;
		JSONObject design = World.instance.DialogueMgr.getDesign(d.DesignID);
		nodes = design.GetArray("nodes");
		if (!isOpen)
		{
			isOpen = true;
			UI.ClickBlockCount++;
		}
		panel.SetActive(true);
		nameText.text = Design.T(speaker.displayName);
		showNode(startNode(design));
	}

	public void close()
	{
		if (!isOpen)
		{
			return;
		}
		isOpen = false;
		panel.SetActive(false);
		UI.ClickBlockCount = Mathf.Max(0, UI.ClickBlockCount - 1);
		npc = null;
		dialogue = null;
	}

	/// <summary>
	/// A click off the UI ends a node that offers no choice.
	/// </summary>
	public void onMouseClick(Vector3 screenPos)
	{
		if (isOpen && (choices == null || choices.Length == 0) && !(EventSystem.current != null && EventSystem.current.IsPointerOverGameObject()))
		{
			close();
		}
	}

	int startNode(JSONObject design)
	{
		QuestSystem.QuestManager quests = World.instance.QuestMgr;
		if (quests.isQuestStarted(dialogue.QuestID))
		{
			if (quests.isQuestCompleted(dialogue.QuestID) && design.ContainsKey("completed"))
			{
				return (int)design.GetNumber("completed");
			}
			if (design.ContainsKey("started"))
			{
				return (int)design.GetNumber("started");
			}
		}
		return 0;
	}

	void showNode(int index)
	{
		if (index < 0 || index >= nodes.Length)
		{
			close();
			return;
		}
		JSONObject node = nodes[index].Obj;
		dialogueText.text = parse(node.GetString("text"));
		choices = node.GetArray("choices");
		int count = choices == null ? 0 : choices.Length;
		for (int i = 0; i < choiceButtons.Length; i++)
		{
			// A node without choices offers one that ends the dialogue.
			bool used = i < count || (i == 0 && count == 0);
			choiceButtons[i].gameObject.SetActive(used);
			if (used)
			{
				choiceButtons[i].GetComponentInChildren<Text>().text = count == 0 ? Design.T("OK") : parse(choices[i].Obj.GetString("text"));
			}
		}
	}

	void choose(int index)
	{
		if (!isOpen)
		{
			return;
		}
		if (choices == null || index >= choices.Length)
		{
			close();
			return;
		}
		JSONObject choice = choices[index].Obj;
		Mob speaker = npc;
		Dialogue d = dialogue;
		JSONArray events = choice.GetArray("events");
		if (events != null)
		{
			foreach (JSONValue v in events)
			{
				GameEvent ev = GameEvent.createInstance(v.Obj);
				if (ev == null)
				{
					Debug.LogWarning("unknown dialogue event: " + v);
					continue;
				}
				if (ev is EventLinkToDialogue)
				{
					// The NPC takes a new dialogue only once the current one is gone.
					end(speaker, d);
					ev.trigger(speaker);
					return;
				}
				if (!ev.trigger(speaker))
				{
					if (isOpen && dialogue == d)
					{
						showNode(ev.FailedToId);
					}
					return;
				}
				if (!isOpen || dialogue != d)
				{
					return;
				}
			}
		}
		if (choice.GetBoolean("disable"))
		{
			end(speaker, d);
		}
		else if (choice.ContainsKey("next"))
		{
			showNode((int)choice.GetNumber("next"));
		}
		else
		{
			close();
		}
	}

	/// <summary>
	/// Takes the dialogue from the NPC for good.
	/// </summary>
	void end(Mob speaker, Dialogue d)
	{
		if (speaker)
		{
			speaker.disableDialogue();
		}
		World.instance.DialogueMgr.removeDialogue(d.DialogueID);
		close();
	}

	string parse(string text)
	{
		string s = Dialogue.parse(npc, Design.T(text));
		return Dialogue.parseQuest(World.instance.QuestMgr.findQuest(dialogue.QuestID), s);
	}
}
