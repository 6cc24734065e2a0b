/*
 * Manages one shared inventory window. It is created lazily, the first time inventories are shown,
 * and destroyed as a whole when hidden, so InventoryIsOpen just checks the static instance. Each
 * shown inventory gets a box placed in the lowest of three rows that has room, measured in slot
 * columns. Every accessible inventory other than the player's gets a tab button, highlighted when
 * its box is open. A refresh drops boxes and tabs whose inventories are no longer accessible, adds
 * missing tabs, and broadcasts UpdateInventory.
 */
using Defiance;
using Archmage.GameSaveSystems;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
	public class InventorySystemWindow : MonoBehaviour
	{
		/// <summary>
		/// The single window instance. Null means the window is closed.
		/// </summary>
		private static InventorySystemWindow instance;
		/// <summary>
		/// Declared in the order Bottom, Middle, Top. Enum.GetValues returns values sorted by their
		/// underlying number, so rows are searched bottom first.
		/// </summary>
		private enum InventoryRow { Bottom, Middle, Top }

		public InventoryUIControler playerInventoryBox;
		public Transform topArea;
		public Transform middleArea;
		public Transform bottomArea;
		public Transform tabButtonsParent;

		/// <summary>
		/// Width limit of one row, counted in slot columns. Each gap between boxes also takes one
		/// column.
		/// </summary>
		private int maxSlotsPerRow = 30;
		public static event Action OnStartedDraggingInventorySlot, OnStoppedDraggingInventorySlot;

        public static bool InventoryIsOpen
        {
            get { return instance != null; }
        }

		/// <summary>
		/// Binds the fixed player box to the player inventory every time the window is enabled.
		/// </summary>
		private void OnEnable()
		{
			playerInventoryBox.Setup(Game.Instance.player.inventory);
		}

		public static void StartDragging(UIButton button)
		{
			OnStartedDraggingInventorySlot?.Invoke();
		}
		
		public static void StopDragging(UIButton button)
		{
			OnStoppedDraggingInventorySlot?.Invoke();
		}

		/// <summary>
		/// Plays the bag sound whether the window opens or closes.
		/// </summary>
		public static void ToggleInventory()
		{
			if (InventoryIsOpen)
            {
				HideAllInventories();
            }
			else
            {
				ShowInventories();
            }
			
			MasterAudioObjectController.PlaySound("ActionOpenBag");
		}

		/// <summary> Shows all inventories that are accesible at the moment (ex. player and actionspot containers). </summary>
		public static void ShowAllInventories()
		{
			ShowInventories(Game.Instance.GetAccessibleInventories().ToArray());
		}

		/// <summary>
		/// Called with no arguments, as from ToggleInventory, this only creates the window and
		/// refreshes it.
		/// </summary>
		public static void ShowInventories(params Inventory[] inventories)
		{
			if (instance == null)
			{
				instance = ResourceLoader.GetPrefabInstance<InventorySystemWindow>(UI.WindowContainer.Get(), "UI/Windows/WindowInventory");
			}
			instance.ShowInventoriesInternal(inventories);
		}

		private List<InventoryUIControler> GetAllInstantiatedInventoryUIs()
		{
			return topArea.GetComponentsInChildren<InventoryUIControler>()
				.Concat(middleArea.GetComponentsInChildren<InventoryUIControler>())
				.Concat(bottomArea.GetComponentsInChildren<InventoryUIControler>())
				.ToList();
		}

		private List<InventoryUIControler> GetAllInstantiatedInventoryUIs(InventoryRow row)
		{
			return GetRowParent(row).GetComponentsInChildren<InventoryUIControler>().ToList();
		}

		private List<InventoryTabButton> GetAllTabButtons()
        {
			return tabButtonsParent.GetComponentsInChildren<InventoryTabButton>().ToList();
        }

		/// <summary>
		/// Inventories that already have a box are skipped, so calling this again does not add
		/// duplicate boxes.
		/// </summary>
		private void ShowInventoriesInternal(params Inventory[] inventories)
		{
			var openUIs = GetAllInstantiatedInventoryUIs().Select(ui => ui.inventory);
			foreach (var inventory in inventories.Where(i => !openUIs.Contains(i)))
			{
				ShowInventory(inventory);
			}
			RefreshShowingInventories();
		}

		public static void HideAllInventories()
		{
			instance?.HideAllInventoriesInternal();
		}
		
		/// <summary>
		/// Destroying the root object removes every box and tab. Clearing instance makes
		/// InventoryIsOpen report false.
		/// </summary>
		public void HideAllInventoriesInternal()
		{
			Destroy(gameObject);
			instance = null;
		}

		public void HideInventories(List<Inventory> inventoriesToHide)
		{
			foreach (var inventory in inventoriesToHide)
			{
				HideInventory(inventory);
			}
		}

		public static void RefreshShowingInventories(Inventory inventory)
		{
			RefreshShowingInventories(new List<Inventory>()
			{
				inventory
			});
		}

		public static void RefreshShowingInventories()
		{
			RefreshShowingInventories(Game.Instance.GetAccessibleInventories());
		}

		public static void RefreshShowingInventories(List<Inventory> inventories)
		{
			if (instance == null)
			{
				return;
			}
			instance.RefreshShowingInventoriesInternal(inventories);
		}

		private void RefreshShowingInventoriesInternal(List<Inventory> inventories)
		{
			if (!InventoryIsOpen)
            {
				return;
            }

			// The player inventory is added here, so its box is never treated as inaccessible and
			// removed.
			var accessibleInventories = Game.Instance.GetAccessibleInventories().Append(Game.Instance.player.inventory).ToList();
			
			// Remove closed UIs
			var allUIs = GetAllInstantiatedInventoryUIs();
			var allTabButtons = GetAllTabButtons();
			// A box or tab is removed only when its inventory has left the accessible set.
			var UIsToRemove = allUIs.Where(ui => !accessibleInventories.Contains(ui.inventory)).ToList();
			var TabButtonsToRemove = allTabButtons.Where(b => !accessibleInventories.Contains(b.inventory)).ToList();

			foreach (var UIToRemove in UIsToRemove)
			{
				Destroy(UIToRemove.gameObject);
			}

			foreach (var TabButtonToRemove in TabButtonsToRemove)
			{
				Destroy(TabButtonToRemove.gameObject);
			}

			// Add tab buttons for the remaining accessible inventories
			var allInventoriesToShow = inventories.Distinct().Where(i => accessibleInventories.Contains(i)).ToList();
			var remainingUIs = allUIs.Except(UIsToRemove).ToList();
			var remainingTabButtons = allTabButtons.Except(TabButtonsToRemove).ToList();

			// Leaves out the player inventory and any inventory that already has a tab. The bool
			// cast uses Unity's object truth test, so the highlight is true exactly when a
			// remaining box shows that inventory.
			var tabButtonsToShow = 
				from i 
				in allInventoriesToShow
				where !(i == Game.Instance.player.inventory)
				where remainingTabButtons.None(b => b.inventory == i)
				select (
					i,  
					(bool)(remainingUIs.FirstOrDefault(ui => i == ui.inventory))	// If i is open, set the highlight bool to true. Else false.
				);
			
			foreach((Inventory inventory, bool isHighlighted) in tabButtonsToShow.ToList()) {
				var instantiatedTabButton = ResourceLoader.GetPrefabInstance<InventoryTabButton>(tabButtonsParent, "Prefabs/Inventory/InventoryTabButton");
				instantiatedTabButton.Setup(inventory, this);
				instantiatedTabButton.SetTabBtnImage(isHighlighted);
			}
			
			// Notify the items in the player inventory.
			Messenger<Inventory[]>.Broadcast(Events.UpdateInventory, allInventoriesToShow.ToArray());
		}

		/// <summary> Walks from the bottom to the top row and finds the first row that has enough space to contain the inventory. </summary>
		private InventoryRow GetRowToPlaceIn(Inventory inventory)
		{
			// Returns the first row with space. If none fits, it falls back to Top even when Top
			// is already full.
			var allRows = (InventoryRow[]) Enum.GetValues(typeof(InventoryRow));
			foreach (var row in allRows)
			{
				if (CanPlaceInRow(inventory, row))
				{
					return row;
				}
			}
			return InventoryRow.Top;
		}

		private bool CanPlaceInRow(Inventory inventory, InventoryRow inventoryRow)
		{
			// Gather row info
			var inventoriesInRow = GetAllInstantiatedInventoryUIs(inventoryRow);
			// An empty row always accepts, even an inventory wider than maxSlotsPerRow.
			if (inventoriesInRow.Count == 0)
			{
				return true;
			}
			// For example, a row holding two boxes of 10 columns uses 20 columns plus 1 separator,
			// 21 in all. A new 8-column box makes 29 and fits; a 10-column box makes 31 and does
			// not.
			var inventoryUISizeInColumnsInRow = inventoriesInRow.Sum(i => i.inventory.NumberOfSlotColumns);
			var columnSeparatorsInRow = Math.Max(0, inventoriesInRow.Count - 1);

			// Gather new-to-be-added inventory info
			var numColumnsInNewInventory = inventory.NumberOfSlotColumns;
			
			// Check for space in current row
			if (inventoryUISizeInColumnsInRow + columnSeparatorsInRow + numColumnsInNewInventory <= maxSlotsPerRow)
			{
				return true;
			}

			// No space for the new inventory in this row
			return false;
		}

		private Transform GetRowParent(InventoryRow inventoryRow)
		{
			switch (inventoryRow)
			{
				case InventoryRow.Top: return topArea;
				case InventoryRow.Middle: return middleArea;
				case InventoryRow.Bottom: return bottomArea;
				default: return bottomArea;
			}
		}

		/// <summary>
		/// This needs the window to exist already; ShowInventories creates it before calling in
		/// here.
		/// </summary>
		public static void ShowInventory(Inventory inventory)
		{
			instance.ShowInventoryInternal(inventory);
		}

		private void ShowInventoryInternal(Inventory inventory)
		{
			// The row is chosen before the box is instantiated, so the new box is not counted in
			// its own space check.
			var row = GetRowToPlaceIn(inventory);
			var instantiatedBox = ResourceLoader.GetPrefabInstance<InventoryUIControler>(GetRowParent(row), "Prefabs/Inventory/GeneralInventoryBox");
			instantiatedBox.Setup(inventory, this);

			// Check if existing tab button is present and enable highlight on it
			InventoryTabButton tabBtn = GetAllTabButtons().FirstOrDefault(b => b.inventory == inventory);
			if (tabBtn != null)
            {
				tabBtn.SetTabBtnImage(inventoryTabOpen: true);
            }
		}

		public static void HideInventory(Inventory inventory)
		{
			if (instance == null)
			{
				return;
			}
			instance.HideInventoryInternal(inventory);
		}

		/// <summary>
		/// Hiding the player's own inventory closes the whole window, not just one box.
		/// </summary>
		private void HideInventoryInternal(Inventory inventory)
		{
			if (inventory.IsPlayerPersonalInventory)
			{
				HideAllInventories();
				return;
			}
			var box = GetAllInstantiatedInventoryUIs().FirstOrDefault(i => i.inventory == inventory);
			if (box != null)
			{
				Destroy(box.gameObject);
			}

			// Check if existing tab button is present and disable highlight on it
			InventoryTabButton tabBtn = GetAllTabButtons().FirstOrDefault(b => b.inventory == inventory);
			if (tabBtn != null)
			{
				tabBtn.SetTabBtnImage(inventoryTabOpen: false);
			}
		}

		public bool IsInventoryShowing(Inventory inventory)
		{
			// An inventory counts as showing only when its box exists in one of the three rows; a
			// tab alone does not count.
			return GetAllInstantiatedInventoryUIs().FirstOrDefault(x => x.inventory == inventory) != null;
		}
	}
}
