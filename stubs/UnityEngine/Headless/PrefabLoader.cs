// Builds prefab templates from the JSON .prefab files under Resources (headless stand-in for Unity's prefab assets).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Headless
{
	internal static class PrefabLoader
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		sealed class Ctx
		{
			internal string path;
			internal GameObject root;
			internal readonly List<(Component, JObject)> binds = new List<(Component, JObject)>();
		}

		internal static GameObject Load(string path, string file)
		{
			Ctx ctx = new Ctx { path = path };
			JObject json;
			try
			{
				json = JObject.Parse(File.ReadAllText(file));
			}
			catch (Exception e)
			{
				throw new InvalidDataException("Prefab '" + path + "': " + e.Message, e);
			}
			ctx.root = Build(json, null, Resources.LastSegment(path), ctx);
			Resources.cache[path] = ctx.root;
			try
			{
				foreach ((Component c, JObject entry) in ctx.binds)
				{
					Bind(c, entry, ctx);
				}
			}
			catch
			{
				Resources.cache.Remove(path);
				throw;
			}
			return ctx.root;
		}

		static GameObject Build(JObject j, Transform parent, string defaultName, Ctx ctx)
		{
			List<JObject> entries = j["components"]?.Children<JObject>().ToList() ?? new List<JObject>();
			GameObject go = new GameObject((string)j["name"] ?? defaultName, entries.Any(e => (string)e["type"] == "UnityEngine.RectTransform"));
			go.m_Active = (bool?)j["active"] ?? true;
			if (parent != null)
			{
				go.m_Transform.m_Parent = parent;
				parent.children.Add(go.m_Transform);
			}
			foreach (JObject e in entries)
			{
				Type t = TypeOf((string)e["type"], ctx);
				if (!typeof(Component).IsAssignableFrom(t))
				{
					throw Error(ctx, "'" + t.FullName + "' is not a component");
				}
				Component c = go.m_Transform;
				if (!(c is Transform && typeof(Transform).IsAssignableFrom(t)))
				{
					c = (Component)Serial.New(t);
					Serial.InitDefaults(c);
					go.Attach(c);
				}
				ctx.binds.Add((c, e));
			}
			foreach (JObject child in j["children"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
			{
				Build(child, go.m_Transform, "GameObject", ctx);
			}
			return go;
		}

		static Exception Error(Ctx ctx, string message)
		{
			return new InvalidDataException("Prefab '" + ctx.path + "': " + message);
		}

		static Type TypeOf(string name, Ctx ctx)
		{
			Type t = null;
			if (name != null && !types.TryGetValue(name, out t))
			{
				t = Type.GetType(name + ", Assembly-CSharp") ?? AppDomain.CurrentDomain.GetAssemblies()
					.Select(a => a.GetType(name, false)).FirstOrDefault(x => x != null);
				if (t != null)
				{
					types[name] = t;
				}
			}
			if (t == null)
			{
				throw Error(ctx, "unknown type '" + name + "'");
			}
			return t;
		}

		// A serialized field, or a settable property of an engine component (sprite, color, text, localPosition...).
		static void Bind(Component c, JObject entry, Ctx ctx)
		{
			Type type = c.GetType();
			foreach (JProperty p in entry.Properties())
			{
				if (p.Name == "type")
				{
					continue;
				}
				FieldInfo f = FindField(type, p.Name);
				PropertyInfo prop = f == null ? type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public) : null;
				if (f != null && Serial.IsSerialized(f))
				{
					f.SetValue(c, Convert(p.Value, f.FieldType, ctx));
				}
				else if (prop != null && prop.CanWrite && prop.DeclaringType.Namespace != null && prop.DeclaringType.Namespace.StartsWith("UnityEngine"))
				{
					// Runs the property's setter, so its side effects apply (a "volume" key on an
					// AudioSource is clamped to 0..1); Unity deserializes into stored data without
					// calling C# setters.
					prop.SetValue(c, Convert(p.Value, prop.PropertyType, ctx));
				}
				else
				{
					// An unknown key throws here, whereas Unity's deserialization silently drops
					// data that matches no serialized field.
					throw Error(ctx, type.FullName + " has no serialized field '" + p.Name + "'");
				}
			}
		}

		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null)
				{
					return f;
				}
			}
			return null;
		}

		static object Convert(JToken tok, Type t, Ctx ctx)
		{
			if (tok.Type == JTokenType.Null)
			{
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return Reference((string)tok, t, ctx);
			}
			if (t.IsArray || Serial.IsList(t))
			{
				Type et = Serial.Element(t);
				List<object> items = tok.Children().Select(x => Convert(x, et, ctx)).ToList();
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(et, items.Count);
					for (int i = 0; i < items.Count; i++)
					{
						a.SetValue(items[i], i);
					}
					return a;
				}
				IList l = (IList)Activator.CreateInstance(t);
				items.ForEach(x => l.Add(x));
				return l;
			}
			object math = MathValue(tok, t);
			if (math != null)
			{
				return math;
			}
			if (tok is JObject jo && t.IsClass && t != typeof(string))
			{
				object o = Serial.New(t);
				Serial.InitDefaults(o);
				foreach (JProperty p in jo.Properties())
				{
					FieldInfo f = FindField(t, p.Name);
					if (f == null || !Serial.IsSerialized(f))
					{
						throw Error(ctx, t.FullName + " has no serialized field '" + p.Name + "'");
					}
					f.SetValue(o, Convert(p.Value, f.FieldType, ctx));
				}
				return o;
			}
			return tok.ToObject(t, JsonUtility.Serializer);
		}

		// Vectors as [x,y,z] or {"x":..}; colors as [r,g,b,a] or {"r":..} (alpha defaults to 1);
		// a quaternion as Euler degrees [x,y,z] or {"x","y","z","w"}.
		static object MathValue(JToken tok, Type t)
		{
			if (t != typeof(Vector2) && t != typeof(Vector3) && t != typeof(Color) && t != typeof(Quaternion))
			{
				return null;
			}
			JArray a = tok as JArray;
			Func<int, string, float, float> v = (i, k, d) => a != null ? (i < a.Count ? (float)a[i] : d) : ((float?)tok[k] ?? d);
			if (t == typeof(Vector2))
			{
				return new Vector2(v(0, "x", 0), v(1, "y", 0));
			}
			if (t == typeof(Vector3))
			{
				return new Vector3(v(0, "x", 0), v(1, "y", 0), v(2, "z", 0));
			}
			if (t == typeof(Color))
			{
				return new Color(v(0, "r", 0), v(1, "g", 0), v(2, "b", 0), v(3, "a", 1));
			}
			if (a != null && a.Count == 3)
			{
				return Quaternion.Euler(new Vector3(v(0, "", 0), v(1, "", 0), v(2, "", 0)));
			}
			return new Quaternion(v(0, "x", 0), v(1, "y", 0), v(2, "z", 0), v(3, "w", 1));
		}

		// "#child/path[:Type]" inside this prefab ("#" = root); otherwise a Resources path.
		static Object Reference(string s, Type t, Ctx ctx)
		{
			if (string.IsNullOrEmpty(s))
			{
				return null;
			}
			Object r;
			if (s[0] == '#')
			{
				string p = s.Substring(1);
				int colon = p.IndexOf(':');
				Type want = colon >= 0 ? TypeOf(p.Substring(colon + 1), ctx) : t;
				if (colon >= 0)
				{
					p = p.Substring(0, colon);
				}
				Transform tr = p.Length == 0 ? ctx.root.m_Transform : ctx.root.m_Transform.Find(p);
				if (tr == null)
				{
					throw Error(ctx, "no child '" + p + "' for '" + s + "'");
				}
				r = want == typeof(GameObject) ? tr.m_GameObject : want == typeof(Object) ? tr.m_GameObject : tr.m_GameObject.Get(want);
			}
			else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				GameObject go = Resources.Load(s) as GameObject;
				r = go == null ? null : t == typeof(GameObject) ? go : (Object)go.Get(t);
			}
			else
			{
				r = Resources.Load(s, t);
			}
			if (r == null || !t.IsInstanceOfType(r))
			{
				throw Error(ctx, "cannot resolve '" + s + "' as " + t.Name);
			}
			return r;
		}
	}
}
