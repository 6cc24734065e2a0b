/*
 * Clickable entry for one saved world in the world list. Create instantiates the WorldButton
 * prefab under the given transform and calls Initialize, which stores the header and fills in the
 * name and creation date. The difficulty icon is always hidden, and the info, history and map
 * fields are never filled here. A click wraps the stored header in a PayloadOnClick and raises
 * OnActivate for its subscribers.
 */
using Defiance;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
    public class WorldSelectButton : MonoBehaviour {
        /// <summary>
        /// The null-conditional invoke means a click with no subscribers does nothing.
        /// </summary>
        public event Action<PayloadOnClick> OnActivate;

        [GetByTag("Button"), SerializeField]
        private Button button;
        [GetByTag("WorldName"), SerializeField]
        private TMP_Text tmpTextWorldName;
        [GetByTag("Info"), SerializeField]
        private TMP_Text tmpTextWorldInfo;
        [GetByTag("CreationDate"), SerializeField]
        private TMP_Text tmpTextWorldCreatedDate;
        [GetByTag("History"), SerializeField]
        private TMP_Text tmpTextHistory;

        [GetByTag("MapIcon"), SerializeField]
        private Image imageMapIcon;
        [GetByTag("DifficultyIcon"), SerializeField]
        private Image imageDifficultyIcon;

        /// <summary>
        /// NonSerialized keeps this runtime header out of Unity serialization, and only Initialize
        /// sets it.
        /// </summary>
        [NonSerialized]
        private GameSaveHeader gameSaveHeader;

        private void Awake() {
            button.onClick.AddListener(ClickAction);
        }

        public void Initialize(GameSaveHeader world) {
            gameSaveHeader = world;
            
            var date = gameSaveHeader.GetSaveDateTime();
            // Short date and time follow the current culture's formats.
            string dateString = date.ToShortDateString() + " " + date.ToShortTimeString();

            tmpTextWorldName.text = gameSaveHeader.name;
            tmpTextWorldCreatedDate.text = "Created: " + dateString;

            imageDifficultyIcon.gameObject.SetActive(false);
        }

        private void ClickAction() {
            PayloadOnClick payload = new PayloadOnClick(gameSaveHeader);
            OnActivate?.Invoke(payload);
        }

        public static WorldSelectButton Create(Transform transform, GameSaveHeader headerData)
        {
            WorldSelectButton asset = Archmage.GameSaveSystems.ResourceLoader.GetPrefabInstance<WorldSelectButton>(transform, "Prefabs/ChooseWorldScreen/WorldButton");
            asset.Initialize(headerData);
            return asset;
        }

        /// <summary>
        /// Carries the clicked world's header to OnActivate listeners.
        /// </summary>
        public class PayloadOnClick {
            public GameSaveHeader gameSaveHeader;

            public PayloadOnClick(GameSaveHeader gameSaveHeader) {
                this.gameSaveHeader = gameSaveHeader;
            }
        }
    }
}
