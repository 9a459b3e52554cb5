// Host-facing control of the headless Unity stand-in (not Unity API): frames, scenes, input, paths, errors.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Headless
{
	public static class Player
	{
		static string dataPath;
		static string resourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

		// Invoked once per frame after coroutines, with Time.deltaTime.
		public static event Action<float> TweenUpdate;
		// Invoked by Reset(); stand-ins with static state clear it.
		public static event Action Resetting;

		public static int ErrorCount;
		public static List<string> Errors = new List<string>();

		// Application.persistentDataPath; default "save" in the working folder. The folder is created.
		public static string DataPath
		{
			get
			{
				if (dataPath == null)
				{
					DataPath = "save";
				}
				return dataPath;
			}
			set
			{
				dataPath = Path.GetFullPath(value);
				Directory.CreateDirectory(dataPath);
			}
		}

		public static string ResourcesRoot
		{
			get { return resourcesRoot; }
		}

		public static void RegisterScene(string name, Action build)
		{
			Runtime.scenes[name] = build;
		}

		// One 1/60 s frame: pending Starts, Update, due coroutines, TweenUpdate, LateUpdate, deferred
		// destroys, then a scene load queued during the frame.
		public static void RunFrame()
		{
			Runtime.RunFrame();
		}

		// Destroys every object (DontDestroyOnLoad too) and clears scenes, time, input, errors and caches.
		public static void Reset()
		{
			Runtime.Reset();
			Input.Reset();
			Resources.cache.Clear();
			Camera.all.Clear();
			EventSystems.EventSystem.current = null;
			AudioListener.pause = false;
			Advertisements.Advertisement.SetReadyForTest(false);
			PlayerPrefs.Unload();
			Debug.Close();
			Resetting?.Invoke();
			ErrorCount = 0;
			Errors.Clear();
		}

		public static void SetMouse(Vector3 screenPos, bool pressed)
		{
			Input.mouse = screenPos;
			Input.pressed = pressed;
		}

		public static void SetTouches(Touch[] touches)
		{
			Input.touchList = touches ?? new Touch[0];
		}

		// Calls OnApplicationPause(paused) on every MonoBehaviour of an active object.
		public static void SendApplicationPause(bool paused)
		{
			Runtime.SendApplicationPause(paused);
		}

		internal static void RaiseTweenUpdate(float dt)
		{
			try
			{
				TweenUpdate?.Invoke(dt);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
