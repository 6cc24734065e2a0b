/*
 * Builds and drives the encounter dialog menu. On each EncounterMenuRefresh event it rebuilds the
 * primary and submenu buttons from EncounterMenu.menuItems, creating one MenuSelection per item
 * under the matching panel. Each button reports clicks back through OnClick, which records the
 * command and passes the id to EncounterMenu. Depending on settings, Update moves the event-system
 * selection along a circular chain of buttons from gamepad axes. It also polls number keys 1–9,
 * which invoke the options mapped by the latest shortcut refresh. Tooltips are shown and hidden
 * through Messenger broadcasts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Defiance;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using QFSW.QC;

namespace Archmage
{
	public class MenuManagerEncounter : MonoBehaviour
	{
		[HideInInspector]
		public bool GetSelectedColorFromPrefab = true;

		/// <summary>
		/// Each move clears this and EnableInput sets it back 0.25 s later, so a held stick steps
		/// once per quarter second instead of once per frame.
		/// </summary>
		private bool isInputAvailable = true;

		public GameObject SelectionPanelGo;
		public GameObject SelectionPanelSubmenuGo;
		public GameObject prefabMenuSelection;

		public Text titleText;
		public Canvas canvas;


		/// <summary>
		/// Rebuilt by OnMenuRefreshWithShortcuts, one map for primary items and one for submenu
		/// items. Each holds at most nine entries, keyed Alpha1 to Alpha9.
		/// </summary>
		private Dictionary<KeyCode, MenuOption> shortcutManager = new Dictionary<KeyCode, MenuOption>();
		private Dictionary<KeyCode, MenuOption> subShortcutManager = new Dictionary<KeyCode, MenuOption>();

		private Dictionary<int, KeyCode> ToKeyCode = new Dictionary<int, KeyCode>
		{
			{ 1, KeyCode.Alpha1 },
			{ 2, KeyCode.Alpha2 },
			{ 3, KeyCode.Alpha3 },
			{ 4, KeyCode.Alpha4 },
			{ 5, KeyCode.Alpha5 },
			{ 6, KeyCode.Alpha6 },
			{ 7, KeyCode.Alpha7 },
			{ 8, KeyCode.Alpha8 },
			{ 9, KeyCode.Alpha9 }
		};

		/// <summary>
		/// These lists stay in step with the children of the two panels: each creation adds an
		/// entry, and each clear destroys the children and empties the list.
		/// </summary>
		public List<MenuSelection> selectionList = new List<MenuSelection>();
		public List<MenuSelection> subSelectionList = new List<MenuSelection>();

		public Image menuImage;
		public Text menuText;

		public string lastCommandString = "";

		void Start()
		{
			HideContentPanel();
		}

		void Update()
		{
			// While text entry or the console has focus, neither navigation nor shortcuts run, so
			// typed digits don't trigger options.
			if (ApplicationMaster.Instance.IsUserTypingOrIsConsoleActive)
			{
				return;
			}

			// The two checks are independent, so with a controller and shortcuts both enabled,
			// both run in the same frame.
			if (ApplicationMaster.Instance.Settings.inputType == InputType.Controller)
			{
				CheckInput();
			}

			if (ApplicationMaster.Instance.Settings.useDialogShortcuts)
			{
				CheckKeyboardShortcuts();
			}
		}

		void OnEnable()
		{
			Messenger.AddListener(Events.EncounterMenuRefresh, OnMenuRefresh);
		}

		void OnDisable()
		{
			Messenger.RemoveListener(Events.EncounterMenuRefresh, OnMenuRefresh);
		}

		private void CheckInput()
		{
			if (isInputAvailable)
			{
				float vertAxis = Input.GetAxis("Vertical");
				float horzAxis = Input.GetAxis("Horizontal");

				// Stick up (a positive vertical axis) moves to the previous button and stick down
				// to the next. Values within ±0.3 count as centered.
				if (vertAxis > 0.3f)
				{
					MoveVertical(-1);
				}
				else if (vertAxis < -0.3f)
				{
					MoveVertical(1);
				}

				if (horzAxis > 0.3f)
				{
					MoveHorizontal(1);
				}
				else if (horzAxis < -0.3f)
				{
					MoveHorizontal(-1);
				}
			}
		}

		private void CheckKeyboardShortcuts()
		{
			// While any submenu button exists only the submenu map is polled, so keys 1–9 address
			// submenu items and primary shortcuts can't be reached.
			if (IsSubmenu())
			{
				// This loop iterates a copy. If a callback leads to OnMenuRefreshWithShortcuts,
				// that method clears and refills the dictionary, and changing a Dictionary while
				// enumerating it throws.
				foreach (KeyValuePair<KeyCode, MenuOption> kvp in subShortcutManager.ToList())
				{
					// This fires on key release and only for options whose active flag is set; an
					// inactive item keeps its key but ignores it.
					if (Input.GetKeyUp(kvp.Key) && kvp.Value.active)
					{
						var menuOption = kvp.Value;
						menuOption.method(menuOption.payload);
					}
				}
			}
			else
			{
				foreach (KeyValuePair<KeyCode, MenuOption> kvp in shortcutManager.ToList())
				{
					if (Input.GetKeyUp(kvp.Key) && kvp.Value.active)
					{
						var menuOption = kvp.Value;
						menuOption.method(menuOption.payload);
					}
				}
			}
		}

		public void OnMenuRefresh()
		{
			if (ApplicationMaster.Instance.Settings.useDialogShortcuts)
			{
				OnMenuRefreshWithShortcuts();
				return;
			}

			OnMenuRefreshWithoutShortcuts();
		}

		private void OnMenuRefreshWithoutShortcuts()
		{
			ClearMenu();

			for (int i = 0; i < EncounterMenu.menuItems.Count; ++i)
			{
				if (!EncounterMenu.menuItems[i].subMenu)
				{
					CreateMenuSelection(EncounterMenu.menuItems[i].title, EncounterMenu.menuItems[i].tooltip, EncounterMenu.menuItems[i].command, null, EncounterMenu.menuItems[i].active, EncounterMenu.menuItems[i].id);
				}
				else
				{
					CreateSubMenuSelection(EncounterMenu.menuItems[i].title, EncounterMenu.menuItems[i].tooltip, EncounterMenu.menuItems[i].command, null, EncounterMenu.menuItems[i].active, EncounterMenu.menuItems[i].id);
				}
			}
		}

		private void OnMenuRefreshWithShortcuts()
		{
			ClearMenu();

			// Primary and submenu items are numbered separately, each from 1. Only the first nine
			// of each kind get an "n. " prefix and a key. For example, with 11 primary items the
			// tenth and eleventh show the bare title and have no shortcut.
			int menuIndex = 1;
			int subIndex = 1;

			shortcutManager.Clear();
			subShortcutManager.Clear();

			for (int i = 0; i < EncounterMenu.menuItems.Count; ++i)
			{
				string content = EncounterMenu.menuItems[i].title;

				if (!EncounterMenu.menuItems[i].subMenu)
				{
					if (menuIndex <= 9)
					{
						content = $"{menuIndex}. {EncounterMenu.menuItems[i].title}";
						// ToKeyCode only has keys 1 to 9, and the menuIndex <= 9 guard keeps this
						// lookup inside that range.
						shortcutManager.Add(ToKeyCode[menuIndex], EncounterMenu.menuItems[i]);
					}

					CreateMenuSelection(content, EncounterMenu.menuItems[i].tooltip, EncounterMenu.menuItems[i].command, null, EncounterMenu.menuItems[i].active, EncounterMenu.menuItems[i].id);
					menuIndex++;
				}
				else
				{
					if (subIndex <= 9)
					{
						content = $"{subIndex}. {EncounterMenu.menuItems[i].title}";
						subShortcutManager.Add(ToKeyCode[subIndex], EncounterMenu.menuItems[i]);
					}

					CreateSubMenuSelection(content, EncounterMenu.menuItems[i].tooltip, EncounterMenu.menuItems[i].command, null, EncounterMenu.menuItems[i].active, EncounterMenu.menuItems[i].id);
					subIndex++;
				}
			}
		}

		public void DisplayContent(string content)
		{
			if (content != null && content != string.Empty)
			{
				Messenger<ToolTipData>.Broadcast(Events.ShowTooltip, new ToolTipData(content));
			}
			else
			{
				HideContentPanel();
			}
		}

		public void HideContentPanel()
		{
			Messenger.Broadcast(Events.HideTooltip);
		}

		public void ClearMenu()
		{
			ClearPrimaryMenu();
			ClearSubmenu();
		}

		public void ClearPrimaryMenu()
		{
			UnityUtility.DestroyChildrenOf(SelectionPanelGo.transform);
			selectionList.Clear();
		}

		public void ClearSubmenu()
		{
			UnityUtility.DestroyChildrenOf(SelectionPanelSubmenuGo.transform);
			subSelectionList.Clear();
		}

		public void SetTitle(string title)
		{
			if (titleText)
			{
				titleText.text = title;
			}
		}

		/// <summary>
		/// An empty id is replaced with a fresh GUID in "N" format (32 hex digits, no hyphens), so
		/// every button carries some id.
		/// </summary>
		public MenuSelection CreateMenuSelection(string name, string content, string commandString, object payload, bool interactable = true, string id = "")
		{
			if (string.IsNullOrEmpty(id))
			{
				id = Guid.NewGuid().ToString("N");
			}

			return CreateMenuSelection(name, content, commandString, payload, SelectionPanelGo.transform, selectionList, id, interactable);
		}

		public MenuSelection CreateSubMenuSelection(string name, string content, string commandString, object payload, bool interactable = true, string id = "")
		{
			if (string.IsNullOrEmpty(id))
			{
				id = Guid.NewGuid().ToString("N");
			}

			return CreateMenuSelection(name, content, commandString, payload, SelectionPanelSubmenuGo.transform, subSelectionList, id, interactable);
		}

		private MenuSelection CreateMenuSelection(string name, string content, string commandString, object payload,
			Transform ParentTransform, List<MenuSelection> menuList, string id, bool interactable)
		{
			// linkToMenuManager must run before Initialize. Initialize calls setInteractable,
			// which picks the encounter colour scheme only when this manager link is already set.
			GameObject go = Instantiate(prefabMenuSelection);
			MenuSelection thisMenuSelection = go.GetComponent<MenuSelection>();
			thisMenuSelection.linkToMenuManager(this);
			thisMenuSelection.Initialize(name, content, id, payload, interactable);
			// Encounter buttons only change colour on highlight; the label does not scale.
			thisMenuSelection.isAnimatingSize = false;

			go.transform.SetParent(ParentTransform);
			// SetParent keeps the world transform by default, so the local scale is reset
			// afterwards to keep the panel's scale from shrinking or enlarging the button.
			go.transform.localScale = Vector3.one;
			menuList.Add(thisMenuSelection);

			// The whole list is relinked after every addition. The chain is therefore circular
			// once the menu is built, and the first button is reselected each time.
			LinkMenuSelectionsForControllerInput(menuList);

			return thisMenuSelection;
		}

		private bool IsSubmenu()
		{
			if (subSelectionList.Count == 0)
			{
				return false;
			}

			return true;
		}

		public void LinkMenuSelectionsForControllerInput(List<MenuSelection> menuList)
		{
			// With keyboard or mouse input, linking is skipped, so lastButton and nextButton stay
			// unset and no button is auto-selected.
			if (ApplicationMaster.Instance.Settings.inputType != InputType.Controller)
			{
				return;
			}

			// Neighbours are linked both ways, then the loop is closed. With buttons A, B, C this
			// gives A↔B, B↔C, C.next = A and A.last = C; a single button links to itself.
			MenuSelection lastMenuSelection = null;
			foreach (MenuSelection thisMenuSelection in menuList)
			{
				if (lastMenuSelection != null)
				{
					thisMenuSelection.lastButton = lastMenuSelection.gameObject;
					lastMenuSelection.nextButton = thisMenuSelection.gameObject;
				}
				lastMenuSelection = thisMenuSelection;
			}

			MenuSelection firstSelection = menuList[0];
			firstSelection.lastButton = lastMenuSelection.gameObject;
			lastMenuSelection.nextButton = firstSelection.gameObject;
			firstSelection.Select();
		}

		public void MoveVertical(int direction)
		{
			isInputAvailable = false;
			// EnableInput is invoked by name, so renaming that method would leave input disabled
			// for good.
			Invoke("EnableInput", .25f);

			// The event system may have no selected object; the gamepad path keeps one selected
			// by calling Select after each link.
			GameObject selectedGo = EventSystem.current.currentSelectedGameObject;
			MenuSelection thisMenuSelection = selectedGo ? selectedGo.GetComponent<MenuSelection>() : null;
			if (thisMenuSelection)
			{
				// A direction of -1 follows lastButton and any other value follows nextButton,
				// relying on the circular links made by LinkMenuSelectionsForControllerInput.
				if (direction == -1)
				{
					thisMenuSelection.lastButton.GetComponent<MenuSelection>().Select();
				}
				else
				{
					thisMenuSelection.nextButton.GetComponent<MenuSelection>().Select();
				}
			}
		}

		public void MoveHorizontal(int direction)
		{
			isInputAvailable = false;
			Invoke("EnableInput", .25f);

			// With a submenu showing, right jumps to its first item and left goes back to the
			// first primary item. Without a submenu, either direction selects the first primary
			// item.
			if (subSelectionList.Count > 0)
			{
				if (direction == 1)
				{
					subSelectionList[0].Select();
				}
				else if (selectionList.Count > 0)
				{
					selectionList[0].Select();
				}
			}
			else if (selectionList.Count > 0)
			{
				selectionList[0].Select();
			}
		}

		public void OnClick(string id)
		{
			HideContentPanel();

			// The command is stored before EncounterMenu.OnClick runs, so lastCommandString
			// already holds it for anything that call triggers.
			MenuOption menuOption = EncounterMenu.GetById(id);
			lastCommandString = menuOption.command;

			EncounterMenu.OnClick(id);
		}

		private void EnableInput()
		{
			isInputAvailable = true;
		}
	}
}
