// Stand-in for Unity's Resources and TextAsset: JSON prefabs, text files and blank art/audio placeholders (headless).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Headless;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_Text;

		internal TextAsset(string text)
		{
			m_Text = text;
		}

		public string text
		{
			get { return m_Text; }
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".json", ".txt", ".csv" };

		// <path>.prefab as a GameObject template, else <path>.json|.txt|.csv as a TextAsset, else null.
		public static Object Load(string path)
		{
			path = path.Replace('\\', '/');
			Object r;
			if (cache.TryGetValue(path, out r))
			{
				return r;
			}
			string file = Path.Combine(Player.ResourcesRoot, path);
			if (File.Exists(file + ".prefab"))
			{
				return PrefabLoader.Load(path, file + ".prefab");
			}
			foreach (string ext in textExtensions)
			{
				if (File.Exists(file + ext))
				{
					return cache[path] = new TextAsset(File.ReadAllText(file + ext)) { m_Name = LastSegment(path) };
				}
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		internal static Object Load(string path, Type type)
		{
			if (type != typeof(Sprite) && type != typeof(AudioClip) && type != typeof(Texture2D) && type != typeof(Texture))
			{
				Object o = Load(path);
				return type.IsInstanceOfType(o) ? o : null;
			}
			path = path.Replace('\\', '/');
			string key = type.Name + ":" + path;
			Object r;
			if (!cache.TryGetValue(key, out r))
			{
				// Any path gives a blank placeholder here, cached per type and path, even with no
				// file behind it; Unity's Resources.Load returns null when no asset is found.
				r = type == typeof(Sprite) ? new Sprite() : type == typeof(AudioClip) ? new AudioClip() : (Object)new Texture2D(1, 1);
				r.m_Name = LastSegment(path);
				cache[key] = r;
			}
			return r;
		}

		// One object of the type per file of the folder (name = file name without extension).
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string dir = Path.Combine(Player.ResourcesRoot, path);
			if (!Directory.Exists(dir))
			{
				return found.ToArray();
			}
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
			{
				if (f.EndsWith(".meta"))
				{
					continue;
				}
				Object o = Load(path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(f), systemTypeInstance);
				if (o != null && !found.Contains(o))
				{
					found.Add(o);
				}
			}
			return found.ToArray();
		}

		internal static string LastSegment(string path)
		{
			return path.Substring(path.LastIndexOf('/') + 1);
		}
	}
}
