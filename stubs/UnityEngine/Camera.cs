// Stand-in for Unity's Camera (orthographic, screen/world conversion) and Screen (headless).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 in this stub, whereas Unity reports the size of the actual screen
		/// or window.
		/// </summary>
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}
	}

	public sealed class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();
		[SerializeField]
		float m_OrthographicSize = 5f;
		[SerializeField]
		bool m_Orthographic = true;

		public Camera()
		{
			all.Add(this);
		}

		// The first enabled camera on an active scene object.
		public static Camera main
		{
			get
			{
				all.RemoveAll(c => c.destroyed);
				foreach (Camera c in all)
				{
					if (c.m_Enabled && c.m_GameObject != null && c.m_GameObject.isScene && c.m_GameObject.activeInHierarchy)
					{
						return c;
					}
				}
				return null;
			}
		}

		public float orthographicSize
		{
			get { return m_OrthographicSize; }
			set { m_OrthographicSize = value; }
		}

		public bool orthographic
		{
			get { return m_Orthographic; }
			set { m_Orthographic = value; }
		}

		public int pixelWidth
		{
			get { return Screen.width; }
		}

		public int pixelHeight
		{
			get { return Screen.height; }
		}

		/// <summary>
		/// Always uses the orthographic mapping and ignores rotation, even when orthographic is
		/// false; Unity projects through a perspective camera in that case.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float k = 2f * m_OrthographicSize / Screen.height;
			return new Vector3(c.x + (position.x - Screen.width / 2f) * k, c.y + (position.y - Screen.height / 2f) * k, c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float k = Screen.height / (2f * m_OrthographicSize);
			return new Vector3((position.x - c.x) * k + Screen.width / 2f, (position.y - c.y) * k + Screen.height / 2f, position.z - c.z);
		}
	}
}
