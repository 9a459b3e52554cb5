// Stand-in for Easy Save 2: each identifier is a file under Application.persistentDataPath holding a JSON array of the values written, in order.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ES2
{
	internal static readonly JsonSerializer Json = JsonSerializer.Create(new JsonSerializerSettings());

	/// <summary>
	/// Replaces the whole file with one value; Easy Save 2 with a tag in the identifier keeps the
	/// file's other tags.
	/// </summary>
	public static void Save<T>(T value, string identifier)
	{
		JArray values = new JArray();
		values.Add(ToToken(value));
		WriteFile(identifier, values);
	}

	public static T Load<T>(string identifier)
	{
		return ReadFile(identifier)[0].ToObject<T>(Json);
	}

	public static bool Exists(string identifier)
	{
		return File.Exists(PathOf(identifier));
	}

	public static void Delete(string identifier)
	{
		File.Delete(PathOf(identifier));
	}

	/// <summary>
	/// The whole identifier becomes a file name, so a "?tag=" part in Easy Save 2 style is not
	/// split off as a tag.
	/// </summary>
	static string PathOf(string identifier)
	{
		return Path.Combine(Application.persistentDataPath, identifier);
	}

	internal static JToken ToToken(object value)
	{
		return value == null ? JValue.CreateNull() : JToken.FromObject(value, Json);
	}

	internal static void WriteFile(string identifier, JArray values)
	{
		string path = PathOf(identifier);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, values.ToString(Formatting.None));
	}

	internal static JArray ReadFile(string identifier)
	{
		using (JsonTextReader reader = new JsonTextReader(new StreamReader(PathOf(identifier))) { DateParseHandling = DateParseHandling.None })
			return JArray.Load(reader);
	}
}

public class ES2Writer : IDisposable
{
	readonly string identifier;
	readonly JArray values = new JArray();

	ES2Writer(string identifier)
	{
		this.identifier = identifier;
	}

	public static ES2Writer Create(string identifier)
	{
		return new ES2Writer(identifier);
	}

	public void Write<T>(T value)
	{
		values.Add(ES2.ToToken(value));
	}

	// Nothing reaches the file before Save.
	public void Save()
	{
		ES2.WriteFile(identifier, values);
	}

	public void Dispose()
	{
	}
}

public class ES2Reader : IDisposable
{
	readonly JArray values;
	int next;

	ES2Reader(JArray values)
	{
		this.values = values;
	}

	public static ES2Reader Create(string identifier)
	{
		return new ES2Reader(ES2.ReadFile(identifier));
	}

	public T Read<T>()
	{
		if (next >= values.Count) throw new EndOfStreamException("ES2Reader: no more values to read");
		return values[next++].ToObject<T>(ES2.Json);
	}

	public List<T> ReadList<T>()
	{
		return Read<List<T>>();
	}

	public T[] ReadArray<T>()
	{
		return Read<T[]>();
	}

	public void Dispose()
	{
	}
}
