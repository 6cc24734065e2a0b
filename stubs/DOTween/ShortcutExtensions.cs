// Stand-in for DOTween (DG.Tweening): the shortcut tweens the game starts on engine, UI and TextMeshPro objects.
// Each tween's target is the object it is started on; it ends at its end value (punch and shake end where they began).
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>
		/// The snapping flag is ignored in this stub; DOTween's snapping rounds the tweened values
		/// to whole numbers.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
			Tweener.Create(target, () => target.position, v => target.position = v, endValue, duration);

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
			Tweener.Create(target, () => target.localScale, v => target.localScale = v, endValue, duration);

		public static Tweener DOScale(this Transform target, float endValue, float duration) =>
			target.DOScale(new Vector3(endValue, endValue, endValue), duration);

		public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
			Tweener.Create(target, () => target.localScale.x, v => target.localScale = new Vector3(v, target.localScale.y, target.localScale.z), endValue, duration);

		public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
			Tweener.Create(target, () => target.localScale.y, v => target.localScale = new Vector3(target.localScale.x, v, target.localScale.z), endValue, duration);

		/// <summary>
		/// This stub's tween has no getter or setter, so the scale never changes; DOTween's punch
		/// moves the scale and springs back to where it started.
		/// </summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
			Tweener.Create<Vector3>(target, null, null, default, duration);

		/// <summary>
		/// Likewise, this stub never moves the position, whereas DOTween shakes it; strength,
		/// vibrato, randomness and fadeOut are ignored.
		/// </summary>
		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10,
			float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
			Tweener.Create<Vector3>(target, null, null, default, duration);

		// Kills the tweens started on this target; returns how many.
		public static int DOKill(this Component target, bool complete = false)
		{
			int killed = 0;
			foreach (Tween tween in TweenManager.Live())
			{
				if (!ReferenceEquals(tween.target, target) || tween.isNested) continue;
				tween.Kill(complete);
				killed++;
			}

			return killed;
		}
	}

	public static class DOTweenModuleUI
	{
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
			Tweener.Create(target, () => target.alpha, v => target.alpha = v, endValue, duration);

		public static Tweener DOFade(this Image target, float endValue, float duration) => FadeGraphic(target, endValue, duration);

		public static Tweener DOColor(this Image target, Color endValue, float duration) => ColorGraphic(target, endValue, duration);

		public static Tweener DOColor(this Graphic target, Color endValue, float duration) => ColorGraphic(target, endValue, duration);

		public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
			Tweener.Create(target, () => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp(endValue, 0f, 1f), duration);

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
			Tweener.Create(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
			Tweener.Create(target, () => target.anchoredPosition.x, v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y), endValue, duration);

		internal static Tweener ColorGraphic(Graphic target, Color endValue, float duration) =>
			Tweener.Create(target, () => target.color, v => target.color = v, endValue, duration);

		internal static Tweener FadeGraphic(Graphic target, float endValue, float duration) =>
			Tweener.Create(target, () => target.color.a, v => target.color = new Color(target.color.r, target.color.g, target.color.b, v), endValue, duration);
	}

	public static class DOTweenModuleSprite
	{
		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
			Tweener.Create(target, () => target.color.a, v => target.color = new Color(target.color.r, target.color.g, target.color.b, v), endValue, duration);
	}

	public static class ShortcutExtensionsTMPro
	{
		public static Tweener DOFade(this TMP_Text target, float endValue, float duration) => DOTweenModuleUI.FadeGraphic(target, endValue, duration);
	}
}
