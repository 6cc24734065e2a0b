/*
 * Drives one tab button that shows or hides an inventory's window. Setup stores the inventory and
 * the window and puts the inventory's name on the tab. A click asks that window whether the
 * inventory is showing, then hides or shows it. SetTabBtnImage swaps between the open and closed
 * sprites.
 */
using Archmage;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
public class InventoryTabButton : MonoBehaviour
{
					public Button button;
					public TMP_Text nameText;
					public Image buttonImage;
					public Sprite openImage;
					public Sprite closedImage;

					public Inventory inventory;
					InventorySystemWindow inventorySystemWindow;

					void Awake()
					{
										// Setup must run before the first click, because
										// ToggleInventory queries the stored window instance.
										button.onClick.AddListener(() => ToggleInventory());
					}

					public void Setup(Inventory inventory, InventorySystemWindow inventorySystemWindow)
					{
										this.inventory = inventory;
										this.inventorySystemWindow = inventorySystemWindow;
										nameText.text = inventory.name;
					}

					void ToggleInventory()
					{
										if (inventorySystemWindow.IsInventoryShowing(inventory))
										{
															HideInventory();
										}
										else
										{
															ShowInventory();

										}

					}

					void ShowInventory()
					{
										InventorySystemWindow.ShowInventory(inventory);
					}
					void HideInventory()
					{
										InventorySystemWindow.HideInventory(inventory);
					}

					public void SetTabBtnImage(bool inventoryTabOpen)
					{
										if (inventoryTabOpen)
										{
															buttonImage.sprite = openImage;
										}
										else
										{
															buttonImage.sprite = closedImage;
										}
					}
}
}
