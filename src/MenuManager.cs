using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using UnityEngine;

namespace Archmage
{
	/// <summary>
	/// Builds the menu buttons from Menu.menuItems, assigns number-key shortcuts 1 to 9, and
	/// handles the back key.
	/// </summary>
	public class MenuManager : MonoBehaviour
	{
		public static GameObject instance;

		public List<MenuSelection> selectionList = new List<MenuSelection>();
		public List<MenuSelection> subSelectionList = new List<MenuSelection>();
		public List<GameObject> dividerList = new List<GameObject>();

		public GameObject DisplayPanelGo;
		public GameObject SelectionPanelGo;
		public GameObject SelectionPanelSubmenuGo;
		public GameObject defaultMenuSelectionPrefab;
		public GameObject defaultMenuDividerPrefab;
		[HideInInspector]
		public Canvas parentCanvas;

		public bool GetSelectedColorFromPrefab;

		private Dictionary<KeyCode, MenuOption> shortcutManager = new Dictionary<KeyCode, MenuOption>();
		private Dictionary<KeyCode, MenuOption> subShortcutManager = new Dictionary<KeyCode, MenuOption>();


		public void Initialize()
		{
			instance = this.gameObject;
			parentCanvas = GetComponentInParent<Canvas>(true);
			HideContentPanel();
			shortcutManager = new Dictionary<KeyCode, MenuOption>();
			subShortcutManager = new Dictionary<KeyCode, MenuOption>();
		}

		public void Awake()
		{
			SelectionPanelGo.transform.DestroyAllChildren();
			SelectionPanelSubmenuGo.transform.DestroyAllChildren();
		}

		public static MenuManager Open(RectTransform parent)
		{
			if (instance != null)
			{
				return instance.GetComponent<MenuManager>();
			}

			// Only one panel exists at a time; later calls return the existing instance.
			instance = Instantiate(Resources.Load<GameObject>("UI/Menu/MenuPanel"), parent);

			return instance.GetComponent<MenuManager>();
		}

		private void Update()
		{
			// Don't do anything if we're typing
			if (ApplicationMaster.Instance.IsUserTypingOrIsConsoleActive)
			{
				return;
			}
			if (!IsAcceptingInput())
			{
				return;
			}

			CheckKeyboardShortcuts();
		}

		private void CheckKeyboardShortcuts()
		{
			if (ApplicationMaster.Instance.Settings.useMenuShortcuts)
			{
				if (IsSubmenuOpen())
				{
					// ToList copies the shortcuts because running an option can refresh the menu
					// and clear this dictionary during the loop.
					foreach (KeyValuePair<KeyCode, MenuOption> keyValue in subShortcutManager.ToList())
					{
						// Shortcuts fire on key release while Back fires on key press, so a single
						// press does not trigger both.
						if (Input.GetKeyUp(keyValue.Key))
						{
							MenuOption option = keyValue.Value;
							option.method(option.payload);
						}
					}
				}
				else
				{
					foreach (KeyValuePair<KeyCode, MenuOption> keyValue in shortcutManager.ToList())
					{
						if (Input.GetKeyUp(keyValue.Key))
						{
							MenuOption option = keyValue.Value;
							option.method(option.payload);
						}
					}
				}
			}
			if (Input.GetKeyDown(Keys.LeaveMenu))
			{
				PressBackButton();
			}
		}

		private bool IsAcceptingInput()
		{
			// This is null if we're on a menu scene.
			if (Game.Instance == null)
			{
				return true;
			}

			bool encounterActive = HUDController.Instance.encounterManagerUI.CurrentEncounter != null;
			bool mapShowing = Game.Instance.IsDungeonMapShowing;

			// Shortcuts are blocked while an encounter is running or the dungeon map is shown.
			return (!encounterActive && !mapShowing);
		}

		/// <summary>
		/// Simulate a player clicking the back button
		/// </summary>
		private void PressBackButton()
		{
			// Back closes the submenu first and only leaves the main menu when no submenu is open.
			if (IsSubmenuOpen())
			{
				Menu.OnSubMenuLeave();
			}
			else
			{
				Menu.OnMenuLeave();
			}
		}

