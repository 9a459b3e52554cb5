using UnityEngine;

/// <summary>
/// Instance is the first existing object of T, looked up lazily.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}

/// <summary>
/// Keeps one instance across scene loads; a later copy destroys itself in Awake.
/// </summary>
public class SingletonPersistMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
	protected virtual void Awake()
	{
		if (instance == null)
		{
			instance = this as T;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}
}
