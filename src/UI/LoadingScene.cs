using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The "loading" scene: goes on to targetSceneName.
/// </summary>
public class LoadingScene : MonoBehaviour
{
	public static string targetSceneName = "game";

	void Start()
	{
		SceneManager.LoadScene(targetSceneName);
	}
}
