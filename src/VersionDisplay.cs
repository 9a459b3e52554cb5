using UnityEngine;
using UnityEngine.UI;

public class VersionDisplay : MonoBehaviour {

	/// <summary>
	/// Application.version is the build's version string, so this shows e.g. "v1.2".
	/// </summary>
	void Start () {
		// Yeah, so it's called "Version" but really it just needs to change with each app-store release.
		GetComponent<Text>().text = "v" + Application.version;
	}
	
	void Update () {
		
	}
}
