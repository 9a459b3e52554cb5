/*
 * Static helpers for setting sorting layers, visibility and sprite alpha, combining bool arrays,
 * and making uniform or weighted random picks.
 */
using UnityEngine;

namespace Evlarix
{
public class Utils : MonoBehaviour
{
	public static void setSortingLayerFor3DObject(GameObject obj, string sortingLayerName) {
		obj.GetComponent<Renderer>().sortingLayerName = sortingLayerName;
	}

	/// <summary>
	/// The length comes from a, so b and a passed result must be at least that long; pass null to
	/// get a new array.
	/// </summary>
	public static bool[] ArrayOr(bool[] a, bool[] b, bool[] result)
	{
		int length = a.Length;
		if (result == null) {
			result = new bool[length];
		}

		for (int i = 0; i < length; i++) {
			result[i] = a[i] || b[i];
		}
		
		return result;
	}

	public static void setVisibility(GameObject obj, bool isEnabled)
	{
		// Inactive children are included, and renderers are changed before canvases.
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);
		if (renderers == null) {
			return;
		}

		foreach (Renderer renderer in renderers) {
			renderer.enabled = isEnabled;
		}

		Canvas[] canvases = obj.GetComponentsInChildren<Canvas>(true);
		if (canvases == null) {
			return;
		}

		foreach (Canvas canvas in canvases) {
			canvas.enabled = isEnabled;
		}
	}

	public static T randomEnum<T>() {
		System.Array arr = System.Enum.GetValues(typeof(T));
		var val = (T)arr.GetValue(Random.Range(0, arr.Length));
		return val;
	}

	/// <summary>
	/// Example: weights (1, 3) give sum 4; a roll of 2.5 passes index 0 (1 is not above 2.5) and
	/// stops at index 1 (4 &gt; 2.5). A roll equal to the sum exceeds no total and returns 0.
	/// </summary>
	public static int randomChoose(params float[] possibilities)
	{
		if (possibilities == null || possibilities.Length == 0)
			return -1;

		float sum = 0;
		foreach (float poss in possibilities)
			sum += poss;

		float randomvalue = Random.Range(0f, sum);
		int idx = 0;
		float cumulated = 0;

		for (int i = 0; i < possibilities.Length; i++)
		{
			cumulated += possibilities[i];
			if (cumulated > randomvalue) {
				idx = i;
				break;
			}
		}

		return idx;
	}

	/// <summary>
	/// The upper bound is exclusive: weights (2, 1) map rolls 0 and 1 to index 0 and roll 2 to
	/// index 1.
	/// </summary>
	public static int randomChoose(params int[] possibilities)
	{
		int sum = 0;
		foreach (int poss in possibilities)
			sum += poss;

		int randomvalue = Random.Range(0, sum);
		int idx = 0;
		int cumulated = 0;

		for (int i = 0; i < possibilities.Length; i++)
		{
			cumulated += possibilities[i];
			if (cumulated > randomvalue) {
				idx = i;
				break;
			}
		}

		return idx;
	}

	/// <summary>
	/// Color is a struct, so it is copied, changed, and assigned back.
	/// </summary>
	public static void setAlpha(SpriteRenderer sr, float alpha) {
		Color c = sr.color;
		c.a = alpha;
		sr.color = c;
	}
}
}
