public static class ArrayExt
{
	/// <summary>
	/// Sets every element to value.
	/// </summary>
	public static void Fill<T>(this T[] a, T value)
	{
		for (int i = 0; i < a.Length; i++)
		{
			a[i] = value;
		}
	}
}
