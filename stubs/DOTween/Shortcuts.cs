// Stand-in for DOTween's shortcut extensions (ShortcutExtensions, ShortcutExtensions43 for SpriteRenderer,
// ShortcutExtensions46 for UI): each makes a tween of one property of its target. Only the shortcuts the game calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			Vector3 from = default(Vector3);
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration,
				() => from = target.position, f => target.position = from + (endValue - from) * f);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration)
		{
			float from = 0;
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration, () => from = target.position.y, f => {
				Vector3 p = target.position;
				target.position = new Vector3(p.x, from + (endValue - from) * f, p.z);
			});
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			float from = 0;
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration, () => from = target.localPosition.y, f => {
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(p.x, from + (endValue - from) * f, p.z);
			});
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
		{
			Vector3 from = default(Vector3);
			Vector3 end = new Vector3(endValue, endValue, endValue);
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration,
				() => from = target.localScale, f => target.localScale = from + (end - from) * f);
		}

		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, false, endValue, duration, mode);
		}

		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, true, endValue, duration, mode);
		}

		// Fast turns each axis the short way to endValue; FastBeyond360 turns through the whole angles; LocalAxisAdd adds
		// endValue to the start rotation about the local axes.
		static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
		{
			Quaternion from = default(Quaternion);
			Vector3 fromEuler = default(Vector3), delta = default(Vector3);
			return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, duration, () => {
				from = local ? target.localRotation : target.rotation;
				fromEuler = from.eulerAngles;
				delta = endValue - fromEuler;
				if (mode == RotateMode.Fast) delta = new Vector3(Short(delta.x), Short(delta.y), Short(delta.z));
			}, f => {
				Quaternion q = mode == RotateMode.LocalAxisAdd ? from * Quaternion.Euler(endValue * f) : Quaternion.Euler(fromEuler + delta * f);
				if (local) target.localRotation = q;
				else target.rotation = q;
			});
		}

		static float Short(float angle)
		{
			angle %= 360;
			return angle > 180 ? angle - 360 : angle <= -180 ? angle + 360 : angle;
		}

		// Shakes and punches swing `vibrato` times about the start, fading out, and end where they started.
		static float Swing(float f, int vibrato, bool fadeOut)
		{
			return f >= 1 ? 0 : (fadeOut ? 1 - f : 1) * (float)System.Math.Sin(f * System.Math.PI * 2 * vibrato);
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			Vector3 from = default(Vector3);
			return new Tweener(target, duration, () => from = target.localScale, f => {
				float s = Swing(f, vibrato, true);
				target.localScale = from + punch * (s < 0 ? s * elasticity : s);
			}).SetEase(Ease.Linear);
		}

		public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{
			Vector3 from = default(Vector3);
			Vector3 amount = new Vector3(strength, strength, strength);
			return new Tweener(target, duration, () => from = target.localScale,
				f => target.localScale = from + amount * Swing(f, vibrato, fadeOut)).SetEase(Ease.Linear);
		}

		public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90)
		{
			return DOShakeRotation(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, true);
		}

		public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{
			Quaternion from = default(Quaternion);
			return new Tweener(target, duration, () => from = target.localRotation,
				f => target.localRotation = from * Quaternion.Euler(strength * Swing(f, vibrato, fadeOut))).SetEase(Ease.Linear);
		}

		// A Sequence (targeted at the transform) that moves to endValue while hopping numJumps times jumpPower high.
		public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
		{
			Vector3 from = default(Vector3);
			Sequence s = DOTween.Sequence();
			s.target = target;
			s.Append(new Tweener(target, duration, () => from = target.localPosition, f => {
				float hop = jumpPower * System.Math.Abs((float)System.Math.Sin(f * System.Math.PI * numJumps));
				target.localPosition = from + (endValue - from) * f + new Vector3(0, hop, 0);
			}).SetEase(Ease.Linear));
			return s;
		}

		// Jumps the tweens running on target to their end, firing their OnComplete (withCallbacks: a Sequence's own
		// callbacks too). Looping-forever tweens are left alone.
		public static int DOComplete(this Component target, bool withCallbacks = false)
		{
			int n = 0;
			foreach (Tween t in DOTween.Running()) {
				if ((object)t.target != target || !t.active || t.isSequenced || t.loops < 0) continue;
				t.Goto(t.FullLength, withCallbacks);
				n++;
			}
			return n;
		}

		// Kills the tweens running on target, their OnComplete unfired.
		public static int DOKill(this Component target)
		{
			int n = 0;
			foreach (Tween t in DOTween.Running()) {
				if ((object)t.target != target || !t.active || t.isSequenced) continue;
				t.Kill();
				n++;
			}
			return n;
		}
	}

	public static class ShortcutExtensions43
	{
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return ShortcutExtensions46.Fade(target, endValue, duration, () => target.color, c => target.color = c);
		}
	}

	public static class ShortcutExtensions46
	{
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
		{
			return Fade(target, endValue, duration, () => target.color, c => target.color = c);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration)
		{
			return Fade(target, endValue, duration, () => target.color, c => target.color = c);
		}

		internal static TweenerCore<Color, Color, ColorOptions> Fade(Object target, float endValue, float duration, System.Func<Color> get, System.Action<Color> set)
		{
			float from = 0;
			return new TweenerCore<Color, Color, ColorOptions>(target, duration, () => from = get().a, f => {
				Color c = get();
				c.a = from + (endValue - from) * f;
				set(c);
			});
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
		{
			Vector2 from = default(Vector2);
			return new TweenerCore<Vector2, Vector2, VectorOptions>(target, duration,
				() => from = target.anchoredPosition, f => target.anchoredPosition = from + (endValue - from) * f);
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration)
		{
			float from = 0;
			return new TweenerCore<Vector2, Vector2, VectorOptions>(target, duration, () => from = target.anchoredPosition.y,
				f => target.anchoredPosition = new Vector2(target.anchoredPosition.x, from + (endValue - from) * f));
		}
	}
}
