/// <summary>
/// A closed range, unbounded by default.
/// </summary>
public class RangeValue
{
	public float min = float.NegativeInfinity;
	public float max = float.PositiveInfinity;

	/// <summary>
	/// With min 0 and max 10, Clamp(-3) gives 0 and Clamp(12) gives 10; NaN fails both tests and
	/// comes back unchanged.
	/// </summary>
	public float Clamp(float v)
	{
		if (v < min) return min;
		if (v > max) return max;
		return v;
	}

	public void save(ES2Writer writer)
	{
		writer.Write(min);
		writer.Write(max);
	}

	/// <summary>
	/// Reads min then max, the order save writes them in.
	/// </summary>
	public void load(ES2Reader reader)
	{
		min = reader.Read<float>();
		max = reader.Read<float>();
	}
}
