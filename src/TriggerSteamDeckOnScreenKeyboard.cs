/*
 * Opens and closes the Steam Deck floating on-screen keyboard as the first TMP input field under
 * this object is selected and deselected. Awake finds that field, and OnEnable and OnDisable
 * attach and detach the two handlers. Each handler acts only when Steam is initialized and running
 * on a Steam Deck, and failures are reported through DLogger.
 */
using System.Linq;
using Archmage;
using Defiance;
using TMPro;
using UnityEngine;

public class TriggerSteamDeckOnScreenKeyboard : MonoBehaviour
{
    private TMP_InputField input;

    void Awake()
    {
        // If no input field exists among the children, this stays null and the enable and disable
        // hooks do nothing.
        input = gameObject.GetComponentsInChildren<TMP_InputField>().ToList().FirstOrDefault();
    }

    void HandleTextInputSelection(string text)
    {
        Player.Log($"Selected input field with text {text}");
        // The text field region given to Steam uses the field's preferred width and height at
        // position 0,0.
        if (SteamManager.Initialized && Steamworks.SteamUtils.IsSteamRunningOnSteamDeck())
            if (!Steamworks.SteamUtils.ShowFloatingGamepadTextInput(Steamworks.EFloatingGamepadTextInputMode.k_EFloatingGamepadTextInputModeModeMultipleLines, 0, 0, (int) input.preferredWidth, (int) input.preferredHeight))
                DLogger.Error(851, $"Failed to show on-screen keyboard", ErrorSeverity.Discard, ProcessTag.Steam);
    }

    void HandleTextInputDeselection(string text)
    {
        Player.Log($"DE-selected input field with text {text}");
        if (SteamManager.Initialized && Steamworks.SteamUtils.IsSteamRunningOnSteamDeck())
            if (!Steamworks.SteamUtils.DismissFloatingGamepadTextInput())
                DLogger.Error(852, $"Failed to dismiss on-screen keyboard", ErrorSeverity.Discard, ProcessTag.Steam);
    }

    void OnEnable()
    {
        if (input == null)
            return;
        
        input.onSelect.AddListener(HandleTextInputSelection);
        input.onDeselect.AddListener(HandleTextInputDeselection);
    }

    /// <summary>
    /// Removing the same methods undoes the OnEnable subscription, so a disabled object no longer
    /// reacts to selection.
    /// </summary>
    void OnDisable()
    {
        if (input == null)
            return;
        
        input.onSelect.RemoveListener(HandleTextInputSelection);
        input.onDeselect.RemoveListener(HandleTextInputDeselection);
    }
}
