/*
 * A Unity panel that shows one card per knowledge entry, in the manager's grouped order, and can
 * make the cards clickable. SelectKnowledge stores a one-shot callback and redraws the panel with
 * clickable cards. A card click passes its entry to that callback, clears it, and broadcasts the
 * event that hides the selector. The close button broadcasts the same hide event without calling
 * the callback.
 */
using Defiance;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class KnowledgeSelectorUI : MonoBehaviour
    {
        public KnowledgeCardUI knowledgeCardPrefab;
        public Transform knowledgePanel;
        public Button closeButton;

        public event System.Action<Knowledge> knowledgeSelected;

        private void Start()
        {
            closeButton.onClick.AddListener(HandleCloseButton);
        }

        public void SelectKnowledge(System.Action<Knowledge> knowledgeCallback)
        {
            // Replaces any earlier callback, so only the latest caller receives a selection.
            knowledgeSelected = knowledgeCallback;
            UpdateKnowledgeScreen(true);
        }

        public void UpdateKnowledgeScreen(bool interactable = false)
        {
            ClearKnowledgePanels();
            PopulateKnowledgePanels(interactable);
        }

        private void ClearKnowledgePanels()
        {
            // Every refresh destroys all old cards first, so click subscriptions never build up
            // across redraws.
            knowledgePanel.DestroyAllChildren();
        }

        private void PopulateKnowledgePanels(bool interactable)
        {
            // With the feature off, the panel stays empty after clearing.
            if (!Constants.FeatureToggles.KnowledgeSystem)
                return;

            foreach (Knowledge knowledge in Game.Instance.knowledgeManager.GetOrderedKnowledge())
            {
                KnowledgeCardUI cardUI = Instantiate(knowledgeCardPrefab, knowledgePanel);
                FillKnowledgeCardDetails(knowledge, cardUI, interactable);
            }
        }

        private void FillKnowledgeCardDetails(Knowledge knowledge, KnowledgeCardUI cardUI, bool interactable)
        {
            if (interactable)
            {
                // Only interactable redraws subscribe the handler; cards drawn by a plain refresh
                // ignore clicks.
                cardUI.knowledgeCardClicked += HandleCardClicked;
            }

            // A null entry still shows UNSET text on its card, then logs an error and leaves the
            // card without an image, tint or entry.
            cardUI.title.text = knowledge?.title ?? "UNSET";
            cardUI.description.text = knowledge?.description ?? "UNSET";
            if (knowledge == null)
            {
                DLogger.Error(424, $"{knowledge} passed was null.", Defiance.ProcessTag.UI);
                return;
            }
            // The image is loaded only when a sprite path is set; otherwise the prefab's sprite
            // stays.
            if (!knowledge.spritePath.IsEmpty())
            {
                cardUI.image.sprite = Resources.Load<Sprite>(knowledge.spritePath);
            }
            cardUI.knowledge = knowledge;
            if (knowledge.cardTint != null)
            {
                // Maps the 0 to 255 tint channels onto Unity's 0 to 1 range, e.g. (255, 55, 20)
                // becomes about (1.0, 0.216, 0.078).
                cardUI.card.color = new UnityEngine.Color(knowledge.cardTint.Item1 / 255f,
                knowledge.cardTint.Item2 / 255f,
                knowledge.cardTint.Item3 / 255f);
            }
        }

        private void HandleCardClicked(Knowledge knowledge)
        {
            knowledgeSelected?.Invoke(knowledge);
            // The callback is cleared so that a later click does not reach a caller that has
            // already received its selection.
            knowledgeSelected = null;
            Messenger.Broadcast(Events.HideKnowledgeSelector);
        }

        private void HandleCloseButton()
        {
            Messenger.Broadcast(Events.HideKnowledgeSelector);
        }
    }
}
