/*
 * Drives one conversation option button. Its type picks the text color, hovering dims that color
 * and broadcasts any tooltip, and a click runs the stored action. A click logs an error instead if
 * no action is set or the type is Unclickable. OnEnable applies the default color only while no
 * type has been set.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Defiance;

namespace Archmage
{
    /// <summary>
    /// This corresponds to a single option the <see cref="PlayerConversationOptionUI"/> object.
    /// 
    /// Specifically, for the thing that is a text string and a button that corresponds to the player
    /// being able to enter text and then pick a response from a list.
    /// </summary>
    public class PlayerConversationOptionUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public enum OptionType
        {
            Unset,
            Default,
            Unclickable,
            Purchase,
            Skill,
            Quest
        }

        public string promptText;
        public string tooltip;

        public Action action;
        public Button button;
        public TMP_Text text;

        [SerializeField] private Color defaultColor;
        [SerializeField] private Color unclickableColor;
        [SerializeField] private Color purchaseColor;
        [SerializeField] private Color skillColor;
        [SerializeField] private Color questColor;

        /// <summary>
        /// Unset only marks that SetColorByType has not run yet, and GetColorByType maps it, like
        /// Default, to defaultColor.
        /// </summary>
        private OptionType type = OptionType.Unset;

        public void OnEnable()
        {
            if (type == OptionType.Unset)
            {
                SetColorByType(OptionType.Default);
            }
        }

        public void OnDisable()
        {
            // Hiding the tooltip on disable keeps it from staying on screen when a hovered option
            // is removed.
            Messenger.Broadcast(Events.HideTooltip);
        }

        public void OnClick()
        {
            // The action is checked before the type, so an unclickable option with no action logs
            // the missing-action error.
            if (action == null)
            {
                DLogger.Error(507, $"Player selected '{promptText}' but it had no action assigned.");
                return;
            }
            else if (type == OptionType.Unclickable)
            {
                DLogger.Error(948, $"Player selected '{promptText}' but it should be unselectable.", ErrorSeverity.Warning, ProcessTag.UI);
                return;
            }
            Player.Log($"Player selected '{promptText}'.");

            action();
        }

        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            // Multiplying scales RGB by 0.8 and keeps alpha, so white (1,1,1) becomes
            // (0.8,0.8,0.8).
            Color newC = GetColorByType(type) * new Color(0.8f, 0.8f, 0.8f, 1f);
            text.color = newC;

            if (string.IsNullOrWhiteSpace(tooltip))
            {
                return;
            }

            Messenger<ToolTipData>.Broadcast(Events.ShowTooltip, new ToolTipData(tooltip));
        }

        public void OnPointerExit(PointerEventData pointerEventData)
        {
            // Restores the undimmed color for the current type.
            text.color = GetColorByType(type);
            Messenger.Broadcast(Events.HideTooltip);
        }

        public Color GetColorByType(OptionType type)
        {
            Color thisColor = type switch
            {
                OptionType.Unclickable => unclickableColor,
                OptionType.Purchase => purchaseColor,
                OptionType.Skill => skillColor,
                OptionType.Quest => questColor,
                _ => defaultColor,
            };
            return thisColor;
        }

        public void SetColorByType(OptionType type)
        {
            this.type = type;
            text.color = GetColorByType(type);
        }
    }
}
