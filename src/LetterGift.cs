/*
 * Holds a one-slot gift inventory shown through an inventory panel. Init must run first, because
 * TakeInventory and CheckForItem read the inventory it creates. ReturnItems empties the gift back
 * into the player's inventory, and CheckForItem reports the first item.
 */
using Archmage;
using Archmage.DataStructure;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Archmage
{
public class LetterGift : MonoBehaviour
{

					public InventoryUIControler inventoryController;
					public Inventory giftInventory;

					public void Init()
					{
											giftInventory = new Inventory();
											giftInventory.minSlots = 1;
											giftInventory.maxSlots = 1;

											inventoryController.Setup(giftInventory);
					}

					public void ReturnItems()
					{
										if (giftInventory == null)
										{
															return;
										}

										List<Item> items = giftInventory.TakeAllItems();

										Game.Instance.player.inventory.Add(items, true);
					}

					public Inventory TakeInventory()
					{
										return giftInventory;
					}

					public Item CheckForItem()
					{
										// Returns null when the slot is empty or the lookup gives
										// no list.
										List<Item> itemRef = giftInventory.GetAllItemReferences(false);
										if (itemRef != null && itemRef.Count > 0)
										{
															return itemRef[0];
										}

										return null;
					}
					

}
}
