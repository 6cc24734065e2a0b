/*
 * Shows a window with a title, a description and a list of character creation rewards, built from
 * a prefab placed in the shared window container. Create instantiates the prefab and fills it.
 * Initialize clears the rewards container and lets each reward add its own element in list order.
 * The close button raises Closed before the window destroys itself.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Archmage.DataStructure;
using ResourceLoader = Archmage.GameSaveSystems.ResourceLoader;
using QFSW.QC;
using Archmage.Combat;
using Defiance;

namespace Archmage.UI.CharacterCreation
{
    [CommandPrefix("CharacterCreationSummaryWindow.")]
    public class CharacterCreationSummaryWindow : MonoBehaviour
    {
        [GetByTag("Title"), SerializeField] private TMP_Text titleText;
        [GetByTag("Description"), SerializeField] private TMP_Text descriptionText;
        [GetByTag("Close"), SerializeField] private Button closeButton;
        [GetByTag("RewardsContainer"), SerializeField] private Transform rewardsContainer;

        public event Action Closed;

        /// <summary>
        /// Awake runs when the active prefab is instantiated, so the close button is already wired
        /// by the time Create calls Initialize.
        /// </summary>
        private void Awake()
        {
            closeButton.onClick.AddListener(Close);
        }

        private void Initialize(string title, string description, List<CharacterCreationReward> rewards)
        {
            titleText.text = title;
            descriptionText.text = description;
            
            // Removes any elements already under the container, so only the given rewards are
            // shown.
            rewardsContainer.DestroyAllChildren();
            foreach (var r in rewards)
            {
                r.CreateElement(rewardsContainer);
            }
        }

        private void Close()
        {
            Closed?.Invoke();
            GameObject.Destroy(gameObject);
        }

        public static CharacterCreationSummaryWindow Create(string title, string description, List<CharacterCreationReward> rewards)
        {
            var window = ResourceLoader.GetPrefabInstance<CharacterCreationSummaryWindow>(WindowContainer.Get(),
                "Prefabs/Character Creation End Screen/CharacterCreationSummaryWindow");
            window.Initialize(title, description, rewards);

            return window;
        }

        /// <summary>
        /// Builds a sample list with a placeholder NPC at CloseFriend with 100 points and an Acid
        /// item. This exercises both the character label prefab and the plain label prefab.
        /// </summary>
        private static void CreateTestWindow(string title, string description)
        {
            List<CharacterCreationReward> rewards = new List<CharacterCreationReward>();
            rewards.Add(new RelationshipReward(Character.GeneratePlaceholderNPC(new System.Random()), RelationshipState.CloseFriend, 100));
            rewards.Add(new ItemReward(Item.CreateByTemplateId("Acid")));
            Create(title, description, rewards);
        }
    }
}
