using System;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    /// <summary>
    /// This is a simple class that represents data that can procedurally generate a conversation option
    /// stored in the <see cref="Category"/> variables.
    /// </summary>
    public class ConversationOption
    {
        /// <summary>
        /// Shown after a number prefix in the UI.
        /// </summary>
        public string text;
        public string tooltip;
        public Action action;
        public PlayerConversationOptionUI.OptionType optionType = PlayerConversationOptionUI.OptionType.Default;

        /// <summary>
        /// Takes in a conversation option prefab, and returns a properly set up instance of it.
        /// </summary>
        /// <param name="prefab">The conversation option prefab to instantiate.</param>
        /// <param name="parent">Parent transform for the instance of the prefab</param>
        /// <param name="i">Number shown in front of the option text.</param>
        /// <returns>The set up instance.</returns>
        public PlayerConversationOptionUI Instantiate(PlayerConversationOptionUI prefab, Transform parent, int i)
        {
            PlayerConversationOptionUI instance = UnityEngine.Object.Instantiate(prefab, parent);
            // A call with i set to 2 and text "Leave" shows "2. Leave".
            instance.promptText = $"{i}. {text}";
            instance.action = action;
            instance.tooltip = tooltip;

            // Sets the type before OnEnable can run its Unset fallback, so the chosen color is
            // kept.
            instance.SetColorByType(optionType);

            if (optionType == PlayerConversationOptionUI.OptionType.Unclickable)
            {
                // Disabling the button is a second guard on top of the Unclickable check in
                // OnClick.
                instance.button.interactable = false;
            }

            instance.text.text = instance.promptText;
            // Each call adds one click listener to a fresh instance, so every option gets exactly
            // one.
            instance.button.onClick.AddListener(instance.OnClick);

            return instance;
        }
    }
}
