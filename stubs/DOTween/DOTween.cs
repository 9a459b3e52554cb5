// Stand-in for DOTween (DG.Tweening): tweens, sequences and their manager, advanced by the headless frame clock.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Headless;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	// Every ease runs linear.
	public enum Ease
	{
		Linear, OutBounce
	}

	public enum RotateMode
	{
		Fast, FastBeyond360
	}

	public abstract class Tween
	{
		internal const float Eps = 0.0001f;
		internal object target;
		internal float delay, duration, elapsed;
		internal int loops = 1, loopsDone;
		internal TweenCallback onComplete;
		internal bool done;

		// Puts the tween at time t (0..duration) of the current loop.
		internal abstract void Goto(float t);

		internal virtual void Restart()
		{
		}

		internal virtual bool TargetGone
		{
			get { return target is UnityEngine.Object o && o == null; }
		}

		internal virtual bool Targets(object obj)
		{
			return target != null && ReferenceEquals(target, obj);
		}

		internal void Advance(float dt)
		{
			if (TargetGone)
			{
				Drop();
				return;
			}
			if (delay > 0)
			{
				delay -= dt;
				if (delay > 0) return;
				dt = -delay;
				delay = 0;
			}
			elapsed += dt;
			while (elapsed >= duration - Eps)
			{
				if (loops >= 0 && loopsDone + 1 >= loops)
				{
					Complete();
					return;
				}
				Goto(duration);
				loopsDone++;
				Restart();
				if (duration <= 0)
				{
					elapsed = 0;
					return;
				}
				elapsed -= duration;
			}
			Goto(elapsed);
		}

		// Jumps to the end and fires the callbacks (a Sequence fires its inner callbacks too).
		public void Complete()
		{
			if (done) return;
			Drop();
			if (TargetGone) return;
			Goto(duration);
			DOTween.Fire(onComplete);
		}

		public void Kill(bool complete = false)
		{
			if (complete) Complete();
			else Drop();
		}

		void Drop()
		{
			done = true;
			DOTween.running.Remove(this);
		}
	}

	public sealed class Tweener : Tween
	{
		readonly Func<Action<float>> setup;
		Action<float> apply;

		// setup reads the start value when the tween first moves and returns the setter for a progress 0..1.
		internal Tweener(object target, float duration, Func<Action<float>> setup)
		{
			this.target = target;
			this.duration = duration;
			this.setup = setup;
			DOTween.running.Add(this);
		}

		internal override void Goto(float t)
		{
			if (TargetGone) return;
			if (apply == null) apply = setup();
			apply(duration > 0 ? Math.Min(t / duration, 1f) : 1f);
		}
	}

	public sealed class Sequence : Tween
	{
		readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
		int next;

		internal Sequence()
		{
			DOTween.running.Add(this);
		}

		public Sequence Append(Tween t)
		{
			DOTween.running.Remove(t);
			items.Add((duration, t, null));
			duration += t.delay + t.duration;
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			items.Add((duration, null, callback));
			return this;
		}

		internal override void Goto(float t)
		{
			while (next < items.Count)
			{
				var (at, tween, callback) = items[next];
				if (at > t) return;
				if (tween == null)
				{
					next++;
					DOTween.Fire(callback);
					continue;
				}
				float local = t - at - tween.delay;
				if (local < 0) return;
				tween.Goto(Math.Min(local, tween.duration));
				if (local < tween.duration - Eps && t < duration) return;
				next++;
			}
		}

		internal override void Restart()
		{
			next = 0;
		}

		// Gone when its own target is, or when every tween in it has lost its target.
		internal override bool TargetGone
		{
			get
			{
				if (base.TargetGone) return true;
				bool any = false;
				foreach (var item in items)
				{
					if (item.tween == null) continue;
					if (!item.tween.TargetGone) return false;
					any = true;
				}
				return any;
			}
		}

		internal override bool Targets(object obj)
		{
			if (base.Targets(obj)) return true;
			foreach (var item in items)
				if (item.tween != null && item.tween.Targets(obj)) return true;
			return false;
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> running = new List<Tween>();

		static DOTween()
		{
			Player.TweenUpdate += Update;
			Player.Resetting += () => running.Clear();
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		// Completes, with their callbacks, the running tweens on targetOrId and the sequences holding such tweens.
		public static int Complete(object targetOrId, bool withCallbacks = false)
		{
			int n = 0;
			foreach (Tween t in running.ToArray())
			{
				if (t.done || !t.Targets(targetOrId)) continue;
				t.Complete();
				n++;
			}
			return n;
		}

		// Tweens still playing; endless loops (SetLoops(-1)) are left out so the host can tell when play has settled.
		public static int TotalPlayingTweens()
		{
			int n = 0;
			foreach (Tween t in running)
				if (!t.done && t.loops >= 0) n++;
			return n;
		}

		static void Update(float dt)
		{
			foreach (Tween t in running.ToArray())
				if (!t.done) t.Advance(dt);
		}

		internal static void Fire(TweenCallback callback)
		{
			if (callback == null) return;
			try
			{
				callback();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		// -1 loops until killed.
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.loops = loops;
			return t;
		}
	}
}
