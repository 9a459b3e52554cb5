using UnityEngine;

/// <summary>
/// Main menu scene. The run's saves are deleted when a run ends; GameRunData (talents, scores) and the
/// settings are kept.
/// </summary>
public class Menu : MonoBehaviour
{
	public static void clearSaveData()
	{
		string postfix = SingletonPersistMonoBehaviour<GameLogic>.Instance.profilePostfix;
		ES2.Delete("deepest");
		ES2.Delete("currentDepth");
		ES2.Delete("currentDepth" + postfix);
		ES2.Delete("hero.txt" + postfix);
		ES2.Delete("d_n_q.txt" + postfix);
		ES2.Delete("SaveDataVer");
		for (int depth = 0; depth <= Design.TotalLevel; depth++)
		{
			ES2.Delete("level" + depth + ".txt" + postfix);
		}
	}
}
