// Stand-in for Unity's EventSystem and pointer raycasts: a hit only while the host sets Player.PointerOverUI (headless).
using System.Collections.Generic;
using UnityEngine.Headless;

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

		public bool IsPointerOverGameObject()
		{
			return Player.PointerOverUI;
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			return Player.PointerOverUI;
		}

		public void RaycastAll(PointerEventData eventDataCurrentPosition, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			if (Player.PointerOverUI)
			{
				raycastResults.Add(new RaycastResult());
			}
		}
	}
}
