/*
 * Shows one inventory slot as a clickable, draggable button and turns clicks and drags into item
 * actions. The slot comes from the payload, and most checks read its first item and its stack
 * count. A display refresh hides an empty slot; otherwise it fills the tooltip, icon, quantity and
 * equipped highlight, and in battle it rebinds the item's combat triggers to the button's context.
 * Left click uses the item or opens the character sheet, and right click splits the stack. Ending
 * a drag moves the dragged slot's stack onto the slot under the pointer, or into the local
 * inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.Combat;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

namespace Archmage
{
					public class ItemButton : UIButton
					{
										public TextMeshProUGUI quantityTxt;
										public TextMeshProUGUI descriptionText;

										/// <summary>
										/// Null when the payload is not an InventorySlot, and
										/// ReferenceItem is then null as well.
										/// </summary>
										public InventorySlot PayloadInventorySlot => payload as InventorySlot;
										public Item ReferenceItem => PayloadInventorySlot?.ItemStack?.FirstItem ?? null;

										public GameObject redBackground;

										public GameObject redX;

										public override string Prefab => "UI/Buttons/ItemButton";

										/// <summary>
										/// Dragging needs an item whose own inventory allows drag
										/// and drop and which can be picked up.
										/// </summary>
										protected override bool IsDraggable()
										{
															Item referenceItem = ReferenceItem;
															if (referenceItem == null)
															{
																				return false;
															}

															if (referenceItem.inventory.allowDragAndDrop == false)
															{
																				return false;
															}

															if (ReferenceItem.canPickUp == false)
															{
																				return false;
															}

															return true;
										}

										/// <summary>
										/// Counts the items in the slot's stack, or 0 when there is
										/// no slot or no stack.
										/// </summary>
										private int ItemCount
										{
															get
															{
																				if (PayloadInventorySlot?.ItemStack != null)
																				{
																									return PayloadInventorySlot.ItemStack.Count;
																				}
																				return 0;
															}
										}

										/// <summary>
										/// Enabled means the slot holds at least one usable item
										/// that the player owns. An item with no inventory
										/// reference counts only if the player's inventory holds
										/// that exact instance. An item whose inventory is not
										/// player-owned is disabled without logging.
										/// </summary>
										protected override bool IsEnabledInternal()
										{
															if (ItemCount <= 0)
															{
																				return false;
															}

															Item referenceItem = ReferenceItem;
															if (referenceItem == null)
															{
																				DLogger.Error(487, "Reference item was null when checking if this ItemButton is enabled.", ErrorSeverity.Significant, ProcessTag.Inventory);
																				return false;
															}

															if (referenceItem.inventory == null)
															{
																				if (ItemIsInPlayerInventory(referenceItem) == false)
																				{
																									DLogger.Error(488, "Reference item has a null inventory reference when checking if this ItemButton is enabled.", ErrorSeverity.Significant, ProcessTag.Inventory);
																									return false;
																				}
															}
															else if (referenceItem.inventory.IsPlayerOwned() == false)
															{
																				return false;
															}

															if (!referenceItem.IsUsable())
															{
																				return false;
															}

															return true;
										}


										/// <summary>
										/// Each missing link from the game instance to the player's
										/// inventory logs its own error and yields false, so the
										/// final lookup runs only when all three are present.
										/// </summary>
										protected bool ItemIsInPlayerInventory(Item item)
										{
															if (Game.Instance == null)
															{
																				DLogger.Error(88, "Tried to validate an item is in player inventory without a Game instance", ErrorSeverity.Significant, ProcessTag.Inventory);
																				return false;
															}

															if (Game.Instance.player == null)
															{
																				DLogger.Error(89, "Tried to validate an item is in player inventory without a player reference", ErrorSeverity.Significant, ProcessTag.Inventory);
																				return false;
															}

															if (Game.Instance.player.inventory == null)
															{
																				DLogger.Error(90, "Tried to validate an item is in player inventory, but the player inventory is null", ErrorSeverity.Significant, ProcessTag.Inventory);
																				return false;
															}

															return Game.Instance.player.inventory.IsItemInstanceInInventory(item);
										}


										protected override void UpdateVisualDisplayInternal()
										{
															ProcessInventorySlot(PayloadInventorySlot);

															// A lone item leaves the count blank, so only stacks
															// of two or more show a number, such as 5.
															if (ItemCount > 1)
															{
																				quantityTxt.text = ItemCount.ToString();
															}
															else
															{
																				quantityTxt.text = "";
															}

															if (highlight != null)
															{
																				// The highlight marks equipment that the player
																				// currently has equipped; every other item turns it
																				// off.
																				Equipment equipment = ReferenceItem as Equipment;
																				if (equipment != null && Game.Instance.player.EquipmentManager.DoesHaveSpecificEquipped(equipment))
																				{
																									highlight.enabled = true;
																				}
																				else
																				{
																									highlight.enabled = false;
																				}
																}
										}

					/// <summary>
					/// Releases the triggers bound to this button's context, which battle refreshes
					/// add.
					/// </summary>
					void OnDestroy()
	                {
										TriggerManager.Dispose(context);
					}

										protected virtual void ProcessInventorySlot(InventorySlot inventorySlot)
										{
															// An empty slot hides its icon and turns its
															// tooltip component off until an item shows here
															// again.
															if (ItemCount == 0)
															{
																				image.enabled = false;
																HoverToolTip tip = gameObject.GetComponentInChildren<HoverToolTip>();
																				if (tip != null)
																				{
																									tip.enabled = false;
																				}
																				
																				return;
															}
															//red background
															if (redBackground != null)
															{
																				// The slot's own colorSlotRed flag shows or hides
																				// the red backdrop.
																				redBackground.gameObject.SetActive(inventorySlot.colorSlotRed);
															}


															if (Game.Instance.sceneSetup == SceneSetup.InsideBattle)
															{
																				Item item = ReferenceItem;

																				// Clears the triggers from the previous refresh
																				// before binding the current item's, so repeated
																				// refreshes do not pile them up.
																				TriggerManager.Dispose(context);


																				//tooltips Things
																				if (item != null)
																				{
																									// Binds the button to the item owner's context
																									// before reading the template list, which is
																									// evaluated with that same context.
																									Setup(null, item.ownerContext);

																									// An item with no template yields an empty list, and
																									// so no triggers.
																									List<string> buttonTriggers = item.newItemTemplate?.GetInstanceValueOrDefault("combatButtonTriggers", new List<string>(), item.ownerContext) ?? new List<string>();

																									foreach (string buttonTrigger in buttonTriggers)
																									{
																														TriggerManager.AddTriggerTo(buttonTrigger, context);
																									}

																				}

										}


															// Empty or stackless slots returned earlier, so the
															// stack is present here.
															ProcessItem(inventorySlot.ItemStack.FirstItem);
										}

										protected virtual void ProcessItem(Item item)
										{
															if (item == null)
															{
																				DLogger.Error(489, "item is null for this button: " + this.GetHierarchyAsString() + ".", ProcessTag.UI, ProcessTag.Items);
																				return;
															}

															HoverToolTip descriptionSetter = gameObject.GetComponent<HoverToolTip>();

															if (descriptionSetter != null)
															{
																				descriptionSetter.enabled = true;
																				// The tooltip uses the item's description and falls
																				// back to its name when the description is null.
																				descriptionSetter.helpText = item.GetDescription();

																				if (descriptionSetter.helpText == null)
																				{
																									descriptionSetter.helpText = item.GetName();
																				}

															}
															else
															{
																				DLogger.Error(490, "No HoverToolTip was found. Cannot display a tooltip on this button: " + this.GetHierarchyAsString() + ".", ErrorSeverity.Minor, ProcessTag.UI);
																				
															}

															if (descriptionText != null)
															{
																				// The text line shows a display name only for
																				// equipment; other items leave whatever text it
																				// already held.
																				Equipment equipment = ReferenceItem as Equipment;
																				if (equipment != null)
																				{
																									descriptionText.text = equipment.DisplayName;
																				}
															}

															if (image != null)
															{
																				image.sprite = SpriteCache.GetIcon(item.GetIcon());
																				image.enabled = true;
															}
															else
															{
																				DLogger.Error(491, "No image was found. Cannot display an image on this button: " + this.GetHierarchyAsString() + ".", ErrorSeverity.Significant, ProcessTag.UI);
															}
										}

										public override bool OnClickedLeft()
										{
															// In battle a left click is only dispatched as a
															// click event, and the item is not used here.
															if (Game.Instance.sceneSetup == SceneSetup.InsideBattle)
															{
																				
																				Archmage.UI.Clicked.Dispatch(this);
																				return true;
															}

															// Outside battle, equipment opens the character
															// sheet through a broadcast, and any other item is
															// used directly.
															if (ReferenceItem is Equipment)
															{
																				Messenger.Broadcast(Events.CharacterSheet);
															}
															else 
																ReferenceItem.Use();
						
										    return true;
										}

										public override bool OnClickedRight()
										{
															// Right click splits a stack of two or more. The
															// transfer to the first empty slot of the same
															// inventory is given half the count, rounded down,
															// so a stack of 5 passes 2.
															if (PayloadInventorySlot.ItemStack.Count <= 1)
															{
																				return false;
															}

															var emptyInventorySlot = PayloadInventorySlot.inventory.GetEmptySlots().FirstOrDefault();
															// With no empty slot nothing moves, yet the click
															// still reports handled.
															if (emptyInventorySlot != null)
															{
																				var dragDropInventoryTransfer = new DragDropInventoryTransfer();
																				dragDropInventoryTransfer.DoTransfer(PayloadInventorySlot, emptyInventorySlot, PayloadInventorySlot.ItemStack.Count / 2);
															}

															return true;
										}

										public void EnabledRedX(bool enabled)
										{
															if (redX != null)
															{
																				// Only touches the object when its active state
																				// differs from the requested one.
																				if (redX.activeSelf != enabled)
																				{
																									redX.SetActive(enabled);
																				}
															}
										}
										public override string GetTooltip()
										{
															return ReferenceItem?.GetDescription() ?? "";
										}

										public override void OnEndDrag(PointerEventData eventData)
										{
															// The slot of currentTarget is the source of every
															// transfer below. Without one, the drag ends without
															// calling the base handler.
															ItemButton currentTarget = UIButton.CurrentTarget as ItemButton;
															if (currentTarget == null)
															{
																				return;
															}

															PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
															pointerEventData.position = Input.mousePosition;

															// Raycasts from the mouse position to find what the
															// drop landed on.
															List<RaycastResult> raycastResults = new List<RaycastResult>();

															EventSystem.current.RaycastAll(pointerEventData, raycastResults);

															ItemButton hitItemPayloadButton = null;
															// Keeps the first hit item button whose inventory
															// allows drag and drop. Buttons in inventories that
															// forbid it are passed over, and if none qualifies
															// the variable ends null.
															foreach (RaycastResult result in raycastResults)
															{
																				hitItemPayloadButton = result.gameObject.GetComponent<ItemButton>();
																				if (hitItemPayloadButton != null && !hitItemPayloadButton.PayloadInventorySlot.inventory.allowDragAndDrop)
																				{
																									hitItemPayloadButton = null;
																				}
																				else if (hitItemPayloadButton != null)
																				{
																									break;
																				}
															}
															var dragDropInventoryTransfer = new DragDropInventoryTransfer();
															if (hitItemPayloadButton != null)
															{
																				// Dropping a slot onto itself does nothing.
																				if (currentTarget.PayloadInventorySlot != hitItemPayloadButton.PayloadInventorySlot)
																				{
																									dragDropInventoryTransfer.DoTransfer(currentTarget.PayloadInventorySlot, hitItemPayloadButton.PayloadInventorySlot);
																				}
															}
															else if (Game.Instance.LocalInventory != null)
															{
																				// Reached when the drop hit no eligible button and a
																				// local inventory exists. An open character sheet
																				// cancels this fallback move.
																				if(CharacterSheet.IsOpen())
																				{
																									//may as well not do anything
																									base.OnEndDrag(eventData);
																									return;
																				}
																				// Moves the stack into the first slot the local
																				// inventory offers for this item, then shows all
																				// inventory windows. With no such slot nothing
																				// moves.
																				List<InventorySlot> emptySlots = Game.Instance.LocalInventory.GetAvailableSlotsForItem(currentTarget.ReferenceItem);
																				if (!emptySlots.IsEmpty())
																				{
																									dragDropInventoryTransfer.DoTransfer(currentTarget.PayloadInventorySlot, emptySlots.FirstOrDefault());
																									InventorySystemWindow.ShowAllInventories();
																				}
															}

															// Runs on every path past the null target check, so
															// base drag cleanup follows each transfer attempt.
															base.OnEndDrag(eventData);
										}
					}
}
