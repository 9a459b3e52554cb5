// Stand-in for Unity's Object: identity, destroyed-equals-null, Instantiate, Destroy, Find (headless).
using System;
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		/// <summary>
		/// Ids here count up from 1 in creation order; Unity gives objects made at run time
		/// negative ids, so only equality of ids carries over, not their sign or order.
		/// </summary>
		internal readonly int instanceId = ++nextId;
		internal string m_Name = "";
		internal bool destroyed;
		internal bool destroyPending;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return m_Name;
		}

		internal virtual void SetName(string value)
		{
			m_Name = value;
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if ((object)o == null && other != null)
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public static implicit operator bool(Object o)
		{
			return (object)o != null && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null, bn = (object)b == null;
			if (an && bn)
			{
				return true;
			}
			if (an)
			{
				return b.destroyed;
			}
			if (bn)
			{
				return a.destroyed;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return Cloner.Instantiate(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Cloner.Instantiate(original, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Runtime.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject.dontDestroy = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			return all.Length > 0 ? (T)all[0] : null;
		}

		// Components on active scene objects (disabled components included); prefab templates never.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			if (type == typeof(GameObject))
			{
				foreach (GameObject go in Runtime.objects)
				{
					if (!go.destroyed && go.activeInHierarchy)
					{
						found.Add(go);
					}
				}
				return found.ToArray();
			}
			foreach (GameObject go in Runtime.objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}
	}
}
