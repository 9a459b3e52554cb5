using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialogue designs (Resources "Dialogues/Dialogues": {"dialogues": [{"id", "quest", "nodes",
/// "started", "completed"}]}) and the dialogues given out at run time, by id.
/// A node is {"text", "choices"}; a choice is {"text", "events", "next", "disable"}. The events run
/// in order; one that fails goes to its "failedToId" node instead, -1 or a missing node ends the
/// dialogue. "next" is the node to go to (none ends it); "disable" ends it and takes it from the NPC.
/// A quest dialogue starts at "started" once its quest is accepted, at "completed" once it is done.
/// Speech bubbles show the node texts in order.
/// </summary>
public class DialogManager : MonoBehaviour
{
	public const string DataPath = "Dialogues/Dialogues";

	Dictionary<int, JSONObject> designs = new Dictionary<int, JSONObject>();
	Dictionary<string, Dialogue> dialogues = new Dictionary<string, Dialogue>();
	int nextID = 1;

	public void Init()
	{
		designs.Clear();
		TextAsset data = Resources.Load(DataPath) as TextAsset;
		foreach (JSONValue v in JSONObject.Parse(data.text).GetArray("dialogues"))
		{
			designs[(int)v.Obj.GetNumber("id")] = v.Obj;
		}
	}

	public JSONObject getDesign(int designId)
	{
		JSONObject design;
		designs.TryGetValue(designId, out design);
		return design;
	}

	/// <summary>
	/// Null for a design id without data.
	/// </summary>
	public Dialogue createDialogue(Mob owner, int designId)
	{
		JSONObject design = getDesign(designId);
		if (design == null)
		{
			return null;
		}
		string questId = design.ContainsKey("quest") ? design.GetString("quest") : ObjRef.InvalidID;
		Dialogue d = new Dialogue("D" + nextID++, designId, owner != null ? owner.ECSID : ObjRef.InvalidID, questId);
		dialogues[d.DialogueID] = d;
		return d;
	}

	public Dialogue findDialogue(string id)
	{
		Dialogue d = null;
		if (ObjRef.IsIdValid(id))
		{
			dialogues.TryGetValue(id, out d);
		}
		return d;
	}

	public void removeDialogue(string id)
	{
		if (ObjRef.IsIdValid(id))
		{
			dialogues.Remove(id);
		}
	}

	public void save(ES2Writer writer)
	{
		writer.Write(nextID);
		writer.Write(dialogues.Count);
		foreach (Dialogue d in dialogues.Values)
		{
			writer.Write(d.DialogueID);
			writer.Write(d.DesignID);
			writer.Write(d.OwnerID);
			writer.Write(d.QuestID);
		}
	}

	public void load(ES2Reader reader)
	{
		nextID = reader.Read<int>();
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			Dialogue d = new Dialogue(reader.Read<string>(), reader.Read<int>(), reader.Read<string>(), reader.Read<string>());
			dialogues[d.DialogueID] = d;
		}
	}

	public void clearAll()
	{
		dialogues.Clear();
	}
}
