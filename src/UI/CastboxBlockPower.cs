/*
 * Provides a castbox block that hosts a school-specific power slider and forwards its integer
 * value through OnUpdate. Create instantiates the hover box prefab and runs Initialize. Initialize
 * clears the slider placement, creates a CastboxPowerSlider for the school, and relays that
 * slider's updates.
 */
using Archmage.DataStructure;
using System;
using UnityEngine;
using Archmage.GameSaveSystems;
using Defiance;

namespace Archmage.UI
{
	public class CastboxBlockPower : MonoBehaviour
	{
		[GetByTag("SliderPlacement")][SerializeField] Transform sliderPlacement;
		public event Action<int> OnUpdate;

		void Initialize(School school, int startingValue) {
			// Any earlier slider is destroyed first, so only one slider's updates reach this
			// block.
			sliderPlacement.DestroyAllChildren();
			CastboxPowerSlider slider = CastboxPowerSlider.Create(sliderPlacement, school, startingValue);
			// Subscribers to OnUpdate receive the slider's truncated integer value, not the raw
			// float.
			slider.OnUpdate += UpdateSliderValue;
		}

		void UpdateSliderValue(int value) {
			OnUpdate?.Invoke(value);
		}

		public static CastboxBlockPower Create(Transform parentTransform, School school, int startingValue) {
			CastboxBlockPower instance = ResourceLoader.GetPrefabInstance<CastboxBlockPower>(parentTransform, "UI/Windows/WindowCastbox/SliderVarients/HoverSliderBox");
			instance.Initialize(school, startingValue);
			return instance;
		}
	}
}
