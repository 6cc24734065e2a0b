/*
 * Renders one inventory as a grid of slot buttons. Setup binds the inventory and builds the grid
 * at once. While the component is enabled, it also rebuilds whenever an UpdateInventory message
 * names that inventory. Each rebuild destroys the old buttons and makes one item button per slot,
 * wired to the window's drag handlers. It then sets the panel width from the number of columns and
 * refreshes the display of every child button.
 */
using System;
using Archmage.DataStructure;
using Defiance;
using Archmage.GameSaveSystems;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Archmage;

namespace Archmage
{
public class InventoryUIControler : MonoBehaviour
{
					public TMP_Text inventoryNameText;
					public Image inventoryIconImage;
					public Button closeButton;

					public GridLayoutGroup slotsParentGrid;

					public RectTransform rectTransform;
					public Inventory inventory { get; private set; }
					InventorySystemWindow inventorySystemWindow;

					void Awake()
					{
										if (closeButton != null)
										{
															closeButton.onClick.AddListener(() => OnClickCloseInventory());
										}
					}

					/// <summary>
					/// Subscribing in OnEnable and unsubscribing in OnDisable keeps disabled panels
					/// from rebuilding on messages.
					/// </summary>
					void OnEnable()
					{
										Messenger<Inventory[]>.AddListener(Events.UpdateInventory, RefreshUI);
					}

					void OnDisable()
					{
										Messenger<Inventory[]>.RemoveListener(Events.UpdateInventory, RefreshUI);
					}
					public void Setup(Inventory inventory)
					{
										this.inventory = inventory;
										RefreshUI();
					}
					public void Setup(Inventory inventory, InventorySystemWindow inventorySystemWindow)
					{
										this.inventory = inventory;
										this.inventorySystemWindow = inventorySystemWindow;
										RefreshUI();
					}

					void OnClickCloseInventory()
					{
										InventorySystemWindow.HideInventory(inventory);
					}

					public void RefreshUI(Inventory[] inventories)
					{
										// Returns quietly until Setup has bound an inventory,
										// since RefreshUI() reads it without a null check.
										if (inventory == null)
										{
															return;
										}

										if (inventories.ContainsNone(inventory)) // this inventory wasn't updated so we don't care
										{
															return;
										}

										RefreshUI();
					}

					/// <summary>
					/// Expects an inventory to be bound. The grid is rebuilt from scratch on each
					/// call, so buttons from an earlier refresh are not reused.
					/// </summary>
					public void RefreshUI()
					{
										int slot = 0;

										if (inventoryNameText != null)
										{
															inventoryNameText.text = inventory.GetName();
										}

										if (inventoryIconImage != null)
										{
															inventoryIconImage.sprite = Resources.Load<Sprite>(inventory.iconPath + inventory.icon);
										}

										inventory.UpdateCreatedSlots();

										slotsParentGrid.transform.DestroyAllChildren();
										foreach (InventorySlot inventorySlot in inventory.inventorySlots)
										{

															ItemButton button = ResourceLoader.GetPrefabInstance<ItemButton>(slotsParentGrid.transform, "Prefabs/Inventory/InventorySlotItem");

															button.SetPayload(inventorySlot);
															button.OnDragStart += InventorySystemWindow.StartDragging;
															button.OnDragEnd += InventorySystemWindow.StopDragging;

															// Slots whose first item can go on equipment also
															// pass their drags to the character sheet. An empty
															// slot yields a null item and skips this.
															if (IsCharacterSheetable(inventorySlot?.ItemStack?.FirstItem))
															{
																				button.OnDragStart += OnCharacterSheetItemDragStart;
																				button.OnDragEnd += OnCharacterSheetItemDragEnd;
															}

															slot++;
										}
										// By this point slot equals the number of slots in the
										// inventory, and that count sets the panel width.
										ForceRefreshUI(slot);

										foreach (var uIButton in gameObject.GetComponentsInChildren<UIButton>())
										{
															uIButton.UpdateVisualDisplay();
										}

					}

					bool IsCharacterSheetable(Item item)
					{
										if (item == null)
										{
															return false;
										}

										return item.TempIsApplicableToEquipment();
					}

					void OnCharacterSheetItemDragStart(UIButton button)
					{
										CharacterSheet.OnDragStart(button);
					}

					void OnCharacterSheetItemDragEnd(UIButton button)
					{
										CharacterSheet.OnDragEnd(button);
					}

					void ForceRefreshUI(int numberOfSlots)
					{
										if(rectTransform == null)
										{
															return;
										}

										// Width is the column count times the cell width, plus
										// left and right padding. Only the width changes; the
										// current height is kept.
										float xSize = (GetNumberOfColums(numberOfSlots) * slotsParentGrid.cellSize.x) + slotsParentGrid.padding.left + slotsParentGrid.padding.right;


										rectTransform.sizeDelta = new Vector2(xSize, rectTransform.sizeDelta.y);
					}

					int GetNumberOfColums(int numberOfSlots)
					{
										// Each column takes four slots, so 10 slots give ceil(10 /
										// 4) = 3 columns and 8 slots give 2.
										int slotsPerColumn = 4;
										return (int)Math.Ceiling((float)numberOfSlots / slotsPerColumn);
					}
}
}
