/*
 * Combines an optional tagged prefab display and an optional time-passing sound, each created only
 * when its constructor string has content. Starting the effect also runs a fade on the secondary
 * canvas.
 */
using System.Collections;
using Defiance;
using UnityEngine;

namespace Archmage
{
	public class IntersessionalSFE : ScreenFadeEffect
	{
		TimePassingSFE timePassing;
		DisplayPrefabSFE displayPrefab;

		public IntersessionalSFE(string prefabPath, string playSfx)
		{
			if(prefabPath.IsContent())
				displayPrefab = new DisplayPrefabSFE(prefabPath);
			if(playSfx.IsContent())
				timePassing = new TimePassingSFE(playSfx);
		}

		protected override void Start()
		{
			timePassing?.StartEffect();
			displayPrefab?.StartEffect();

			Game.Instance.screenFadeManager.FadeCoroutine(SecondaryFade);
		}

		protected override void Stop()
		{
			displayPrefab?.StopEffect();
			timePassing?.StopEffect();
		}

		IEnumerator SecondaryFade()
		{
			// Yields once before starting the secondary fade: one second out, a five-second hold,
			// and a zero-length fade-in that ends on its first frame.
			yield return new WaitForSeconds(0f);
			Game.Instance.screenFadeManager.FadeOldSecondary(1f,5,0);
		}
	}
}
