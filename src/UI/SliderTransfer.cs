/*
 * A popup for picking a quantity. Create instantiates the prefab under a parent, then sets the
 * title and a slider range from 1 to maxValue. Moving the slider shows its value with group
 * separators and no decimals. Confirm raises OnConfirm with the slider value and then destroys the
 * popup. Cancel and the background button destroy it without raising the event, so handlers must
 * be attached to the returned instance before the user confirms.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using Defiance;
using Archmage.GameSaveSystems;

namespace Archmage.UI
{
    public class SliderTransfer : MonoBehaviour
    {
        [GetByTag("Title")]
        [SerializeField]
        public TMP_Text textTitle;

        [GetByTag("Quantity")]
        [SerializeField]
        public TMP_Text textAmount;

        [GetByTag("Slider")]
        [SerializeField]
        Slider slider;

        [GetByTag("CancelButton")]
        [SerializeField]
        public Button cancelButton;

        [GetByTag("ConfirmButton")]
        [SerializeField]
        public Button confirmButton;

        [GetByTag("BackgroundButton")]
        [SerializeField]
        public Button backgroundButton;

        public event Action<float> OnConfirm;

        void Awake()
        {
            // Awake runs when the prefab is instantiated, so these listeners are already in place
            // when Create calls Initialize.
            this.slider.onValueChanged.AddListener(SliderValueUpdated);
            this.confirmButton.onClick.AddListener(Confirm);
            this.cancelButton.onClick.AddListener(Close);
            this.backgroundButton.onClick.AddListener(Close);
        }

        void Initialize(string sliderName, float maxValue)
        {
            // The lowest selectable amount is 1, never 0.
            slider.minValue = 1;
            slider.maxValue = maxValue;
            textTitle.text = sliderName;
        }

        void SliderValueUpdated(float value)
        {
            // N0 rounds to a whole number using the current culture. For example, 12345.6 shows as
            // 12,346 under an English culture.
            var str = value.ToString("N0");

            textAmount.text = str;
        }

        void Confirm()
        {
            // The raw float value is passed on, and any rounding to a whole number is left to the
            // subscriber.
            OnConfirm?.Invoke(slider.value);
            Close();
        }

        void Close()
        {
            Destroy(gameObject);
        }

        public static SliderTransfer Create(Transform parentTransform, string sliderName, float maxValue)
        {
            var popup = ResourceLoader.GetPrefabInstance<SliderTransfer>(parentTransform, "UI/Windows/WindowSliderTransfer");
            popup.Initialize(sliderName, maxValue);
            return popup;
        }
    }
}
