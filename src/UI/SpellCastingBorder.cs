/*
 * Full-screen border overlay tinted in the color of the spell being cast. Create instantiates the
 * prefab under the window container and calls Initialize, which records the image's authored alpha
 * and starts the image transparent. Recolor fades out any current tint, sets the school color, and
 * fades back in. Hide and Show share one DOTween sequence and kill the previous one before
 * starting their own. HideAll and ShowAll fade the whole canvas group, separately from the image.
 */
using System;
using System.Threading.Tasks;
using Archmage.Combat;
using Archmage.GameSaveSystems;
using Defiance;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.UI
{
	public class SpellCastingBorder : MonoBehaviour
	{
		#region Settings

		[Header("Settings")]
		[SerializeField]
		private float animationDurationInSeconds = 0.1f;

		[SerializeField]
		private Ease animationEase = Ease.InOutCubic;

		#endregion

		#region Components

		[Header("Components")]
		[GetByTag("Canvas")]
		[SerializeField]
		private Canvas canvas;

		[GetByTag("Canvas")]
		[SerializeField]
		private CanvasGroup overallOpacityManager;

		[GetByTag("Image")]
		[SerializeField]
		private Image image;

		[GetByTag("Image")]
		[SerializeField]
		private CanvasGroup imageOpacityManager;

		#endregion

		/// <summary>
		/// Image alpha as set in the prefab, captured in Initialize before the image is faded to
		/// zero. Show fades back to this value instead of to 1.
		/// </summary>
		[NonSerialized]
		private float visibleImageAlpha;
		/// <summary>
		/// The single active fade on the image. It stays null until the first Hide or Show, which
		/// lets Recolor tell a first call from a refresh.
		/// </summary>
		private Sequence sequence;

		#region Setup

		private void Initialize()
		{
			canvas.worldCamera = Camera.main;
			overallOpacityManager.alpha = 1.0f;
			visibleImageAlpha = imageOpacityManager.alpha;
			imageOpacityManager.alpha = 0.0f;
		}
		#endregion

		public async Task Recolor(Spell spell)
		{
			// If a sequence already exists, this is a refresh instead of initialization
			if (sequence != null)
			{
				await Hide();
			}

			School school = spell.template.GetSchool();
			Color color;
			_ = ColorUtility.TryParseHtmlString(Tag.schoolColors[school], out color);
			image.color = color;

			await Show();
		}

		public async Task Hide()
		{
			// Killing the previous sequence stops a half-finished Show from fighting this fade
			// over the same alpha.
			sequence?.Kill();
			sequence = DOTween.Sequence();
			sequence.Append(imageOpacityManager.DOFade(0.0f, animationDurationInSeconds)
				.SetEase(animationEase));
			sequence.Play();
			await sequence.AsyncWaitForCompletion();
		}

		public async Task Show()
		{
			sequence?.Kill();
			sequence = DOTween.Sequence();
			sequence.Append(imageOpacityManager.DOFade(visibleImageAlpha, animationDurationInSeconds)
				.SetEase(animationEase));
			sequence.Play();
			await sequence.AsyncWaitForCompletion();
		}

		public async Task HideAll()
		{
			// The fade is not awaited, so the returned task completes before the fade finishes.
			overallOpacityManager.DOFade(0.0f, animationDurationInSeconds)
				.SetEase(animationEase);
		}

		public async Task ShowAll()
		{
			overallOpacityManager.DOFade(1.0f, animationDurationInSeconds)
				.SetEase(animationEase);
		}

		public async Task Dispose()
		{
			// Waits for the image fade to finish before destroying the game object, so the border
			// fades out instead of vanishing at once.
			await Hide();
			Destroy(gameObject);
		}

		public static SpellCastingBorder Create()
		{
			SpellCastingBorder instance = ResourceLoader.GetPrefabInstance<SpellCastingBorder>(WindowContainer.Get(), "UI/SpellCastingBorder");
			instance.Initialize();
			return instance;
		}
	}
}
