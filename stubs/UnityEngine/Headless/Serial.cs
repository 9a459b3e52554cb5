// Unity's serialized-field rules for the headless stand-in: field sets, default filling, Instantiate cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Headless
{
	internal static class Serial
	{
		static readonly Dictionary<(Type, bool), FieldInfo[]> cache = new Dictionary<(Type, bool), FieldInfo[]>();

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && IsSerializable(f.FieldType)
				&& (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(SerializeField), false));
		}

		internal static bool IsSerializable(Type t)
		{
			if (IsList(t) || t.IsArray)
			{
				Type e = Element(t);
				return e != null && !IsList(e) && !e.IsArray && IsSerializable(e);
			}
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| !t.IsAbstract && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t)
				&& t.IsDefined(typeof(SerializableAttribute), false);
		}

		internal static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		internal static Type Element(Type t)
		{
			return t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null) : t.GetGenericArguments()[0];
		}

		// Serialized fields through the base types; engineFields=false stops at UnityEngine types (JsonUtility).
		internal static FieldInfo[] Fields(Type type, bool engineFields)
		{
			FieldInfo[] r;
			if (cache.TryGetValue((type, engineFields), out r))
			{
				return r;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (!engineFields && t != type && t.Namespace != null && t.Namespace.StartsWith("UnityEngine"))
				{
					break;
				}
				int at = 0;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (IsSerialized(f))
					{
						list.Insert(at++, f);
					}
				}
			}
			return cache[(type, engineFields)] = list.ToArray();
		}

		internal static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// As Unity's deserializer: null serialized strings, arrays, lists and [Serializable] classes get empty values.
		internal static void InitDefaults(object o, int depth = 0)
		{
			foreach (FieldInfo f in Fields(o.GetType(), true))
			{
				Type t = f.FieldType;
				if (f.GetValue(o) != null || t.IsValueType || typeof(Object).IsAssignableFrom(t))
				{
					continue;
				}
				if (t == typeof(string))
				{
					f.SetValue(o, "");
				}
				else if (t.IsArray)
				{
					f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				}
				else if (IsList(t))
				{
					f.SetValue(o, Activator.CreateInstance(t));
				}
				else if (depth < 7)
				{
					object v = New(t);
					InitDefaults(v, depth + 1);
					f.SetValue(o, v);
				}
			}
		}

		internal static void CopyFields(object src, object dst, Func<Object, Object> remap)
		{
			foreach (FieldInfo f in Fields(src.GetType(), true))
			{
				f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, remap));
			}
		}

		static object Copy(object v, Type t, Func<Object, Object> remap)
		{
			if (v == null || t.IsValueType || t == typeof(string))
			{
				return v;
			}
			if (v is Object o)
			{
				return remap(o);
			}
			if (t.IsArray)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					n.SetValue(Copy(a.GetValue(i), t.GetElementType(), remap), i);
				}
				return n;
			}
			if (IsList(t))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					l.Add(Copy(e, Element(t), remap));
				}
				return l;
			}
			object c = New(t);
			CopyFields(v, c, remap);
			return c;
		}
	}

	internal static class Cloner
	{
		internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
		{
			if ((object)original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
			if (src == null)
			{
				// Unity's Instantiate also clones other objects, such as ScriptableObjects, but
				// this stub clones only game objects and components and throws for anything else.
				throw new NotSupportedException("Instantiate of " + original.GetType().Name + " is not supported");
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = Clone(src, null, map);
			root.m_Name = src.m_Name + "(Clone)";
			Transform rt = root.m_Transform;
			rt.m_LocalPosition = position ?? src.m_Transform.position;
			rt.m_LocalRotation = rotation ?? src.m_Transform.rotation;
			Func<Object, Object> remap = o => map.TryGetValue(o, out Object c) ? c : o;
			foreach (KeyValuePair<Object, Object> kv in map)
			{
				if (kv.Key is Component && !(kv.Key is Transform))
				{
					Serial.CopyFields(kv.Key, kv.Value, remap);
				}
			}
			RegisterTree(root);
			Runtime.Activate(root);
			return (T)map[original];
		}

		static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.m_Name, src.m_Transform is RectTransform);
			go.m_Active = src.m_Active;
			Transform s = src.m_Transform, t = go.m_Transform;
			t.m_LocalPosition = s.m_LocalPosition;
			t.m_LocalRotation = s.m_LocalRotation;
			t.m_LocalScale = s.m_LocalScale;
			map[src] = go;
			map[s] = t;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.children.Add(t);
			}
			foreach (Component c in src.components)
			{
				if (!(c is Transform))
				{
					Component n = (Component)Serial.New(c.GetType());
					go.Attach(n);
					map[c] = n;
				}
			}
			foreach (Transform child in s.children)
			{
				Clone(child.m_GameObject, t, map);
			}
			return go;
		}

		static void RegisterTree(GameObject go)
		{
			Runtime.Register(go);
			foreach (Transform child in go.m_Transform.children)
			{
				RegisterTree(child.m_GameObject);
			}
		}
	}
}
