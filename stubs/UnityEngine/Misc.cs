// Stand-in for Unity's Time, Application, Debug, PlayerPrefs, ScriptableObject and serialization attributes (headless).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string header)
		{
			this.header = header;
		}
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string menuName { get; set; }
	}

	public static class Time
	{
		public static float deltaTime
		{
			get { return Runtime.DeltaTime; }
		}

		public static float time
		{
			get { return (float)Runtime.time; }
		}
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get { return Player.DataPath; }
		}

		public static string version
		{
			// This stub returns a fixed value, whereas Unity returns the version set in the
			// project's player settings.
			get { return "1.0"; }
		}

		public static int targetFrameRate { get; set; } = -1;
	}

	// Log and LogWarning go to log.txt in the data folder; LogError and LogException also to stderr and Player.Errors.
	public static class Debug
	{
		static StreamWriter log;
		static string logPath;

		public static void Log(object message)
		{
			Write(Str(message));
		}

		public static void LogWarning(object message)
		{
			Write("Warning: " + Str(message));
		}

		public static void LogError(object message)
		{
			Error(Str(message));
		}

		public static void LogException(Exception exception)
		{
			Error(exception.ToString());
		}

		static string Str(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		static void Error(string s)
		{
			Player.ErrorCount++;
			Player.Errors.Add(s);
			Console.Error.WriteLine(s);
			Write("Error: " + s);
		}

		static void Write(string s)
		{
			string path = Path.Combine(Player.DataPath, "log.txt");
			if (log == null || path != logPath)
			{
				log?.Dispose();
				log = new StreamWriter(path, true) { AutoFlush = true };
				logPath = path;
			}
			log.WriteLine(s);
		}

		internal static void Close()
		{
			log?.Dispose();
			log = null;
		}
	}

	// Kept in memory; Save() writes PlayerPrefs.json under persistentDataPath.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string loadedFrom;

		static string FilePath
		{
			get { return Path.Combine(Player.DataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, object> Prefs
		{
			get
			{
				string file = FilePath;
				if (prefs == null || loadedFrom != file)
				{
					prefs = new Dictionary<string, object>();
					loadedFrom = file;
					if (File.Exists(file))
					{
						foreach (KeyValuePair<string, JToken> kv in JObject.Parse(File.ReadAllText(file)))
						{
							prefs[kv.Key] = kv.Value.Type == JTokenType.Integer ? (object)(int)kv.Value : (float)kv.Value;
						}
					}
				}
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is float f ? f : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Prefs[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Prefs[key] = value;
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
		}

		internal static void Unload()
		{
			prefs = null;
		}
	}

	public class ScriptableObject : Object
	{
		// Awake and OnEnable run at creation, as in Unity.
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T so = (T)Serial.New(typeof(T));
			Serial.InitDefaults(so);
			Messages m = Messages.For(typeof(T));
			Runtime.Send(so, m.Awake);
			Runtime.Send(so, m.OnEnable);
			return so;
		}
	}
}
