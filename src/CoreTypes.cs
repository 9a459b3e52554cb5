using System;

/// <summary>
/// Several names are aliases: Undead, Player, ZOMBIES and Evil are the zombie camp; ENEMIES and None
/// the human camp, so spawn lists built for them are never empty.
/// </summary>
public enum Camp
{
	Human = 0,
	Zombie = 1,
	Hybrid = 2,
	NeutralFriendly = 3,

	Undead = Zombie,
	Player = Zombie,
	ZOMBIES = Zombie,
	Evil = Zombie,
	ENEMIES = Human,
	None = Human,
}

public enum BioType
{
	Human,
	Zombie,
	Robot,
	Plant,
	Insect,
}

public enum CellHandleType
{
	None,
	Throw,
	Cast,
}

public enum SpeakContent
{
	TurnForm,
	TurnFormAndHasQuest,
}

public enum ActionType
{
	Move,
	Attack,
	Pickup,
	Interact,
	Throw,
}

[Flags]
public enum AttractType
{
	None = 0,
	Light = 1,
	Energy = 2,
	Sound = 4,
}

[Flags]
public enum CollisionType
{
	Actor = 1,
}

public interface IAttractive
{
}

public interface IStackable
{
}

public interface ICanUseFromBag
{
}

public interface IComponentSaver
{
	void save(ES2Writer writer);
	void load(ES2Reader reader);
}

public interface TurnMgrDelegate
{
	void onAdvanceWorldTime();
}

public static class Constants
{
	/// <summary>
	/// One round of world time, the same unit as Design.TICK.
	/// </summary>
	public const int ROUND_TIME = 1000;
}
