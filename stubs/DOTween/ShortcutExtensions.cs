// Stand-in for DOTween's shortcut extensions (DG.Tweening) on Transform, SpriteRenderer and Component.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>
		/// snapping is ignored here and in the other moves; in DOTween, true rounds the tweened
		/// values to whole numbers.
		/// </summary>
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
		{
			return new Tweener(t, duration, () =>
			{
				Vector3 a = t.position;
				return p => t.position = a + (endValue - a) * p;
			});
		}

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return new Tweener(t, duration, () =>
			{
				float a = t.localPosition.y;
				return p =>
				{
					Vector3 v = t.localPosition;
					v.y = a + (endValue - a) * p;
					t.localPosition = v;
				};
			});
		}

		public static Tweener DOScale(this Transform t, float endValue, float duration)
		{
			return new Tweener(t, duration, () =>
			{
				Vector3 a = t.localScale;
				Vector3 b = new Vector3(endValue, endValue, endValue);
				return p => t.localScale = a + (b - a) * p;
			});
		}

		// Shakes and punches are a damped wave (no randomness) that ends on the start value.
		public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{
			return new Tweener(t, duration, () =>
			{
				Vector3 a = t.localScale;
				return p =>
				{
					float w = Wave(p, strength, vibrato, fadeOut);
					t.localScale = a + new Vector3(w, w, w);
				};
			});
		}

		/// <summary>
		/// Shakes only around the z axis; DOTween's DOShakeRotation with a float strength shakes
		/// all three axes.
		/// </summary>
		public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{
			return new Tweener(t, duration, () =>
			{
				Quaternion a = t.localRotation;
				return p => t.localRotation = a * Quaternion.Euler(new Vector3(0, 0, Wave(p, strength, vibrato, fadeOut)));
			});
		}

		/// <summary>
		/// elasticity is ignored; in DOTween it sets how far the punch swings back past the start
		/// value.
		/// </summary>
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			return new Tweener(t, duration, () =>
			{
				Vector3 a = t.localScale;
				return p => t.localScale = a + punch * Wave(p, 1, vibrato, true);
			});
		}

		// The end angles are turned through from the start rotation, whole turns included.
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new Tweener(t, duration, () =>
			{
				Quaternion a = t.rotation;
				return p => t.rotation = a * Quaternion.Euler(endValue * p);
			});
		}

		public static Sequence DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			Sequence s = DOTween.Sequence();
			s.target = t;
			s.Append(new Tweener(t, duration, () =>
			{
				Vector3 a = t.localPosition;
				return p => t.localPosition = a + (endValue - a) * p + new Vector3(0, jumpPower * Math.Abs(Wave(p, 1, numJumps, false)), 0);
			}));
			return s;
		}

		public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
		{
			return new Tweener(r, duration, () =>
			{
				float a = r.color.a;
				return p =>
				{
					Color c = r.color;
					c.a = a + (endValue - a) * p;
					r.color = c;
				};
			});
		}

		public static int DOComplete(this Component target, bool withCallbacks = false)
		{
			return DOTween.Complete(target, withCallbacks);
		}

		static float Wave(float p, float strength, int halfWaves, bool fadeOut)
		{
			if (p >= 1) return 0;
			return strength * (float)Math.Sin(Math.PI * halfWaves * p) * (fadeOut ? 1 - p : 1);
		}
	}
}
