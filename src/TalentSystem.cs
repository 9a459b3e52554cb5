using UnityEngine;

/// <summary>
/// Holds the talent tree. The first use in any scene creates it from the prefab
/// Resources/Talents/TalentSystem, kept across scene loads; the order of talents is fixed, since
/// GameRunData saves one flag per index.
/// </summary>
public class TalentSystem : MonoBehaviour
{
	public const string PrefabPath = "Talents/TalentSystem";

	static TalentSystem instance;

	public Talent[] talents = new Talent[0];

	public static TalentSystem Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<TalentSystem>();
			}
			if (instance == null)
			{
				GameObject prefab = Resources.Load(PrefabPath) as GameObject;
				GameObject obj = Instantiate(prefab);
				obj.name = prefab.name;
				DontDestroyOnLoad(obj);
				instance = obj.GetComponent<TalentSystem>();
			}
			return instance;
		}
	}
}
