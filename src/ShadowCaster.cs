/// <summary>
/// Field of view by recursive shadow casting over the eight octants; cells whose losBlocking is
/// set are seen but stop sight.
/// </summary>
public static class ShadowCaster
{
	/// <summary>
	/// A view distance that covers any floor the generator builds around a viewer.
	/// </summary>
	public const int MAX_DISTANCE = 20;

	static readonly int[,] octants =
	{
		{ 1, 0, 0, -1, -1, 0, 0, 1 },
		{ 0, 1, -1, 0, 0, -1, 1, 0 },
		{ 0, 1, 1, 0, 0, -1, -1, 0 },
		{ 1, 0, 0, 1, -1, 0, 0, -1 },
	};

	/// <summary>
	/// Sets fieldOfView on every cell seen from (x, y) within distance (a rounded circle).
	/// </summary>
	public static void castShadow(int x, int y, Level level, int distance)
	{
		level.map[x + y * level.width()].fieldOfView = true;
		for (int o = 0; o < 8; o++)
		{
			castLight(level, x, y, 1, 1f, 0f, distance, octants[0, o], octants[1, o], octants[2, o], octants[3, o]);
		}
	}

	static void castLight(Level level, int cx, int cy, int row, float start, float end, int radius, int xx, int xy, int yx, int yy)
	{
		if (start < end)
		{
			return;
		}
		int w = level.width();
		int h = level.height();
		float newStart = 0f;
		for (int j = row; j <= radius; j++)
		{
			bool blocked = false;
			int dy = -j;
			for (int dx = -j; dx <= 0; dx++)
			{
				float lSlope = (dx - 0.5f) / (dy + 0.5f);
				float rSlope = (dx + 0.5f) / (dy - 0.5f);
				if (start < rSlope)
				{
					continue;
				}
				if (end > lSlope)
				{
					break;
				}
				int X = cx + dx * xx + dy * xy;
				int Y = cy + dx * yx + dy * yy;
				bool inMap = X >= 0 && Y >= 0 && X < w && Y < h;
				if (inMap && dx * dx + dy * dy <= radius * radius + radius)
				{
					level.map[X + Y * w].fieldOfView = true;
				}
				bool opaque = !inMap || level.map[X + Y * w].losBlocking;
				if (blocked)
				{
					if (opaque)
					{
						newStart = rSlope;
						continue;
					}
					blocked = false;
					start = newStart;
				}
				else if (opaque && j < radius)
				{
					blocked = true;
					castLight(level, cx, cy, j + 1, start, lSlope, radius, xx, xy, yx, yy);
					newStart = rSlope;
				}
			}
			if (blocked)
			{
				break;
			}
		}
	}
}
