// Stand-in for Unity's EventSystem and pointer raycasts: nothing is hit (headless).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }

		public GameObject currentSelectedGameObject
		{
			get { return null; }
		}

		void OnEnable()
		{
			current = this;
		}

		void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
		}

		/// <summary>
		/// Always false, and RaycastAll finds nothing; in Unity both report UI under the pointer.
		/// </summary>
		public bool IsPointerOverGameObject()
		{
			return false;
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			return false;
		}

		public void RaycastAll(PointerEventData eventDataCurrentPosition, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
		}
	}
}
