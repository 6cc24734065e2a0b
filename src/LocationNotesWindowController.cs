/*
 * Runs the map note editor and its icon picker. Start finds the window parts and fills the picker
 * with one button per sprite in the note icon folder. Opening the editor for a location loads its
 * text and icon; a picked icon is written to the location at once; confirming saves the text and
 * preview icon, or clears the whole note when the text is empty. A delete message clears a
 * location's note without opening the window. selectedLocation is the location that the open,
 * pick, save and delete steps all act on.
 */
using System.Linq;
using Defiance;
using Defiance.SaveSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class LocationNotesWindowController : MonoBehaviour
    {
        private Location selectedLocation;

        private GameObject notesWindow;
        private GameObject iconChooseButton;
        private TMP_InputField noteInput;
        private Button confirmButton;

        private GameObject iconMenu;
        private GameObject iconButtonLayout;

        private GameObject iconRow;
        private GameObject iconButton;

        [Design]
        private int maxIconsInRow = 7;

        [Design]
        private string defaultImage = "SGI_01";

        private const string iconRowPath = "UI/Windows/MapNotes/IconRow";
        private const string iconButtonPath = "UI/Windows/MapNotes/IconButton";

        private const string iconImagesBasePath = "Map/Icons/";
        private const string iconImagesFolder = "NoteIcons";

        private void Start()
        {
            notesWindow = gameObject.GetChildByCustomTag("LocationNotesWindow");
            iconChooseButton = gameObject.GetChildByCustomTag("IconDisplayButton");

            noteInput = notesWindow.GetChildByCustomTag<TMP_InputField>("TextInput");
            noteInput.gameObject.AddComponent<TriggerSteamDeckOnScreenKeyboard>();

            confirmButton = notesWindow.GetChildByCustomTag<Button>("ButtonPrimary");
            confirmButton.onClick.AddListener(CloseNotesWindow);

            iconMenu = gameObject.GetChildByCustomTag("IconSelectionWindow");
            iconButtonLayout = iconMenu.GetChildByCustomTag("ButtonLayout");

            iconRow = Resources.Load<GameObject>(iconRowPath);
            iconButton = Resources.Load<GameObject>(iconButtonPath);

            // Needs iconButtonLayout, iconRow, iconButton and iconChooseButton, all set above.
            SetupIconMenu();
        }

        private void OnEnable()
        {
            Messenger<Location>.AddListener(Events.OnDeleteMapNote, DeleteMapNote);
            Messenger<Location>.AddListener(Events.OpenLocationNoteEditor, SetupLocationNotesWindow);
            Messenger<string>.AddListener(Events.CloseIconSelectionWindow, SetLocationNoteIcon);
        }

        private void OnDisable()
        {
            Messenger<Location>.RemoveListener(Events.OnDeleteMapNote, DeleteMapNote);
            Messenger<Location>.RemoveListener(Events.OpenLocationNoteEditor, SetupLocationNotesWindow);
            Messenger<string>.RemoveListener(Events.CloseIconSelectionWindow, SetLocationNoteIcon);
        }

        //NOTE: Called from map right click window
        private void SetupLocationNotesWindow(Location location)
        {
            this.selectedLocation = location;
            noteInput.text = location.playerNote;

            var image = location.noteImage;
            if (image == "")
            {
                // The default only changes the preview; saving later stores the preview sprite's
                // name, so a location without an icon gets the default one.
                image = defaultImage;
            }

            // Resource path Map/Icons/NoteIcons/ plus the icon name.
            var imagePath = iconImagesBasePath + iconImagesFolder + "/" + image;
            iconChooseButton.GetComponent<Image>().sprite = Resources.Load<Sprite>(imagePath);

            notesWindow.SetActive(true);
        }

        private void SetupIconMenu()
        {
            GameObject currentRow = iconButtonLayout.transform.InstantiateGUIChild(iconRow);

            int itemsAdded = 0;

            var allIcons = Resources.LoadAll<Sprite>(iconImagesBasePath + iconImagesFolder);
            foreach (var sprite in allIcons)
            {
                // A new row starts each time the current one holds maxIconsInRow buttons: 16
                // sprites give rows of 7, 7 and 2; with no sprites a single empty row remains.
                if (itemsAdded == maxIconsInRow)
                {
                    currentRow = iconButtonLayout.transform.InstantiateGUIChild(iconRow);
                    itemsAdded = 0;
                }

                GameObject bGO = currentRow.transform.InstantiateGUIChild(iconButton);

                Image image = bGO.GetChildByCustomTag<Image>("Image");
                image.sprite = sprite;

                itemsAdded++;
            }

            CloseIconMenu();
            // The picker starts hidden and its open listener is added once here, not per opening.
            iconChooseButton.GetComponent<Button>().onClick.AddListener(OpenIconMenu);
        }

        private void SetLocationNoteIcon(string iconName)
        {
            CloseIconMenu();
            // The choice goes onto the location immediately; if the editor is then confirmed with
            // empty text, the whole note, icon included, is cleared.
            this.selectedLocation.noteImage = iconName;

            var imagePath = iconImagesBasePath + iconImagesFolder + "/" + iconName;
            iconChooseButton.GetComponent<Image>().sprite = Resources.Load<Sprite>(imagePath);
        }

        private void OpenIconMenu()
        {
            iconMenu.SetActive(true);
        }

        private void CloseIconMenu()
        {
            iconMenu.SetActive(false);
        }

        private void SaveLocationNote()
        {
            // Only an exactly empty string removes the note; whitespace is kept as note text.
            if (noteInput.text == "")
            {
                RemoveMapNote();
                return;
            }

            selectedLocation.playerNote = noteInput.text;

            Image image = iconChooseButton.GetComponent<Image>();
            // Unity's object truth test skips a missing image or sprite, leaving noteImage as it
            // was.
            if (image && image.sprite)
            {
                selectedLocation.noteImage = image.sprite.name;
            }

            HUDController.QueueUpdates(UIUpdate.HexMap);
        }

        private void DeleteMapNote(Location location)
        {
            // Sets the shared location so RemoveMapNote acts on the one in the message.
            this.selectedLocation = location;
            RemoveMapNote();
        }

        private void RemoveMapNote()
        {
            this.selectedLocation.ClearLocationNote();
            HUDController.QueueUpdates(UIUpdate.HexMap);
        }

        private void CloseNotesWindow()
        {
            // The picker is hidden and the note saved before the window closes.
            CloseIconMenu();
            SaveLocationNote();
            notesWindow.SetActive(false);
        }
    }
}
