using UnityEngine;
using DG.Tweening;

/// <summary>
/// Plays mood stings as one-shot BGM.
/// </summary>
public class AudioMoodManager : MonoBehaviour {
	///地下城裡有宣告新怪物出現時（如 遇到 XXX）
	///或者 BOSS 戰時
///Mood bg sting 1 – 21

	private static float intervalToPlayBg;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static void playBgOnStart(){
		//mood sting: 1~21, prefix: "mood sting "  
		AudioManager.Instance.StopBGM();
		playBgRandomlyOnce();
	}

	public static void playBgOnEvent(){
		AudioManager.Instance.StopBGM();
		playBgRandomlyOnce();
	}

	public static void playBgRandomlyOnce(){
		// Assumes RandomExt.IntRange returns 1–21 to match the clip names "mood sting 1"…"mood
		// sting 21"; a missing name throws. With looping false, the sting plays once.
		AudioManager.Instance.PlayBGM("mood sting "+RandomExt.IntRange(1,21), false);
	}
}
