// Stand-in for Unity's Transform and RectTransform: hierarchy and local/world TRS (headless).
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		/// <summary>
		/// There is no setter here; Unity's parent setter re-parents like SetParent(p, true), so
		/// calling code has to use SetParent.
		/// </summary>
		public Transform parent
		{
			get { return m_Parent; }
		}

		internal Transform root
		{
			get { return m_Parent == null ? this : m_Parent.root; }
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = m_LocalRotation * Scale(p, m_LocalScale) + m_LocalPosition;
			return m_Parent == null ? q : m_Parent.TransformPoint(q);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition), m_LocalScale);
		}

		static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public void Rotate(Vector3 eulers)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent))
			{
				return;
			}
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = m_GameObject.activeInHierarchy;
			m_Parent?.children.Remove(this);
			m_Parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				m_LocalScale = p == null ? scale : Divide(scale, p.lossyScale);
			}
			Runtime.ActiveChanged(m_GameObject, was);
		}

		// Direct children by name (a "a/b" path descends), inactive ones included.
		public Transform Find(string n)
		{
			Transform cur = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in cur.children)
				{
					if (c.m_GameObject.m_Name == part)
					{
						next = c;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				cur = next;
			}
			return cur;
		}
	}

	public sealed class RectTransform : Transform
	{
		internal RectTransform()
		{
		}
	}
}
