using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprite cache over Resources.Load, by Resources path (e.g. "Zombie/npc/hero_01").
/// </summary>
public class SpriteMgr
{
	static SpriteMgr instance;

	Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	public static SpriteMgr I
	{
		get
		{
			if (instance == null)
			{
				instance = new SpriteMgr();
			}
			return instance;
		}
	}

	public Sprite getSprite(string path)
	{
		Sprite s;
		// A cached sprite destroyed with its scene compares equal to null and is loaded again.
		if (!sprites.TryGetValue(path, out s) || s == null)
		{
			s = Resources.Load<Sprite>(path);
			sprites[path] = s;
		}
		return s;
	}
}
