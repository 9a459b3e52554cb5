// Stand-in for Unity's Component, Behaviour and MonoBehaviour (headless).
using System;
using System.Collections;
using UnityEngine.Headless;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject?.m_Transform; }
		}

		internal override string GetName()
		{
			return m_GameObject != null ? m_GameObject.m_Name : m_Name;
		}

		internal override void SetName(string value)
		{
			if (m_GameObject != null)
			{
				m_GameObject.m_Name = value;
			}
			else
			{
				m_Name = value;
			}
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		/// <summary>
		/// Checks this object's own components even when it is inactive and skips only inactive
		/// children, whereas Unity returns a component only from an active object.
		/// </summary>
		public Component GetComponentInChildren(Type t)
		{
			return m_GameObject.FindInChildren(t);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.m_Parent)
			{
				T c = t.m_GameObject.GetComponent<T>();
				if ((object)c != null)
				{
					return c;
				}
			}
			return default(T);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField]
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				if (this is MonoBehaviour b)
				{
					Runtime.EnabledChanged(b);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enabledCalled, started, startQueued;
		Messages msgs;

		internal Messages Msgs
		{
			get { return msgs ?? (msgs = Messages.For(GetType())); }
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Runtime.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.done = true;
			}
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
