/*
 * Shows a popup when a spell school reaches a new rank, listing the spells that rank unlocks as
 * selection buttons. Create loads the prefab under the window container, stores the two callbacks
 * and calls Initialize. Clicking a button calls SelectionChanged, which records the choice,
 * enables confirm and enlarges that button. Confirming passes the chosen spell's GUID and the
 * unlock data to OnSpellSelected, then ExitNotification calls OnWindowClosed and destroys the
 * popup.
 */
using Defiance;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Archmage.GameSaveSystems;
using Archmage.UI;

namespace Archmage
{
    public class WindowSpellUnlockedNotificationPopup : MonoBehaviour
    {
        [Defiance.GetByTag("UnlockableSpellButtonsContainer")]
        [SerializeField] Transform unlockableSpellsContainer;
        [Defiance.GetByTag("ConfirmSelectionButton")]
        [SerializeField] Button confirmSelection;
        [Defiance.GetByTag("TitleTextbox")]
        [SerializeField] TMP_Text title;
        [Defiance.GetByTag("DescriptionTextbox")]
        [SerializeField] TMP_Text description;
        [Defiance.GetByTag("BackgroundImage")]
        [SerializeField] Image backgroundImage;


        public Action OnWindowClosed;
        public Action<string, SpellButtonUnlockData> OnSpellSelected;

        SpellButtonUnlockData spellData;
        UpgradeUnlockData upgradeData;

        SpellUnlockData currentSelectedSpell;
        string currentSelectedUpgradeGuid;
        
        Dictionary<SpellUnlockData, MagicProgressionSpellSelectionButton> spellSelectionButtons;

        /// <summary>
        /// The background sprite path ends with the spell school, so each school loads its own
        /// image.
        /// </summary>
        void Initialize(SpellButtonUnlockData unlockData)
        {
            confirmSelection.onClick.AddListener(SelectionConfirmed);
            
            var spriteHandle = "Popups/Magic Progression Popup/background" + unlockData.unlockSpellSchool;
            backgroundImage.sprite = SpriteCache.GetImage(spriteHandle);

            unlockableSpellsContainer.DestroyAllChildren();
            spellSelectionButtons = new Dictionary<SpellUnlockData, MagicProgressionSpellSelectionButton>();

            spellData    = unlockData;
            title.text   = $"{unlockData.unlockSpellSchool} Magic Increased to Rank {unlockData.unlockLevelRequisite}!";
            // Confirm stays disabled until a spell is chosen, so SelectionConfirmed always has a
            // selection.
            confirmSelection.interactable = false;


            var grantSpellsSkipSelection = true;

            // With exactly one spell it is preselected and the flag passed to the buttons is
            // false, while several spells get true. This SelectionChanged call runs before any
            // button exists, so it scales nothing.
            if (spellData.unlockSpells.Count == 1)
            {
                description.text = $"You have unlocked a spell.";
                SelectionChanged(spellData.unlockSpells[0]);
                grantSpellsSkipSelection = false;
            }
            else
            {
                description.text = $"Choose a spell.";
            }

            // The dictionary key is the spell data, so each spell may appear only once in
            // unlockSpells, since Add throws on a duplicate key.
            foreach (var spell in spellData.unlockSpells)
            {                    
                spellSelectionButtons.Add(spell, MagicProgressionSpellSelectionButton.Create(unlockableSpellsContainer, spell, SelectionChanged, spellData.unlockSpellSchool, grantSpellsSkipSelection));
            }            
        }

        public void SelectionConfirmed()
        {
            OnSpellSelected.Invoke(currentSelectedSpell.spellGuid, spellData);
            ExitNotification();
        }

        public void SelectionChanged(SpellUnlockData selectedSpell)
        {
            currentSelectedSpell = selectedSpell;
            confirmSelection.interactable = true;
            
            foreach (var (spell, button) in spellSelectionButtons)
            {
                if (spell == currentSelectedSpell)
                {
                    // Only the chosen button is scaled up; the others are scaled back to normal.
                    button.SetScale(1.1f);
                }
                else
                {
                    button.SetScale(1f);
                }
            }
        }

        public static WindowSpellUnlockedNotificationPopup Create(SpellButtonUnlockData unlockData, Action OnWindowClosed, Action<string, SpellButtonUnlockData> OnSpellSelected)
        {
            var window = ResourceLoader.GetPrefabInstance<WindowSpellUnlockedNotificationPopup>(WindowContainer.Get(), $"Prefabs/Popups/MagicProgressionPopup/GainedMagicSpellUnlockPopup");
            window.OnWindowClosed = OnWindowClosed;
            window.OnSpellSelected = OnSpellSelected;
            window.Initialize(unlockData);
            return window;
        }

        public void ExitNotification()
        {
            OnWindowClosed?.Invoke();
            // The listener is removed before the deferred Destroy, so confirm cannot fire again
            // this frame.
            confirmSelection.onClick.RemoveListener(SelectionConfirmed);
            Destroy(gameObject);
        }
    }
}
