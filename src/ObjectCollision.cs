using UnityEngine;

/// <summary>
/// What an object is (collisionType) and what it blocks (collideMask).
/// </summary>
public class ObjectCollision : MonoBehaviour
{
	[EnumFlagAttribute]
	public CollisionType collisionType = CollisionType.Actor;
	[EnumFlagAttribute]
	public CollisionType collideMask = CollisionType.Actor;

	public bool CollideWith(ObjectCollision other)
	{
		if (other == null) return false;
		return (collideMask & other.collisionType) != 0;
	}

	public bool CollideWith(CollisionType type)
	{
		return (collideMask & type) != 0;
	}
}

/// <summary>
/// Marks an enum field as a flag mask for the inspector.
/// </summary>
public class EnumFlagAttribute : PropertyAttribute
{
}
