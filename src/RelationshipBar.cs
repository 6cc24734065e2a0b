/*
 * Shows how one character feels about another as a colored bar. UpdateBar stores the character and
 * relationship, picks a color from the relationship state, tints every colored element, and sets
 * the fill images and slider from the progress within the current state. Hovering builds a tooltip
 * with the score text, the progress inside the state and any job perk text; leaving hides the
 * tooltip. The stored fields are shared between the two paths, so the hover text reflects the last
 * UpdateBar call.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage
{
    public class RelationshipBar : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public List<Image> coloredElements;
        public Color bestFriendColor;
        public Color goodFriendColor;
        public Color friendColor;
        public Color likeColor;
        public Color approveColor;
        public Color indifferentColor;
        public Color ambivalentColor;
        public Color cautiousColor;
        public Color disapproveColor;
        public Color dislikeColor;
        public Color despiseColor;
        public Color hateColor;
        public Color loatheColor;
        public List<Image> fillImages;
        public Slider slider;
        public UIParticle sparks;

        Character character;
        Relationship relationship;

        /// <summary>
        /// Before the first UpdateBar with a relationship, hovering shows nothing.
        /// </summary>
        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            if (relationship == null)
                return;

            String output = Relationship.RelationshipScoreInText((int)relationship.strength, false, true) ?? "";

            var state = relationship.GetState();
            // BestFriend is shown as an open count above its minimum with no maximum. Other states
            // show progress against the state's span: with strength 57, minimum 50 and maximum 60,
            // the text is " (7/10 Relationship)".
            if (state == RelationshipState.BestFriend)
            {
                var min = (int)Relationship.GetMin(state);
                var level = (int)relationship.strength - min;
                output += $" ({level} Relationship)";
            }
            else
            {
                var min = (int)Relationship.GetMin(state);
                var level = (int)relationship.strength - min;
                var max = (int)Relationship.GetMax(state) - min;

                output += $" ({level}/{max} Relationship)";
            }

            // Null-conditional calls let a bar with no character or no job skip the extra line.
            var jobTooltip = character?.Job?.GetFullJobPerkTooltip();
            if (jobTooltip != null)
            {
                output += $"\n{jobTooltip}";
            }

            var toolTipData = new ToolTipData(output);
            Messenger<ToolTipData>.Broadcast(Events.ShowTooltip, toolTipData);
        }

        public void OnPointerExit(PointerEventData pointerEventData)
        {
            Messenger.Broadcast(Events.HideTooltip);
        }

        /// <summary>
        /// A null relationship hides the whole bar and keeps the previously stored character and
        /// relationship.
        /// </summary>
        public void UpdateBar(Character character, Relationship relationship, bool playEffects = false)
        {
            if (relationship == null)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);

            this.character = character;
            this.relationship = relationship;
            if (relationship == null)
                return;

            var state = relationship.GetState();

            Color setColor;
            // Any state without a case here is drawn white.
            switch (state)
            {
                case RelationshipState.Loathe:
                    setColor = loatheColor;
                    break;
                case RelationshipState.Hate:
                    setColor = hateColor;
                    break;
                case RelationshipState.Despise:
                    setColor = despiseColor;
                    break;
                case RelationshipState.Disapprove:
                    setColor = disapproveColor;
                    break;
                case RelationshipState.Ambivalent:
                    setColor = ambivalentColor;
                    break;
                case RelationshipState.NoOpinion:
                    setColor = indifferentColor;
                    break;
                case RelationshipState.Acquaintance:
                    setColor = approveColor;
                    break;
                case RelationshipState.CasualFriend:
                    setColor = likeColor;
                    break;
                case RelationshipState.GoodFriend:
                    setColor = friendColor;
                    break;
                case RelationshipState.CloseFriend:
                    setColor = goodFriendColor;
                    break;
                case RelationshipState.BestFriend:
                    setColor = bestFriendColor;
                    break;
                default:
                    setColor = Color.white;
                    break;
            }
            SetColor(setColor);

            Defiance.DLogger.Log($"Setting relationship bar color based on {state} and relationship level {relationship.strength}", Defiance.ProcessTag.Relationships);

            float percent;
            // Loathe and BestFriend are the two ends of the scale, so they are drawn as full
            // instead of asking for progress.
            if (state == RelationshipState.Loathe || state == RelationshipState.BestFriend)
            {
                percent = 100;
            }
            else
            {
                percent = relationship.GetProgressPercent();
            }

            // The fill and the slider use slightly different offsets and scales: a percent of 0.5
            // gives a fill of (0.58 × 0.84) = 0.4872 and a slider value of (0.59 × 0.82) = 0.4838.
            // The value 100 used for the end states is well above 1; Unity's Image clamps
            // fillAmount to the 0–1 range.
            var correctedFill = (percent + .08f) * .84f;

            for (int i = 0; i < fillImages.Count; i++)
                fillImages[i].fillAmount = correctedFill;

            var sliderValue = (percent + .09f) * .82f;
            slider.value = sliderValue;

            // Sparks only play when the caller asks, so ordinary refreshes stay quiet.
            if (playEffects)
                sparks.Play();
        }

        private void SetColor(Color color)
        {
            // Guarded so a bar with no elements assigned in the inspector can still be updated.
            if (coloredElements == null)
                return;

            for (int i = 0; i < coloredElements.Count; i++)
            {
                coloredElements[i].color = color;
            }
        }
    }
}
