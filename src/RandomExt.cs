using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random helpers on top of UnityEngine.Random, so a seeded run repeats. Int(max) excludes max;
/// Int(min, max), IntRange and NormalIntRange include both bounds.
/// </summary>
public static class RandomExt
{
	const int FloatSteps = 1 << 24;

	/// <summary>
	/// In [0, 1).
	/// </summary>
	public static float Float()
	{
		return Random.Range(0, FloatSteps) / (float)FloatSteps;
	}

	public static float Float(float max)
	{
		return Float() * max;
	}

	public static float Float(float min, float max)
	{
		return min + Float() * (max - min);
	}

	public static int Int(int max)
	{
		return Random.Range(0, max);
	}

	public static int Int(int min, int max)
	{
		return Random.Range(min, max + 1);
	}

	public static int IntRange(int min, int max)
	{
		return Random.Range(min, max + 1);
	}

	/// <summary>
	/// Bell-shaped: the mean of three uniform draws, mapped onto min..max.
	/// </summary>
	public static int NormalIntRange(int min, int max)
	{
		float v = (Float() + Float() + Float()) / 3f;
		return min + Mathf.Min(max - min, (int)(v * (max - min + 1)));
	}

	/// <summary>
	/// Index of the weight chosen, or -1 when there is nothing to choose.
	/// </summary>
	public static int chances(params float[] weights)
	{
		if (weights == null) return -1;
		float sum = 0;
		foreach (float w in weights)
		{
			if (w > 0) sum += w;
		}
		if (sum <= 0) return -1;

		float r = Float(sum);
		int last = -1;
		for (int i = 0; i < weights.Length; i++)
		{
			if (weights[i] <= 0) continue;
			last = i;
			r -= weights[i];
			if (r < 0) return i;
		}
		return last;
	}

	public static T element<T>(this T[] a)
	{
		if (a == null || a.Length == 0) return default(T);
		return a[Int(a.Length)];
	}

	public static T element<T>(this List<T> l)
	{
		if (l == null || l.Count == 0) return default(T);
		return l[Int(l.Count)];
	}

	public static void shuffle<T>(List<T> l)
	{
		for (int i = l.Count - 1; i > 0; i--)
		{
			int j = Int(i + 1);
			T t = l[i];
			l[i] = l[j];
			l[j] = t;
		}
	}

	/// <summary>
	/// v changed by a random fraction in [-pct, pct].
	/// </summary>
	public static float variation(this float v, float pct)
	{
		return v * (1f + Float(-pct, pct));
	}

	public static float variation(this int v, float pct)
	{
		return variation((float)v, pct);
	}
}

public static class StringExt
{
	/// <summary>
	/// The translation of a design key, as Design.T.
	/// </summary>
	public static string T(this string key)
	{
		return Design.T(key);
	}
}
