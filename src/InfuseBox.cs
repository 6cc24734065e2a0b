/*
 * Runs a window with a single gem slot. Dropping a gem that is not yet imbued moves it out of the
 * player inventory and into the slot, and the description text then shows what infusing it would
 * do. Infuse spends stamina and game time, changes the gem, gives it a new id and puts it back in
 * the inventory. Closing the window or cancelling the slot hands any slotted item back to the
 * inventory. The private ids object maps each named child input to its runtime id, and ResetData
 * rebuilds that mapping.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Archmage
{
	public class InfuseBox : UIWindow
	{
		/// <summary>
		/// Gives a slotted gem back to the inventory before the window goes away, so the item is
		/// not lost along with the slot.
		/// </summary>
		protected override void  OnBeforeClose ()
		{
			UIInputData input = GetInputById(ids.gemItem);
			if (input != null && input.value != null)
			{
                Game.Instance.player.inventory.Add(input.value as Item, true);

			}
		}
		
		protected override void  ResetData ()
		{
			// A fresh Ids object is created before every child UIInput is registered again.
			ids = new Ids();
			
			UIInput[] inputs = GetComponentsInChildren<UIInput>();
			foreach (UIInput input in inputs)
			{
				SaveInputData(input);
			}
			
			// Puts the empty-slot background back on the gem slot.
			GetInputById(ids.gemItem).logic.UpdateImage("inputSlotBack");
			
			UpdateBaseData();
		}
		protected override void  RefreshData ()
		{
			UpdateBaseData();
		}
		
		protected override void  SetInputId (string name, int id)
		{
			switch (name)
			{
			case "GemItem":
				ids.gemItem = id;
				break;
			case "ResultDescription":
				ids.resultDescription = id;
				break;
			case "Infuse":
				ids.infuse = id;
				break;
			case "Close":
				ids.close = id;
				break;
			case "CloseBackground":
				ids.closeBackground = id;
				break;
			default:
				break;
			}
		}
		
		public override void  OnChildConfirm (int id)
		{
			if (ids.close == id || ids.closeBackground == id)
			{
				AnimateOut();
			}
			else if (ids.infuse == id)
			{
				Infuse();
			}
		}
		
		public override void  OnChildCancel (int id)
		{
			// Cancelling only matters for the gem slot. An empty slot is ignored; otherwise the
			// item goes back to the inventory and ResetData rebuilds the window.
			if (ids.gemItem == id)
			{
				var input = GetInputById(id);
				
				if (input.value == null)
				{
					return;
				}
                Game.Instance.player.inventory.Add(input.value as Item, true);


				ResetData();
			}
		}
		
		public override void  OnChildDrop (int id, object piece)
		{
			if (ids.gemItem == id)
			{
				UIInputData input = GetInputById(id);
				
				// Rejects any piece that is not a GemItem, and also rejects gems that are already
				// imbued, with a notice.
				if (!(piece is GemItem) || (piece as GemItem).gem.imbued)
				{
					Game.Instance.Notice("This slot only accepts gems that have not yet been imbued.");
					return;
				}
				// If a gem is already in the slot, it goes back to the inventory first, so
				// dropping a new one swaps the two.
				if (input.value != null)
				{
                    Game.Instance.player.inventory.Add(input.value as Item, true);


				}
				Item item = piece as Item;
                // The slot holds whatever TakeItem returns for the dragged item's id, and that
                // call removes the item from the inventory.
                input.value = Game.Instance.player.inventory.TakeItem(item.id); 


                input.valid = true;
				input.logic.UpdateImage(item.GetIcon());
				UpdateBaseData();
			}
		}
		
		public void  UpdateBaseData ()
		{
			UIInputData input = GetInputById(ids.gemItem);
			
			if (input.value == null)
			{
				GetInputById(ids.resultDescription).logic.UpdateText("Please insert an unimbued gem to infuse it.");
				return;
			}
			GemItem gemItem = input.value as GemItem;
			
			// For example, "Infuse 12 Power into Ruby over the course of ...", with the time shown
			// in days and hours from the gem's infusion time.
			GetInputById(ids.resultDescription).logic.UpdateText(string.Format("Infuse {0} Power into {1} over the course of {2}", gemItem.gem.power, gemItem.GetName (), TimeUIText.GetInDaysAndHours(gemItem.gem.GetInfusionTime())));
		}
		
		public void  Infuse ()
		{
			// Stamina is checked before the slot, so a player who is low on stamina sees the
			// stamina notice even when the slot is empty.
			if (Game.Instance.player.Stamina < 50)
			{
				Game.Instance.Notice("You must have at least 50 Stamina to infuse a gem.");
				return;
			}
			if (GetInputById(ids.gemItem).value == null)
			{
				Game.Instance.Notice("You must put in an unimbued Gem to infuse.");
				return;
			}
			var gemItem = GetInputById(ids.gemItem).value as GemItem;
			
			 // Game time passes for the gem's infusion duration before the gem itself is changed.
			 Game.Instance.PassHours(gemItem.gem.GetInfusionTime());
			
			gemItem.gem.Infuse();
			gemItem.creator = Game.Instance.player.NameEx;
			gemItem.createdDate = Game.Instance.Now;
			// The infused gem receives a new id from the game counter before it goes back into the
			// inventory.
			gemItem.id = Game.Instance.GetNextId().ToString();
			
			Game.Instance.player.Stamina = Game.Instance.player.Stamina - 50;
			
            Game.Instance.player.inventory.Add(gemItem, true);

			Game.Instance.Notice(gemItem.GetName() + " infused successfully.");
			// The gem is now in the inventory, so the window resets to its empty-slot state.
			ResetData();
		}

		/// <summary>
		/// Holds the runtime ids of the named child inputs. A field stays 0 until SetInputId
		/// matches its name.
		/// </summary>
		private class Ids 
		{
			public int gemItem;
			public int resultDescription;
			public int infuse;
			public int close;
			public int closeBackground;
		}
		private Ids ids = new Ids();
	}
}
