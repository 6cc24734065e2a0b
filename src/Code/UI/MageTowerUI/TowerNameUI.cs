/*
 * Shows the name of the mage tower open in SceneChunkyMageTower in a text field that stays
 * read-only until the edit button is pressed. Edit mode reveals the randomize and confirm buttons.
 * Confirming writes the text into the tower's name and leaves edit mode. Leaving edit mode any
 * other way restores the stored name and discards the typed text.
 */
using System.Collections.Generic;
using Archmage;
using Archmage.ChunkyMageTower;
using Defiance;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Code.UI.MageTowerUI
{
    public class TowerNameData
    {
        public List<string> names;
    }

    public class TowerNameUI : MonoBehaviour
    {
        [GetByTag("TextInput")] public TMP_InputField inputField;
        [GetByTag("EditButton")] public Button editButton;
        [GetByTag("ButtonLayout")] public GameObject buttonContainer;
        [GetByTag("Randomize Button")] public Button randomizeButton;
        [GetByTag("ButtonConfirm")] public Button confirmButton;

        protected void Awake()
        {
            editButton.onClick.AddListener(OnClickEditButton);
            randomizeButton.onClick.AddListener(OnClickRandomizeButton);
            confirmButton.onClick.AddListener(OnClickConfirmButton);
            
            // Submitting the field, such as pressing Enter, confirms just as the confirm button
            // does.
            inputField.onSubmit.AddListener(x =>
            {
                OnClickConfirmButton();
            });
        }

        public void Setup(MageTower mageTower)
        {
            // ToggleEdit(false) first writes the scene tower's name, or Demo Tower when there is
            // none, and the passed tower's name then replaces it.
            ToggleEdit(false);
            inputField.text = mageTower.name;
        }

        private void ToggleEdit(bool editEnabled)
        {
            inputField.interactable = editEnabled;
            buttonContainer.SetActive(editEnabled);


            // With no tower in the scene, the field shows a placeholder name in both modes and
            // nothing is saved.
            if (SceneChunkyMageTower.MageTower == null)
            {
                inputField.text = "Demo Tower";
                return;
            }

            
            
            if(!editEnabled) inputField.text = SceneChunkyMageTower.MageTower.name;
            else inputField.Select();
        }

        private void OnClickEditButton()
        {
            // The field's interactable flag serves as the edit-mode state, so pressing edit again
            // leaves edit mode.
            var wasEnabled = inputField.interactable;
            ToggleEdit(!wasEnabled);
        }

        private void OnClickRandomizeButton()
        {
            // This only changes the field; the name is stored only on confirm.
            this.inputField.text = MageTowers.GenerateName();
        }

        private void OnClickConfirmButton()
        {
            if (SceneChunkyMageTower.MageTower != null)
                SceneChunkyMageTower.MageTower.name = this.inputField.text;
            ToggleEdit(false);
        }
    }
}
