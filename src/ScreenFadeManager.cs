/*
 * Coordinates screen fades across a primary and a secondary canvas controller that register
 * themselves, and runs effects alongside them. Fade stops any previous effects, starts the
 * fade-out effect at once and hands the controller its own completion methods. These stop the
 * fade-out effect when the screen is dark, run the main effect during the hold, and fire the
 * one-shot public events when fade-out and fade-in finish. The bool passed back by a controller
 * routes its completion to the primary or secondary events.
 */
using System;
using System.Collections;
using Defiance;
using UnityEngine;

namespace Archmage
{
	public class ScreenFadeManager
	{
		ScreenFadeCanvasController canvasController;
		ScreenFadeCanvasController secondaryCanvasController;

		ScreenFadeEffect fadeOutEffect;
		ScreenFadeEffect fadeEffect;


		public event Action fadedOutCallback;
		public event Action fadedInCallback;
		public event Action secondaryFadedOutCallback;
		public event Action secondaryFadedInCallback;


		public ScreenFadeManager()
		{
		}

		public void RegisterController(ScreenFadeCanvasController canvasController, bool primary = true)
		{
			if (primary)
			{
				this.canvasController = canvasController;
			}
			else
			{
				secondaryCanvasController = canvasController;
			}
		}

		public void Fade(float fadeTime, ScreenFadeEffect fadeOutEffect = null, ScreenFadeEffect mainEffect = null)
		{
			// The hold is infinite, so the screen stays dark until FadeIn or Skip.
			Fade(fadeTime, float.PositiveInfinity, fadeTime, fadeOutEffect, mainEffect);
		}

		public void Fade(float fadeOutTime, float fadeInTime, ScreenFadeEffect fadeOutEffect = null, ScreenFadeEffect mainEffect = null)
		{
			Fade(fadeOutTime, float.PositiveInfinity, fadeInTime, fadeOutEffect, mainEffect);
		}

		public void FadeOldSecondary(float fadeOutTime, float fadeHoldTime, float fadeInTime)
		{
			secondaryCanvasController.FadeOldSecondary(fadeOutTime, fadeHoldTime, fadeInTime, FadeOutFinished, FadeInFinished);
		}

		public void Fade(float fadeOutTime, float fadeHoldTime, float fadeInTime, ScreenFadeEffect fadeOutEffect = null, ScreenFadeEffect mainEffect = null)
		{
			this.fadeOutEffect?.StopEffect();
			fadeEffect?.StopEffect();
			fadeOutEffect?.StartEffect();
			this.fadeOutEffect = fadeOutEffect;
			fadeEffect = mainEffect;
			canvasController.FadeNew(fadeOutTime, fadeHoldTime, fadeInTime, FadeOutFinished, FadeHoldBegin, FadeHoldFinished, FadeInFinished);
		}

		public void FadeHelper(Action action, ScreenFadeEffect fadeOutEffect = null, ScreenFadeEffect mainEffect = null)
		{
			fadedInCallback += action;
			// The action joins fadedInCallback and runs once the primary canvas has faded back in,
			// after 0.5 s out, a 3.5 s hold and 0.5 s in.
			Fade(0.5f, 3.5f, 0.5f, fadeOutEffect, mainEffect);
		}

		public void FadeIn()
		{
			canvasController.FadeIn();
			// Both controllers must be registered, since FadeIn, Skip and FadeInProgress use both.
			secondaryCanvasController.FadeIn();
		}

		public void Skip(float fadeInTime = 0.5f)
		{
			canvasController.Skip(fadeInTime);
			secondaryCanvasController.Skip(fadeInTime);
		}

		public bool FadeInProgress => canvasController.FadeInProgress || secondaryCanvasController.FadeInProgress;

		void FadeOutFinished(bool primary = true)
		{
			if (primary)
			{
				fadeOutEffect?.StopEffect();
				fadeOutEffect = null;
				fadedOutCallback?.Invoke();
				// Cleared after invoking, so subscribers run once per fade and must subscribe
				// again for the next one.
				fadedOutCallback = null;
			}
			else
			{
				secondaryFadedOutCallback?.Invoke();
				secondaryFadedOutCallback = null;
			}
		}

		void FadeHoldBegin(bool primary = true)
		{
			fadeEffect?.StartEffect();
		}

		void FadeHoldFinished(bool primary = true)
		{
			fadeEffect?.StopEffect();
			fadeEffect = null;
		}

		void FadeInFinished(bool primary = true)
		{
			if (primary)
			{
				fadedInCallback?.Invoke();
				fadedInCallback = null;
			}
			else
			{
				secondaryFadedInCallback?.Invoke();
				secondaryFadedInCallback = null;
			}
		}

		public GameObject GetTaggedObject(string tag)
		{
			return canvasController.gameObject.GetChildByCustomTag(tag, true);
		}

		public void FadeCoroutine(Func<IEnumerator> coroutine)
		{
			// Stops every coroutine on the primary controller first, so starting one cancels any
			// other coroutine run through here, such as a volume fade.
			canvasController.StopAllCoroutines();
			canvasController.StartCoroutine(coroutine());
		}
	}
}
