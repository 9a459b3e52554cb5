/// <summary>
/// Breadth-first search over the 8-connected grid of the current level (row-major cells).
/// </summary>
public static class PathFinder
{
	static readonly int[] dirX = { 1, -1, 0, 0, 1, 1, -1, -1 };
	static readonly int[] dirY = { 0, 0, 1, -1, 1, -1, 1, -1 };

	static int width;
	static int height;
	static int[] distance;
	static int[] queue;

	public static void init(int w, int h)
	{
		width = w;
		height = h;
		distance = new int[w * h];
		queue = new int[w * h];
	}

	/// <summary>
	/// Distances from start over passable cells; start itself is always taken. When stopNextTo is
	/// a cell, the search ends at the first cell beside it (the nearest one) and returns it.
	/// </summary>
	static int search(int start, bool[] passable, int stopNextTo)
	{
		for (int i = 0; i < distance.Length; i++)
		{
			distance[i] = -1;
		}
		int head = 0;
		int tail = 0;
		distance[start] = 0;
		queue[tail++] = start;
		while (head < tail)
		{
			int c = queue[head++];
			if (stopNextTo >= 0 && System.Math.Max(System.Math.Abs(c % width - stopNextTo % width), System.Math.Abs(c / width - stopNextTo / width)) == 1)
			{
				return c;
			}
			for (int d = 0; d < 8; d++)
			{
				int n = neighbour(c, d);
				if (n >= 0 && distance[n] < 0 && passable[n])
				{
					distance[n] = distance[c] + 1;
					queue[tail++] = n;
				}
			}
		}
		return -1;
	}

	// The neighbour of c in direction d, or -1 off the grid.
	static int neighbour(int c, int d)
	{
		int nx = c % width + dirX[d];
		int ny = c / width + dirY[d];
		return nx < 0 || ny < 0 || nx >= width || ny >= height ? -1 : nx + ny * width;
	}

	static bool valid(int cell)
	{
		return cell >= 0 && cell < width * height;
	}

	/// <summary>
	/// The next cell on a shortest path from from to to, or -1. to need not be passable.
	/// </summary>
	public static int getStep(int from, int to, bool[] passable)
	{
		if (from == to || !valid(from) || !valid(to))
		{
			return -1;
		}
		return search(to, passable, from);
	}

	/// <summary>
	/// A passable neighbour of cur that lies further (by walking distance) from from, or -1.
	/// </summary>
	public static int getStepBack(int cur, int from, bool[] passable)
	{
		if (!valid(cur) || !valid(from))
		{
			return -1;
		}
		search(from, passable, -1);
		int best = -1;
		int bestDist = distance[cur];
		if (bestDist < 0)
		{
			return -1;
		}
		for (int d = 0; d < 8; d++)
		{
			int n = neighbour(cur, d);
			if (n >= 0 && passable[n] && distance[n] > bestDist)
			{
				best = n;
				bestDist = distance[n];
			}
		}
		return best;
	}
}