		/// <summary>
		/// Tell the menu manager that we want to refresh the menu.
		/// The menu data should be up to date from when we call 
		/// MenuClear() and MenuAdd(MenuItem mi). 
		/// 
		/// This method is used by other managers so that they can
		/// control refreshing the MenuManager.
		/// </summary>
		public void MenuRefresh()
		{
			// Is there any non-submenu items at all to display?
			bool hasMenuItems = Menu.menuItems.OfType<MenuOption>().Count() > 0;
			bool hasSubmenuItems = Menu.menuItems.Exists(item => {
				MenuOption menuOption = item as MenuOption;
				return (menuOption != null && menuOption.subMenu == true); });

			// Clear the old menu
			foreach (MenuSelection selection in selectionList)
			{
				if (selection)
				{
					Destroy(selection.gameObject);
				}
			}
			selectionList.Clear();
			foreach (MenuSelection selection in subSelectionList)
			{
				if (selection)
				{
					Destroy(selection.gameObject);
				}
			}
			subSelectionList.Clear();

			// The shortcut maps are rebuilt with the buttons, so stale keys never point at removed
			// options.
			shortcutManager.Clear();
			subShortcutManager.Clear();
			foreach (GameObject divider in dividerList)
			{
				if (divider != null)
				{
					Destroy(divider.gameObject);
				}
			}
			dividerList.Clear();
			// Empty panels are hidden, so an empty submenu panel takes no space.
			SelectionPanelGo.SetActive(hasMenuItems);
			SelectionPanelSubmenuGo.SetActive(hasSubmenuItems);

			bool isUsingShortcuts = ApplicationMaster.Instance.Settings.useMenuShortcuts;
			// Numbering starts at 1 and is counted separately for main and submenu entries, so
			// each has keys 1 to 9.
			int menuIndex = 1;
			int submenuIndex = 1;
			// Place menu items into the current GUI list
			foreach (MenuElement item in Menu.menuItems)
			{
				MenuOption menuOption = item as MenuOption;
				if (menuOption != null)
				{
					Render(menuOption, isUsingShortcuts, ref menuIndex, ref submenuIndex);
				}
				MenuDivider menuDivider = item as MenuDivider;
				if (menuDivider != null)
				{
					Render(menuDivider);
				}
			}

			// Adjust the position of our visual elements to accomodate submenus
			RepositionContent();

		}
		private void Render(MenuDivider divider)
		{
			GameObject newDivider = Instantiate(defaultMenuDividerPrefab);
			newDivider.transform.SetParent(SelectionPanelGo.transform);
			newDivider.transform.localScale = Vector3.one;
			dividerList.Add(newDivider);

		}

		private void Render(MenuOption mi, bool isUsingShortcuts, ref int menuIndex, ref int submenuIndex)
		{
			string title = mi.title;

			Transform parentTransform;
			List<MenuSelection> selectionList;
			if (mi.subMenu) // Is this a submenu items?
			{
				// Entries after the ninth still show but get no number or shortcut key.
				if (submenuIndex <= 9 && isUsingShortcuts)
				{
					title = string.Format("{0}. {1}", submenuIndex, mi.title);
					subShortcutManager.Add(submenuIndex.ToKeyCode(), mi);
				}

				parentTransform = SelectionPanelSubmenuGo.transform;
				selectionList = this.subSelectionList;
				submenuIndex++;
			}
			else // Not submenu items
			{
				if (menuIndex <= 9 && isUsingShortcuts)
				{
					title = string.Format("{0}. {1}", menuIndex, mi.title);
					shortcutManager.Add(menuIndex.ToKeyCode(), mi);
				}

				parentTransform = SelectionPanelGo.transform;
				selectionList = this.selectionList;
				menuIndex++;
			}

			string prefabPath = null;
			// A custom prefab is used only when an image is set; otherwise the default selection
			// prefab is used.
			if (mi.image != null)
			{
				prefabPath = mi.prefab;
			}

			CreateMenuSelection(title, mi.tooltip, null, parentTransform, selectionList, mi.id, mi.active, prefabPath, mi.image);
		}

