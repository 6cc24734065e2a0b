/*
 * Provides the power slider for a spell school. A static table maps each school to a prefab path,
 * and Create picks the prefab for the given school and sets its starting value. After that, user
 * changes to the Unity Slider are converted to int and raised through OnUpdate.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Defiance;

namespace Archmage.UI
{
	public class CastboxPowerSlider : MonoBehaviour
	{
		[GetByTag("Slider")][SerializeField]Slider slider = null;

		/// <summary>
		/// School.None shares the Arcane prefab path. Create uses the dictionary indexer, so a
		/// school missing from this table throws KeyNotFoundException.
		/// </summary>
		[NonSerialized]static Dictionary<School, string> castboxPrefabs = new Dictionary<School, string>();
        static CastboxPowerSlider() {
			castboxPrefabs.Add(School.Arcane, "UI/Windows/WindowCastbox/SliderVarients/ArcaneSlider");
			castboxPrefabs.Add(School.Fire, "UI/Windows/WindowCastbox/SliderVarients/FireSlider");
			castboxPrefabs.Add(School.Ice, "UI/Windows/WindowCastbox/SliderVarients/IceSlider");
			castboxPrefabs.Add(School.Storm, "UI/Windows/WindowCastbox/SliderVarients/StormSlider");
			castboxPrefabs.Add(School.Earth, "UI/Windows/WindowCastbox/SliderVarients/EarthSlider");
			castboxPrefabs.Add(School.None, "UI/Windows/WindowCastbox/SliderVarients/ArcaneSlider");
		}

		public event Action<int> OnUpdate;

		void Awake()
        {
			// The serialized reference is replaced by a lookup through the custom-tag helper, so
			// the slider found in the instantiated prefab is the one used.
			slider = gameObject.GetChildByCustomTag<Slider>("Slider", true);
			slider.onValueChanged.AddListener(UpdateSliderValue);
		}

		void Initialize(int powerLevel) {
			// SetValueWithoutNotify sets the starting value without invoking onValueChanged, so
			// OnUpdate fires only for later changes.
			slider.SetValueWithoutNotify(powerLevel);
		}

		void UpdateSliderValue(float value) {
			// The cast truncates toward zero, so a value of 3.7 is reported as 3.
			OnUpdate?.Invoke((int)value);
		}

		public static CastboxPowerSlider Create(Transform parentTransform, School school, int startingValue) {
			string prefabName = castboxPrefabs[school];
			CastboxPowerSlider instance = ResourceLoader.GetPrefabInstance<CastboxPowerSlider>(parentTransform, prefabName);
			instance.Initialize(startingValue);
			return instance;
		}
	}
}
