// Stand-in for DOTween (DG.Tweening): the static DOTween class and the enums and delegates the game names.
// No interpolation: a tween finishes on the next frame (see Tween.cs).
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { OutSine, InQuad, OutCubic, InOutCubic, InOutBack, InOutBounce }

	public enum UpdateType { Normal, Fixed }

	public static class DOTween
	{
		public static UpdateType defaultUpdateType = UpdateType.Normal;

		public static Sequence Sequence() => TweenManager.Register(new Sequence());

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
			Tweener.Create(null, () => getter(), v => setter(v), endValue, duration);

		public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

		// Kills every tween without callbacks.
		public static void Clear(bool destroy = false) => TweenManager.KillAll();
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);
}
