// Internal engine state for the headless Unity stand-in: scene lists, lifecycle, frame loop, destroy, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Headless
{
	// The message methods of one MonoBehaviour/ScriptableObject type: most-derived declaration only.
	internal sealed class Messages
	{
		static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
		internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause;

		internal static Messages For(Type t)
		{
			Messages m;
			if (!cache.TryGetValue(t, out m))
			{
				m = new Messages
				{
					Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), Start = Find(t, "Start"),
					Update = Find(t, "Update"), LateUpdate = Find(t, "LateUpdate"), OnDisable = Find(t, "OnDisable"),
					OnDestroy = Find(t, "OnDestroy"), OnApplicationPause = Find(t, "OnApplicationPause", typeof(bool)),
				};
				cache[t] = m;
			}
			return m;
		}

		static MethodInfo Find(Type t, string name, params Type[] args)
		{
			const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				MethodInfo mi = t.GetMethod(name, flags, null, args, null);
				if (mi != null)
				{
					return mi;
				}
			}
			return null;
		}
	}

	internal static class Runtime
	{
		/// <summary>
		/// Every frame advances time by exactly this step, unlike Unity, where the frame time is
		/// measured and varies.
		/// </summary>
		internal const float DeltaTime = 1f / 60f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static bool inFrame;
		internal static string queuedScene;
		internal static int frame;
		internal static double time;

		internal static void Send(Object target, MethodInfo mi, params object[] args)
		{
			if (mi == null)
			{
				return;
			}
			try
			{
				mi.Invoke(target, args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		internal static void Register(GameObject go)
		{
			go.isScene = true;
			objects.Add(go);
			foreach (Component c in go.components)
			{
				RegisterComponent(c);
			}
		}

		internal static void RegisterComponent(Component c)
		{
			if (c is MonoBehaviour b)
			{
				behaviours.Add(b);
			}
		}

		internal static void AwakeAndEnable(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, b.Msgs.Awake);
			}
			if (!b.enabledCalled && b.m_Enabled && !b.destroyed && b.m_GameObject.activeInHierarchy)
			{
				Enable(b);
			}
		}

		static void Enable(MonoBehaviour b)
		{
			b.enabledCalled = true;
			Send(b, b.Msgs.OnEnable);
			if (!b.started && !b.startQueued)
			{
				b.startQueued = true;
				pendingStarts.Add(b);
			}
		}

		static void Disable(MonoBehaviour b)
		{
			b.enabledCalled = false;
			Send(b, b.Msgs.OnDisable);
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			GameObject go = b.m_GameObject;
			if (go == null || !go.isScene || !b.awoken || b.destroyed)
			{
				return;
			}
			if (b.m_Enabled && !b.enabledCalled && go.activeInHierarchy)
			{
				Enable(b);
			}
			else if (!b.m_Enabled && b.enabledCalled)
			{
				Disable(b);
			}
		}

		// Called after a change of the object's own flag or of its parent.
		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (!go.isScene)
			{
				return;
			}
			bool now = go.activeInHierarchy;
			if (now && !was)
			{
				Activate(go);
			}
			else if (was && !now)
			{
				Deactivate(go);
			}
		}

		internal static void Activate(GameObject go)
		{
			if (go.destroyed || !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					return;
				}
				if (c is MonoBehaviour b && !b.destroyed)
				{
					AwakeAndEnable(b);
				}
			}
			foreach (Transform child in go.m_Transform.children.ToArray())
			{
				if (child.m_GameObject.m_Active)
				{
					Activate(child.m_GameObject);
				}
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour b)
				{
					foreach (Coroutine co in coroutines)
					{
						co.done |= co.owner == b;
					}
					if (b.enabledCalled)
					{
						Disable(b);
					}
				}
			}
			foreach (Transform child in go.m_Transform.children.ToArray())
			{
				Deactivate(child.m_GameObject);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			Step(co);
			if (!co.done)
			{
				coroutines.Add(co);
			}
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				co.done = true;
				return;
			}
			co.resumeFrame = frame + 1;
			// Any yielded value other than WaitForSeconds waits one frame here, a yielded
			// Coroutine included; Unity waits for that coroutine to finish.
			co.resumeTime = co.routine.Current is WaitForSeconds w ? time + w.seconds : 0;
		}

		internal static void Destroy(Object obj)
		{
			// Destroying a Transform is silently ignored here, while Unity refuses it with a
			// logged error.
			if ((object)obj == null || obj.destroyed || obj.destroyPending || obj is Transform)
			{
				return;
			}
			obj.destroyPending = true;
			pendingDestroys.Add(obj);
		}

		internal static void FlushDestroys()
		{
			while (pendingDestroys.Count > 0)
			{
				Object[] batch = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				DestroyNow(batch);
			}
		}

		// OnDisable then OnDestroy for every component of the objects (children included); they stay
		// non-null until all of it has run.
		internal static void DestroyNow(IEnumerable<Object> batch)
		{
			List<Component> comps = new List<Component>();
			List<GameObject> gos = new List<GameObject>();
			HashSet<Object> seen = new HashSet<Object>(ReferenceEqualityComparer.Instance);
			foreach (Object obj in batch)
			{
				if (obj.destroyed)
				{
					continue;
				}
				if (obj is GameObject go)
				{
					CollectTree(go, gos, comps, seen);
				}
				else if (obj is Component c)
				{
					if (seen.Add(c))
					{
						comps.Add(c);
					}
				}
				else
				{
					obj.destroyed = true;
				}
			}
			foreach (Component c in comps)
			{
				if (c is MonoBehaviour b && b.enabledCalled)
				{
					Disable(b);
				}
			}
			foreach (Component c in comps)
			{
				if (c is MonoBehaviour b && b.awoken)
				{
					Send(b, b.Msgs.OnDestroy);
				}
			}
			foreach (Component c in comps)
			{
				c.destroyed = true;
				c.m_GameObject?.components.Remove(c);
			}
			foreach (GameObject go in gos)
			{
				go.destroyed = true;
				Transform p = go.m_Transform.m_Parent;
				if (p != null && !p.m_GameObject.destroyed)
				{
					p.children.Remove(go.m_Transform);
				}
			}
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void CollectTree(GameObject go, List<GameObject> gos, List<Component> comps, HashSet<Object> seen)
		{
			if (go.destroyed || !seen.Add(go))
			{
				return;
			}
			gos.Add(go);
			foreach (Component c in go.components)
			{
				if (seen.Add(c))
				{
					comps.Add(c);
				}
			}
			foreach (Transform child in go.m_Transform.children)
			{
				CollectTree(child.m_GameObject, gos, comps, seen);
			}
		}

		internal static void LoadScene(string name)
		{
			if (inFrame)
			{
				queuedScene = name;
				return;
			}
			queuedScene = null;
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' is not registered");
				return;
			}
			FlushDestroys();
			DestroyNow(objects.FindAll(g => g.m_Transform.m_Parent == null && !g.dontDestroy));
			build();
		}

		internal static void RunFrame()
		{
			inFrame = true;
			frame++;
			time += DeltaTime;
			Input.BeginFrame();
			for (int i = 0; i < pendingStarts.Count; i++)
			{
				MonoBehaviour b = pendingStarts[i];
				b.startQueued = false;
				if (!b.destroyed && !b.started && b.enabledCalled)
				{
					b.started = true;
					Send(b, b.Msgs.Start);
				}
			}
			pendingStarts.Clear();
			RunMessage(false);
			int n = coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine co = coroutines[i];
				if (co.done)
				{
					continue;
				}
				if (co.owner.destroyed || !co.owner.m_GameObject.activeInHierarchy)
				{
					co.done = true;
				}
				else if (frame >= co.resumeFrame && time + 1e-6 >= co.resumeTime)
				{
					Step(co);
				}
			}
			coroutines.RemoveAll(c => c.done);
			Player.RaiseTweenUpdate(DeltaTime);
			RunMessage(true);
			FlushDestroys();
			inFrame = false;
			if (queuedScene != null)
			{
				LoadScene(queuedScene);
			}
		}

		static void RunMessage(bool late)
		{
			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (b.started && b.enabledCalled && !b.destroyed)
				{
					Send(b, late ? b.Msgs.LateUpdate : b.Msgs.Update);
				}
			}
		}

		internal static void SendApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.m_GameObject.activeInHierarchy)
				{
					Send(b, b.Msgs.OnApplicationPause, paused);
				}
			}
		}

		internal static void Reset()
		{
			inFrame = false;
			DestroyNow(objects.FindAll(g => g.m_Transform.m_Parent == null));
			pendingDestroys.Clear();
			objects.Clear();
			behaviours.Clear();
			pendingStarts.Clear();
			coroutines.Clear();
			scenes.Clear();
			queuedScene = null;
			frame = 0;
			time = 0;
		}
	}
}
