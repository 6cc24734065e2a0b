// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence.
// A playing tween finishes on the next frame (the engine's main-thread context runs it): it leaves its end value on the
// target and fires its callbacks in order; a Sequence runs its tweens and callbacks in time order. An infinitely
// looping tween applies one loop and then plays on until killed. A tween whose target was destroyed is killed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		public object target;
		public float timeScale = 1f;

		internal int loops = 1;
		internal bool isPlaying = true, started, completed, isNested;
		internal TweenCallback onStart, onComplete;
		private TaskCompletionSource<bool> waiter;

		public bool active { get; internal set; } = true;

		internal abstract float Length { get; }

		internal float FullLength => loops < 0 ? float.PositiveInfinity : Length * Math.Max(loops, 1);

		internal virtual bool TargetGone => target is UnityEngine.Object o && o == null;

		// The end state of one loop; a Sequence also fires its callbacks when fireCallbacks is true.
		internal abstract void ApplyEnd(bool fromUpdate, bool fireCallbacks);

		// fromUpdate: reached by playing (OnStart fires); otherwise sent to the end by Complete.
		internal void Finish(bool fromUpdate, bool fireCallbacks)
		{
			if (!active || completed) return;
			if (TargetGone)
			{
				Kill();
				return;
			}

			if (fromUpdate && !started)
			{
				started = true;
				Fire(onStart);
			}

			ApplyEnd(fromUpdate, fireCallbacks);
			if (loops < 0) return;
			completed = true;
			Fire(onComplete);
			if (isNested) ResolveWaiter();
			else Kill();
		}

		internal virtual void Kill()
		{
			if (!active) return;
			active = false;
			TweenManager.Unregister(this);
			waiter?.TrySetResult(true);
		}

		internal Task WaitTask()
		{
			if (!active || completed) return Task.CompletedTask;
			lock (this) waiter ??= new TaskCompletionSource<bool>();
			if (!active || completed) waiter.TrySetResult(true);
			return waiter.Task;
		}

		internal void ResolveWaiter() => waiter?.TrySetResult(true);

		internal static void Fire(TweenCallback callback)
		{
			try
			{
				callback?.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	public abstract class Tweener : Tween
	{
		internal float duration;
		internal Func<object> getter;
		internal Action<object> setter;
		internal object endValue;

		internal override float Length => duration;

		internal override void ApplyEnd(bool fromUpdate, bool fireCallbacks) => setter?.Invoke(endValue);

		// A tween from the current value to endValue; a null setter leaves the target as it is (punch, shake).
		internal static Tweener Create<T>(object target, Func<T> getter, Action<T> setter, T endValue, float duration)
		{
			var tweener = new ValueTweener
			{
				target = target,
				duration = duration,
				getter = getter == null ? null : () => getter(),
				setter = setter == null ? null : v => setter((T)v),
				endValue = endValue,
			};
			return TweenManager.Register(tweener);
		}

		// From(): the target jumps to the given value now and the tween ends at the value it had.
		internal void SwapToFrom()
		{
			if (getter == null || setter == null) return;
			object start = getter();
			setter(endValue);
			endValue = start;
		}

		private sealed class ValueTweener : Tweener { }
	}

	public sealed class Sequence : Tween
	{
		private readonly List<(float time, Tween tween, TweenCallback callback)> items = new();
		private float length;

		internal override float Length => length;

		internal override bool TargetGone => false;

		internal void Add(float time, Tween tween, TweenCallback callback)
		{
			if (tween != null)
			{
				tween.isNested = true;
				TweenManager.Unregister(tween);
			}

			items.Add((time, tween, callback));
			length = Math.Max(length, time + (tween?.FullLength ?? 0f));
		}

		internal void AddInterval(float interval) => length += interval;

		internal override void ApplyEnd(bool fromUpdate, bool fireCallbacks)
		{
			foreach (var item in items.OrderBy(i => i.time).ToList())
			{
				if (!active) return;
				if (item.tween != null) item.tween.Finish(fromUpdate, fireCallbacks);
				else if (fireCallbacks) Fire(item.callback);
			}
		}

		internal override void Kill()
		{
			if (!active) return;
			base.Kill();
			foreach (var item in items)
			{
				if (item.tween != null && item.tween.active) item.tween.Kill();
			}
		}
	}
}

namespace DG.Tweening.Core
{
	// Keeps the live tweens and finishes the playing ones on the next frame through the engine's main-thread context.
	internal static class TweenManager
	{
		private static readonly List<Tween> live = new();
		private static readonly List<Tween> queued = new();
		private static bool posted;

		internal static T Register<T>(T tween) where T : Tween
		{
			lock (live) live.Add(tween);
			Schedule(tween);
			return tween;
		}

		internal static void Unregister(Tween tween)
		{
			lock (live) live.Remove(tween);
		}

		internal static List<Tween> Live()
		{
			lock (live) return live.ToList();
		}

		internal static void Schedule(Tween tween)
		{
			lock (queued)
			{
				queued.Add(tween);
				if (posted) return;
				posted = true;
			}

			(EngineHost.MainThreadContext ?? System.Threading.SynchronizationContext.Current)?.Post(_ => Flush(), null);
		}

		private static void Flush()
		{
			List<Tween> due;
			lock (queued)
			{
				due = queued.Distinct().ToList();
				queued.Clear();
				posted = false;
			}

			foreach (Tween tween in due)
			{
				if (!tween.isPlaying || tween.isNested || (tween.loops < 0 && tween.started)) continue;
				try
				{
					tween.Finish(true, true);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					tween.Kill();
				}
			}
		}

		internal static void KillAll()
		{
			foreach (Tween tween in Live()) tween.Kill();
		}
	}
}
