/*
 * Shows a context menu for a hex when a right-click message arrives and hides it on a left-click
 * message, the close button or disable. Each display rebuilds the title and buttons for that
 * location, then places the menu at the mouse, clamped inside a box given as screen fractions. The
 * buttons either write a marker note onto the location directly or broadcast messages that the
 * note editor handles. Awake caches the menu and its size, and Start reads the canvas reference
 * resolution used to turn that size into a screen fraction.
 */
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class HexRightClickMenu : MonoBehaviour
    {
        private Location currentlySelectedLocation;
        private GameObject rightClickMenu;
        private Rect menuRect;

        private Vector2 canvasDisplaySize;

        private GameObject menuButton;
        private string defaultLocationString = "Unknown";
        private const string menuButtonPath = "UI/WindowTemplateAssets/InputButtonPrimary";
        /// <summary>
        /// Fractions of the screen, so the allowed area runs from 0.05 to 0.9 on both axes.
        /// </summary>
        private Rect displayPercentBounds = new Rect(0.05f, 0.05f, 0.85f, 0.85f); //left,bottom,width,height

        private void Awake()
        {
            menuButton = Resources.Load<GameObject>(menuButtonPath);

            rightClickMenu = gameObject.GetChildByCustomTag("Menu");
            // Size is read once, in canvas reference units.
            menuRect = rightClickMenu.GetComponent<RectTransform>().rect;

            var closeButton = gameObject.GetChildByCustomTag<Button>("Close");
            closeButton.onClick.AddListener(HideMenu);
        }

        private void Start()
        {
            var mapCanvasScaler = gameObject.GetSceneGameObjectByCustomTag<CanvasScaler>("MenuCanvas");
            canvasDisplaySize = mapCanvasScaler.referenceResolution;
        }

        private void OnEnable()
        {
            Messenger<Location>.AddListener(Events.OnLeftClickHex, LeftClickOnHex);
            Messenger<Location>.AddListener(Events.OnRightClickHex, DisplayMenu);
        }

        private void OnDisable()
        {
            Messenger<Location>.RemoveListener(Events.OnLeftClickHex, LeftClickOnHex);
            Messenger<Location>.RemoveListener(Events.OnRightClickHex, DisplayMenu);

            // Hiding here keeps the menu from showing up already open when the object is enabled
            // again.
            HideMenu();
        }

        private void DisplayMenu(Location location)
        {
            this.currentlySelectedLocation = location;

            // Contents and position are set before the menu is activated.
            SetUpRightClickMenu();

            rightClickMenu.SetActive(true);
        }

        private void CalculateDisplayPosition()
        {
            var mousePosition = Input.mousePosition;
            var mousePercentSCreen = mousePosition;
            mousePercentSCreen.x = mousePosition.x / Screen.width;
            mousePercentSCreen.y = mousePosition.y / Screen.height;

            // Menu size as a screen fraction: a 300 by 200 menu on a 1920 by 1080 reference is
            // about 0.156 by 0.185.
            var menuSize = new Vector2(menuRect.width / canvasDisplaySize.x, menuRect.height / canvasDisplaySize.y);

            // The upper limit subtracts the menu size, leaving room for the menu to the right of
            // and above the point; with the numbers above, a mouse at 0.95 across is clamped to
            // 0.744 before scaling back to pixels.
            var xO = Mathf.Clamp(mousePercentSCreen.x, displayPercentBounds.xMin,
                displayPercentBounds.xMax - menuSize.x);
            var yO = Mathf.Clamp(mousePercentSCreen.y, displayPercentBounds.yMin,
                displayPercentBounds.yMax - menuSize.y);

            var clampedPosition = new Vector3(xO * Screen.width, yO * Screen.height, 0);

            rightClickMenu.transform.position = clampedPosition;
        }

        private void LeftClickOnHex(Location location)
        {
            HideMenu();
        }

        private void HideMenu()
        {
            rightClickMenu.SetActive(false);
        }

        private void SetUpRightClickMenu()
        {
            var textTitle = gameObject.GetChildByCustomTag<TMP_Text>("MenuTextTitle");

            textTitle.text = GetLocationDisplayString();

            var menuButtonLayout = gameObject.GetChildByCustomTag("MenuButtonLayout").transform;
            // Old buttons are destroyed first so repeated right-clicks don't stack extra buttons.
            UnityUtility.DestroyChildrenOf(menuButtonLayout);

            AddButtons(menuButtonLayout);
            CalculateDisplayPosition();
        }

        private string GetLocationDisplayString()
        {
            // Unknown locations show the default text and raw coordinates, for example "Unknown 4,
            // 7".
            if (!currentlySelectedLocation.IsKnown())
            {
                return $"{defaultLocationString} {currentlySelectedLocation.x}, {currentlySelectedLocation.y}";
            }

            return currentlySelectedLocation.ToString();
        }

        private void AddButtons(Transform buttonContainerTransform)
        {
            // Without a note the menu offers marking or adding a note; with one, editing or
            // removing it.
            if (!currentlySelectedLocation.HasLocationNote())
            {
                var markMapLocationButton = buttonContainerTransform.InstantiateGUIChild(menuButton);
                SetUpButton(markMapLocationButton, "Mark Location", CreateMarkerNote);

                //Add a Map Note
                var addMapNoteButton = buttonContainerTransform.InstantiateGUIChild(menuButton);
                SetUpButton(addMapNoteButton, "Add Note", OpenLocationNotesWindow);
            }
            else
            {
                var editNoteButton = buttonContainerTransform.InstantiateGUIChild(menuButton);
                SetUpButton(editNoteButton, "Edit Note", OpenLocationNotesWindow);

                var deleteNoteButton = buttonContainerTransform.InstantiateGUIChild(menuButton);
                SetUpButton(deleteNoteButton, "Remove Note", DeleteNote);
            }
        }

        private void SetUpButton(GameObject bGO, string displayText, UnityEngine.Events.UnityAction listener)
        {
            var button = bGO.GetChildByCustomTag<Button>("ButtonPrimary");
            // Each button is a fresh instance, so its listener is added exactly once.
            button.onClick.AddListener(listener);
            button.enabled = true;

            var text = bGO.GetChildByCustomTags<TMP_Text>(new string[]
            {
                "ButtonText",
            });

            text.text = displayText;
        }

        private void CreateMarkerNote()
        {
            HideMenu();

            currentlySelectedLocation.playerNote = "Marked location: " + currentlySelectedLocation;
            // A fixed icon name is stored with the marker text, and a hex map refresh is queued so
            // the mark shows.
            currentlySelectedLocation.noteImage = "SGI_10";
            HUDController.QueueUpdates(UIUpdate.HexMap);
        }

        private void OpenLocationNotesWindow()
        {
            HideMenu();

            // The note editor receives this location and opens with its current note.
            Messenger<Location>.Broadcast(Events.OpenLocationNoteEditor, currentlySelectedLocation);
        }

        private void DeleteNote()
        {
            HideMenu();

            // The deletion itself happens in the notes window controller's listener.
            Messenger<Location>.Broadcast(Events.OnDeleteMapNote, currentlySelectedLocation);
        }
    }
}
