/*
 * Shows a result summary window with a title, an optional description and an optional image, and
 * closes it when Continue is pressed. Closing applies the player's delayed experience gains,
 * raises OnClose and destroys the window.
 */
using Archmage.GameSaveSystems;
using Archmage.UI;
using Defiance;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class WindowSummary : MonoBehaviour
    {
        [SerializeField][GetByTag("TitleText")] TMP_Text titleText;
        [SerializeField][GetByTag("ResultImage")] Image resultImage;
        [SerializeField][GetByTag("DescriptionText")] TMP_Text descriptionText;
        [SerializeField][GetByTag("ContinueButton")] Button continueButton;

        public event Action OnClose;

        /// <summary>
        /// Awake runs when the prefab is instantiated, before Create calls Initialize, so Continue
        /// is wired before any content is set.
        /// </summary>
        private void Awake()
        {
            continueButton.onClick.AddListener(Close);
        }

        private void Initialize(string title, string description = null, string image = null)
        {
            titleText.text = title;

            // A null description removes the text object entirely, and a null image keeps the
            // prefab's default sprite.
            if(description == null)
            {
                Destroy(descriptionText.gameObject);
            }
            else
            {
                descriptionText.text = description;
            }

            if (image != null)
            {
                resultImage.sprite = SpriteCache.GetImage(image);
            }
        }

        void Close()
        {
            // Delayed gains are applied before OnClose, so listeners see the updated experience.
            Game.Instance.player.statExp.ApplyDelayedGains(false);
            OnClose?.Invoke();
            Destroy(gameObject);
        }

        public static WindowSummary Create(string title, string description = null, string image = null)
        {
            var summaryWindow = Archmage.GameSaveSystems.ResourceLoader.GetPrefabInstance<WindowSummary>(WindowContainer.Get(), "UI/Windows/WindowSummary");
            summaryWindow.Initialize(title, description, image);
            return summaryWindow;
        }
    }
}
