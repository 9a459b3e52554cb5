using UnityEngine;

/// <summary>
/// A condition under an equipment effect; the base one always holds and adds no text.
/// </summary>
public class EquipEffectCondition : MonoBehaviour
{
	public virtual bool MeetCondition()
	{
		return true;
	}

	public virtual string GetFullDesc()
	{
		return string.Empty;
	}
}
