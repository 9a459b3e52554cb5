// Stand-in for Unity's GameObject: components, activation, lookup (headless).
using System;
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_Active = true;
		internal bool isScene;
		internal bool dontDestroy;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
			Runtime.Register(this);
		}

		// A template (prefab) or clone object: not in the scene until registered.
		internal GameObject(string name, bool rect)
		{
			m_Name = name;
			Attach(rect ? new RectTransform() : new Transform());
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_Active)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_Active == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			m_Active = value;
			Runtime.ActiveChanged(this, was);
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			components.Add(c);
			if (c is Transform t)
			{
				m_Transform = t;
			}
		}

		internal Component Get(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t)
				{
					return t;
				}
			}
			return default(T);
		}

		/// <summary>
		/// Returns a component of this object even when it is inactive, unlike Unity, which returns
		/// one only from an active object.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		// Depth-first, self first. The root is always searched; a child whose own active flag is off
		// is skipped with its subtree unless includeInactive.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, found, includeInactive);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
		{
			foreach (Component c in go.components)
			{
				if (c is T t)
				{
					found.Add(t);
				}
			}
			foreach (Transform child in go.m_Transform.children)
			{
				if (includeInactive || child.m_GameObject.m_Active)
				{
					Collect(child.m_GameObject, found, includeInactive);
				}
			}
		}

		internal Component FindInChildren(Type type)
		{
			Component c = Get(type);
			if (c != null)
			{
				return c;
			}
			foreach (Transform child in m_Transform.children)
			{
				if (child.m_GameObject.m_Active && (c = child.m_GameObject.FindInChildren(type)) != null)
				{
					return c;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Serial.New(componentType);
			Serial.InitDefaults(c);
			Attach(c);
			if (isScene)
			{
				Runtime.RegisterComponent(c);
				if (c is MonoBehaviour b && activeInHierarchy)
				{
					Runtime.AwakeAndEnable(b);
				}
			}
			return c;
		}

		// Active scene objects only.
		public static GameObject Find(string name)
		{
			// Compares the whole name only; Unity also treats a name containing '/' as a path
			// through the hierarchy.
			foreach (GameObject go in Runtime.objects)
			{
				if (!go.destroyed && go.m_Name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}
	}
}
