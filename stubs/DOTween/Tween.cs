// Stand-in for DOTween (Demigiant): tweens, sequences, eases and the runner that moves them each frame on the
// engine's simulated clock. Only what the game calls; the shortcuts are in Shortcuts.cs.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, OutQuad, InOutExpo, OutExpo, OutBounce }

	public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

	public abstract class Tween
	{
		internal Object target;          // what a shortcut animates; DOComplete finds tweens by it
		internal float delay, duration, elapsed;
		internal int loops = 1;           // -1: until killed
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal bool active = true, isSequenced, completed;
		int loopsDone;

		protected Tween() { DOTween.Add(this); }

		internal float FullLength { get { return delay + duration * loops; } }

		// Sets the values as they are `time` seconds after the tween began (its delay included).
		internal void Goto(float time, bool withCallbacks)
		{
			if (completed || time < delay) return;
			float pos = time - delay;
			bool done = loops >= 0 && pos >= duration * loops;
			int loop = done ? loops - 1 : duration > 0 ? (int)(pos / duration) : 0;
			for (; loopsDone < loop; loopsDone++) {
				Render(duration, withCallbacks);
				Rewind();
			}
			Render(done ? duration : pos - loop * duration, withCallbacks);
			if (!done) return;
			completed = true;
			if (!isSequenced) active = false;
			if (onComplete != null) onComplete();
		}

		internal void Restart()
		{
			completed = false;
			loopsDone = 0;
			Rewind();
		}

		// Sets the values at `position` within one loop.
		internal abstract void Render(float position, bool withCallbacks);

		// Back to the values at the start of a loop.
		internal abstract void Rewind();

		internal virtual bool TargetGone() { return (object)target != null && target == null; }
	}

	public class Tweener : Tween
	{
		readonly System.Action capture;
		readonly System.Action<float> set;
		bool captured;

		// capture reads the start values when the tween first runs; set applies an eased fraction from 0 to 1.
		internal Tweener(Object target, float duration, System.Action capture, System.Action<float> set)
		{
			this.target = target;
			this.duration = duration;
			this.capture = capture;
			this.set = set;
		}

		internal override void Render(float position, bool withCallbacks)
		{
			if (!captured) {
				captured = true;
				capture();
			}
			set(DOTween.Evaluate(ease, duration > 0 ? position / duration : 1));
		}

		internal override void Rewind()
		{
			if (captured) set(0);
		}
	}

	public sealed class Sequence : Tween
	{
		class Item { public float at; public Tween tween; public TweenCallback callback; public bool done; }

		readonly List<Item> items = new List<Item>();

		internal Sequence() { ease = Ease.Linear; }

		internal void Add(float at, Tween tween, TweenCallback callback)
		{
			if (tween != null) {
				tween.isSequenced = true;
				duration = Mathf.Max(duration, at + tween.FullLength);
			}
			items.Add(new Item { at = at, tween = tween, callback = callback });
		}

		internal override void Render(float position, bool withCallbacks)
		{
			if (duration > 0) position = duration * DOTween.Evaluate(ease, position / duration);
			for (int i = 0; i < items.Count; i++) {
				Item it = items[i];
				if (it.done || position < it.at) continue;
				if (it.tween != null) {
					it.tween.Goto(position - it.at, withCallbacks);
					it.done = it.tween.completed;
				} else {
					it.done = true;
					if (withCallbacks) it.callback();
				}
			}
		}

		internal override void Rewind()
		{
			for (int i = items.Count - 1; i >= 0; i--) {
				items[i].done = false;
				if (items[i].tween != null) items[i].tween.Restart();
			}
		}

		internal override bool TargetGone()
		{
			return base.TargetGone() || items.Exists(it => it.tween != null && it.tween.TargetGone());
		}
	}

	public class DOTween
	{
		static DOTweenComponent runner;

		public static Sequence Sequence() { return new Sequence(); }

		// Every new tween joins the runner, made on first need (again after a reset destroyed it).
		internal static void Add(Tween t)
		{
			if (runner == null) {
				GameObject go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<DOTweenComponent>();
			}
			runner.tweens.Add(t);
		}

		internal static Tween[] Running() { return runner == null ? new Tween[0] : runner.tweens.ToArray(); }

		internal static float Evaluate(Ease ease, float t)
		{
			if (t >= 1) return 1;
			switch (ease) {
			case Ease.OutQuad:
				return t * (2 - t);
			case Ease.OutExpo:
				return 1 - (float)System.Math.Pow(2, -10 * t);
			case Ease.InOutExpo:
				if (t <= 0) return 0;
				return t < 0.5f ? (float)System.Math.Pow(2, 20 * t - 10) / 2 : 1 - (float)System.Math.Pow(2, 10 - 20 * t) / 2;
			case Ease.OutBounce:
				if (t < 1 / 2.75f) return 7.5625f * t * t;
				if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default:
				return t;
			}
		}
	}

	// The hidden runner: moves every playing tween by the frame's time. A tween whose target is gone is dropped quietly.
	class DOTweenComponent : MonoBehaviour
	{
		internal readonly List<Tween> tweens = new List<Tween>();

		void Update()
		{
			foreach (Tween t in tweens.ToArray()) {
				if (!t.active || t.isSequenced) continue;
				if (t.TargetGone()) {
					t.active = false;
					continue;
				}
				t.elapsed += Time.deltaTime;
				t.Goto(t.elapsed, true);
			}
			tweens.RemoveAll(t => !t.active || t.isSequenced);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

		public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t, null); return s; }

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.duration, null, callback); return s; }

		public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
	}

	public static class TweenExtensions
	{
		// As DOTween's, a call on a null tween does nothing (a trap loaded from a save already planted has no flicker
		// sequence to kill).
		public static void Kill(this Tween t)
		{
			if (t != null)
				t.active = false;
		}
	}
}

namespace DG.Tweening.Core
{
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener
	{
		internal TweenerCore(Object target, float duration, System.Action capture, System.Action<float> set)
			: base(target, duration, capture, set) { }
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct VectorOptions { }

	public struct ColorOptions { }

	public struct QuaternionOptions { }
}
