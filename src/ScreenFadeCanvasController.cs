/*
 * Drives one full-screen CanvasGroup through a fade cycle: out to opaque, a hold, then back to
 * transparent. Each stage is timed with unscaled time, so fades keep running while the game is
 * paused. FadeNew or FadeOldSecondary starts a cycle, and Update hands each frame to the step
 * method mapped to the current state. Each transition invokes the matching callback with the
 * primaryController flag, so the manager can tell primary from secondary, and then clears it so it
 * fires once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
	public class ScreenFadeCanvasController : MonoBehaviour
	{
		public bool primaryController = true;

		[SerializeField]
		CanvasGroup fadeCanvas;

		FadeState fadeState;

		Action<bool> fadeOutFinished;
		Action<bool> fadeHoldStart;
		Action<bool> fadeHoldFinished;
		Action<bool> fadeInFinished;

		float fadeOutTime;
		float fadeHoldTime;
		float fadeInTime;

		float timer;
		float startAlpha;

		Dictionary<FadeState, Action> fadeProcess;

		void Start()
		{
			// Registers as primary or secondary with the manager according to the inspector flag.
			Game.Instance.screenFadeManager.RegisterController(this, primaryController);

			fadeState = FadeState.None;

			timer = 0;

			fadeProcess = new Dictionary<FadeState, Action>
			{
				{FadeState.FadingOut, FadeOutProcess},
				{FadeState.FadedOut, HoldProcess},
				{FadeState.FadingIn, FadeInProcess}
			};
		}

		void Update()
		{
			if (fadeState != FadeState.None)
			{
				fadeProcess[fadeState].Invoke();
			}
		}

		public void FadeNew(float fadeOutTime, float fadeHoldTime, float fadeInTime,
		                    Action<bool> fadeOutFinished,
		                    Action<bool> fadeHoldStart,
		                    Action<bool> fadeHoldFinished,
		                    Action<bool> fadeInFinished)
		{
			this.fadeOutTime = fadeOutTime;
			this.fadeHoldTime = fadeHoldTime;
			this.fadeInTime = fadeInTime;

			this.fadeOutFinished = fadeOutFinished;
			this.fadeHoldStart = fadeHoldStart;
			this.fadeHoldFinished = fadeHoldFinished;
			this.fadeInFinished = fadeInFinished;
			
			fadeState = FadeState.FadingOut;
			timer = 0;
			// Starts from the current alpha, so restarting mid-fade continues from the present
			// opacity instead of jumping.
			startAlpha = fadeCanvas.alpha;
			
			fadeCanvas.gameObject.SetActive(true);
		}

		public void FadeOldSecondary(float fadeOutTime, float fadeHoldTime, float fadeInTime, 
		                             Action<bool> fadeOutFinished,
		                             Action<bool> fadeInFinished)
		{
			this.fadeOutTime = fadeOutTime;
			this.fadeHoldTime = fadeHoldTime;
			this.fadeInTime = fadeInTime;

			this.fadeOutFinished = fadeOutFinished;
			this.fadeInFinished = fadeInFinished;
			
			fadeState = FadeState.FadingOut;
			timer = 0;
			startAlpha = fadeCanvas.alpha;
			
			fadeCanvas.gameObject.SetActive(true);
		}

		public bool FadeInProgress => fadeState != FadeState.None;

		public void FadeIn()
		{
			OnHoldFinished();
			// Set after OnHoldFinished, which sets it to 1, so the fade-in starts from the present
			// alpha.
			startAlpha = fadeCanvas.alpha;
		}

		public void Skip(float fadeInTime)
		{
			this.fadeInTime = fadeInTime;
			
			// From FadingOut both checks pass in one call: OnFadedOut moves the state to FadedOut,
			// and the second check then starts the fade-in at once.
			if(fadeState == FadeState.FadingOut)
				OnFadedOut();
			
			if(fadeState == FadeState.FadedOut)
				OnHoldFinished();
		}

		void FadeOutProcess()
		{
			timer += Time.unscaledDeltaTime;
			// The 0.33 power front-loads the fade; an eighth of the way through, alpha is already
			// about halfway to opaque. Lerp clamps, so alpha never passes 1.
			fadeCanvas.alpha = Mathf.Lerp(startAlpha, 1, Mathf.Pow(timer / fadeOutTime, 0.33f));

			if (timer > fadeOutTime)
			{
				OnFadedOut();
			}
		}

		void OnFadedOut()
		{
			fadeState = FadeState.FadedOut;
			timer = 0;
			
			fadeOutFinished?.Invoke(primaryController);
			fadeOutFinished = null;
			
			fadeHoldStart?.Invoke(primaryController);
			fadeHoldStart = null;
		}

		void HoldProcess()
		{
			timer += Time.unscaledDeltaTime;
			// With an infinite hold time this never fires, so the hold lasts until FadeIn or Skip.
			if (timer > fadeHoldTime)
			{
				OnHoldFinished();
			}
		}

		void OnHoldFinished()
		{
			fadeState = FadeState.FadingIn;
			timer = 0;
			
			startAlpha = 1;
			
			fadeHoldFinished?.Invoke(primaryController);
			fadeHoldFinished = null;
		}

		void FadeInProcess()
		{
			timer += Time.unscaledDeltaTime;
			fadeCanvas.alpha = Mathf.Lerp(startAlpha, 0, timer / fadeInTime);

			if (timer > fadeInTime)
			{
				fadeState = FadeState.None;
				timer = 0;
				startAlpha = 0;
				
				fadeCanvas.gameObject.SetActive(false);
				
				fadeInFinished?.Invoke(primaryController);
				fadeInFinished = null;
			}
		}

		enum FadeState
		{
			None,
			FadingOut,
			FadedOut,
			FadingIn
		}
	}
}
