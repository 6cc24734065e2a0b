// Stand-in for DOTween (DG.Tweening): the settings and control extensions on tweens and sequences.
using System.Threading.Tasks;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		// No interpolation, so the ease changes nothing.
		public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			if (!t.started) t.loops = loops == 0 ? 1 : loops;
			return t;
		}

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onStart = action;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T From<T>(this T t) where T : Tweener
		{
			t.SwapToFrom();
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			s.Add(s.Length, t, null);
			return s;
		}

		public static Sequence Insert(this Sequence s, float atPosition, Tween t)
		{
			s.Add(atPosition, t, null);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.AddInterval(interval);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			s.Add(s.Length, null, callback);
			return s;
		}

		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
		{
			s.Add(atPosition, null, callback);
			return s;
		}
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween
		{
			if (t.active && !t.completed && !t.isPlaying)
			{
				t.isPlaying = true;
				TweenManager.Schedule(t);
			}

			return t;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			t.isPlaying = false;
			return t;
		}

		// Sends the tween to its end and fires OnComplete; a Sequence's own callbacks fire only withCallbacks.
		// An infinitely looping tween has no end.
		public static void Complete(this Tween t) => t.Complete(false);

		public static void Complete(this Tween t, bool withCallbacks)
		{
			if (t.loops >= 0 && !t.isNested) t.Finish(false, withCallbacks);
		}

		public static void Kill(this Tween t, bool complete = false)
		{
			if (complete) t.Complete();
			t.Kill();
		}

		public static bool IsComplete(this Tween t) => t.completed;

		// The stand-in sets no start delay.
		public static float Delay(this Tween t) => 0f;

		public static float Duration(this Tween t, bool includeLoops = true) => includeLoops ? t.FullLength : t.Length;

		public static float ElapsedPercentage(this Tween t, bool includeLoops = true) => t.completed ? 1f : 0f;
	}

	public static class DOTweenModuleUnityVersion
	{
		// Completes when the tween completes or is killed.
		public static Task AsyncWaitForCompletion(this Tween t) => t.WaitTask();
	}
}