		private void RepositionContent()
		{
			RectTransform submenuRect = SelectionPanelSubmenuGo.GetComponent<RectTransform>();
			RectTransform mainmenuRect = SelectionPanelGo.GetComponent<RectTransform>();
			RectTransform displayRect = DisplayPanelGo.GetComponent<RectTransform>();
			// The display panel keeps its width and moves to sit just right of whichever menu
			// column is visible.
			float oldWidth = displayRect.anchorMax.x - displayRect.anchorMin.x;
			if (IsSubmenuOpen())
			{
				displayRect.anchorMin = new Vector2(submenuRect.anchorMax.x, displayRect.anchorMin.y);
				displayRect.anchorMax = new Vector2((submenuRect.anchorMax.x) + oldWidth, displayRect.anchorMax.y);
			}
			else
			{
				displayRect.anchorMin = new Vector2(mainmenuRect.anchorMax.x, displayRect.anchorMin.y);
				displayRect.anchorMax = new Vector2((mainmenuRect.anchorMax.x) + oldWidth, displayRect.anchorMax.y);
			}
		}

		#region General methods

		public void DisplayTooltip(string content)
		{
			// Close the panel if no content is provided
			if (content.IsEmpty())
			{
				HideContentPanel();
				return;
			}

			Messenger<ToolTipData>.Broadcast(Events.ShowTooltip, new ToolTipData(content));

		}

		/// <summary>
		/// Hide the tooltip panel
		/// </summary>
		public void HideContentPanel()
		{
			Messenger.Broadcast(Events.HideTooltip);
		}

		/// <summary>
		/// Create a Menu selection GameObject and add it to a list
		/// </summary>
		private void CreateMenuSelection(string name, string content, object payload, Transform ParentTransform, List<MenuSelection> menuList, string id, bool interactable, string _prefab, string _image)
		{
			if (string.IsNullOrEmpty(id))
			{
				// Selections with no id get a fresh one so each button can still be told apart.
				id = Guid.NewGuid().ToString("N");
			}

			GameObject prefab;
			if (_prefab.IsContent())
			{
				prefab = Resources.Load(_prefab) as GameObject;
			}
			else
			{
				prefab = defaultMenuSelectionPrefab;
			}

			// Create instance from prefab
			GameObject newMenuSelection = Instantiate(prefab);

			// Grab the details panel from the prefab
			MenuSelection menu = newMenuSelection.GetComponent<MenuSelection>();
			// Give the prefab a reference to this script, so we can comunicate back when a player clicks a selection
			menu.linkToMenuManager(this);

			// Setup menu item
			menu.Initialize(name, content, id, payload, interactable);

			// Make it the child of the content panel
			newMenuSelection.transform.SetParent(ParentTransform);
			newMenuSelection.transform.localScale = Vector3.one;

			if (_image != null)
			{
				menu.SetSelectionImage(_image);
			}

			// Add this button to the list of menu selections
			menuList.Add(menu);
		}


		#endregion

		#region Submenus

		private bool IsSubmenuOpen()
		{
			// Are there any submenu items displayed?
			if (subSelectionList.Count == 0)
			{
				return false;
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Called when the user has hit a specific menu button
		/// </summary>
		/// <param name="id">Identifier.</param>
		public void OnClick(string id)
		{
			HideContentPanel();

			// Clear submenu items
			MenuOption menuOption = Menu.GetById<MenuOption>(id);
			if (menuOption == null)
			{
				DLogger.Error("Could not find menu id: " + id);
			}
			else if (!menuOption.subMenu)
			{
				Menu.ClearSubmenu();
			}

			Menu.OnClick(id);

            // Refresh runs after the option executes so changes it made to the menu are drawn.
            Menu.Refresh();
        }

    }
}
