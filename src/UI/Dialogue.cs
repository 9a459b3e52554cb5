using I2.Loc;
using QuestSystem;

/// <summary>
/// A dialogue given to one NPC (or to no one, for speech bubbles), made from a dialogue design of
/// DialogManager. Texts may hold tokens that parse fills in: {NAME} the NPC, {TARGET} its kill
/// target, {TYPE} the kind of that target, {NUM} the number to kill, {PRICE} its hire price, {HERO}
/// the hero's code name, and from its quest {ITEM} and {AMOUNT} to collect, and {TARGET} and {TYPE}
/// once the target is gone.
/// </summary>
public class Dialogue
{
	string dialogueID;
	int designID;
	string ownerID;

	public Dialogue(string id, int designId, string ownerId, string questId)
	{
		dialogueID = id;
		designID = designId;
		ownerID = ownerId;
		QuestID = questId;
	}

	public string DialogueID
	{
		get { return dialogueID; }
	}

	public int DesignID
	{
		get { return designID; }
	}

	public string OwnerID
	{
		get { return ownerID; }
	}

	/// <summary>
	/// The quest design id until the owner's quest is created, then that quest's id.
	/// </summary>
	public string QuestID { get; set; }

	public static implicit operator bool(Dialogue d)
	{
		return d != null;
	}

	public static string parse(Mob sourceMob, LocalizedString text)
	{
		return parse(sourceMob, text.ToString());
	}

	public static string parse(Mob sourceMob, string text)
	{
		string s = text ?? string.Empty;
		if (sourceMob != null)
		{
			s = replace(s, "{NAME}", () => Design.T(sourceMob.displayName));
			s = replace(s, "{NUM}", () => sourceMob.QuestEnemiesKillNum.ToString());
			s = replace(s, "{PRICE}", () => sourceMob.getHirePrice().ToString());
			Character target = sourceMob.QuestKillTarget.Ref();
			if (target != null)
			{
				s = replace(s, "{TARGET}", () => Design.T(target.displayName));
				s = replace(s, "{TYPE}", () => Design.T(target.name));
			}
		}
		return replace(s, "{HERO}", () => GameRunData.Instance.GetHeroCodeName());
	}

	/// <summary>
	/// Fills the tokens that come from the quest's objectives.
	/// </summary>
	public static string parseQuest(Quest quest, string text)
	{
		string s = text ?? string.Empty;
		if (quest == null)
		{
			return s;
		}
		foreach (QuestObjective o in quest.objectives)
		{
			ObjectiveCollection collection = o as ObjectiveCollection;
			if (collection != null)
			{
				s = replace(s, "{ITEM}", () => Design.T(collection.ItemTypeName));
				s = replace(s, "{AMOUNT}", () => collection.CollectionAmount.ToString());
			}
			ObjectiveTargetKill kill = o as ObjectiveTargetKill;
			if (kill != null)
			{
				s = replace(s, "{TARGET}", () => Design.T(kill.targetName));
			}
			ObjectiveEnemiesKill enemies = o as ObjectiveEnemiesKill;
			if (enemies != null)
			{
				s = replace(s, "{TYPE}", () => Design.T(enemies.EnemyTypeName));
			}
		}
		return s;
	}

	static string replace(string s, string token, System.Func<string> value)
	{
		return s.Contains(token) ? s.Replace(token, value()) : s;
	}
}
