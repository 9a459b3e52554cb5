// Stand-in for Unity's Input and Touch: state set by the host through UnityEngine.Headless.Player (headless).
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began, Moved, Stationary, Ended, Canceled
	}

	public enum TouchType
	{
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
		public float maximumPossiblePressure { get; set; }
		public TouchType type { get; set; }
		public float altitudeAngle { get; set; }
		public float azimuthAngle { get; set; }
	}

	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool pressed;
		static bool wasPressed, down, up;
		internal static Touch[] touchList = new Touch[0];

		public static Vector3 mousePosition
		{
			get { return mouse; }
		}

		// Down during the first frame after a press, Up during the first frame after a release.
		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && up;
		}

		/// <summary>
		/// This stub tracks only button 0, so buttons 1 and 2 (right and middle in Unity) always
		/// give false here and in the Down and Up checks.
		/// </summary>
		public static bool GetMouseButton(int button)
		{
			return button == 0 && pressed;
		}

		public static int touchCount
		{
			get { return touchList.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touchList[index];
		}

		public static Touch[] touches
		{
			get { return (Touch[])touchList.Clone(); }
		}

		internal static void BeginFrame()
		{
			down = pressed && !wasPressed;
			up = !pressed && wasPressed;
			wasPressed = pressed;
		}

		internal static void Reset()
		{
			mouse = Vector3.zero;
			pressed = wasPressed = down = up = false;
			touchList = new Touch[0];
		}
	}
}
