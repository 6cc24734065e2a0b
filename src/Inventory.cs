using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Archmage;
using Archmage.Creatures;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Archmage
{
	/// <summary>
	/// Class containing all slot functionality, has no connection to UI, just contains the Slots and allows modifying their contents
	/// </summary>
	public class Inventory : ISaveable
	{
		public string name = "TODO: ADD DESCRIPTION";
		public int inventoryId;
		public List<InventorySlot> inventorySlots = new List<InventorySlot>();
		[Design]
		public int minSlots = 8;
		[Design]
		public int maxSlots = 96;
		[Design]
		public int maxSlotDepth = 25;
		//max value which the slots can be. NEVER change this value in the importer or inspector. Only here for either new inventories or the first player inventory that we reset is alwayus at 4*6
		private int numOfSlots = 8;
		public bool onlyFullColumns = true;
		public bool allowDragAndDrop = true;
		public int maxGoldCapacity;
		public bool autoExpandSlots;
		public string iconPath = "Textures/icons/";
		public string icon = "thieftools";
		public const int SLOTS_PER_COLUMN = 4;
		public bool locked;
		protected Context context;
		public int Gold { get; private set; }
		public bool hasGoldMax;
		public bool IsPlayerPersonalInventory => this is InventoryPlayer;
		public bool IsAtMaxGold => hasGoldMax && Gold >= maxGoldCapacity;
		public event Action<PayloadNumberData> OnGoldUpdated;
		/// <summary>
		/// Be sure to update the inventory after changing this!
		/// </summary>
		public int NumberOfSlotColumns => (int)Math.Ceiling(NumberOfSlots / (float)SLOTS_PER_COLUMN);

		//adds the right amount of empty slots so that the amount of columns is exactly the amount
		public int NumberOfSlots
		{
			// Clamped to maxSlots, so setting numOfSlots above maxSlots never creates more than
			// maxSlots slots.
			get => Math.Min(maxSlots, GetNumberOfSlots());
			set
			{
				// UpdateCreatedSlots must run right after the value changes, or the slot list
				// keeps its old length.
				numOfSlots = value;
				UpdateCreatedSlots();
			}
		}

		public virtual Context GetOwnerContext() => context;

		public async Task SetParentContext(Context parentContext)
		{
			context.parentContext = parentContext;
		}

		/// <summary>
		/// Sets the parent context of the inventory and all items in the inventory to the same parent context.
		/// </summary>
		public async Task InitializeContextChain(Context parentContext)
		{
			await SetParentContext(parentContext);
			List<Item> allItems = GetAllItemsSelf();
			foreach (Item item in allItems)
			{
				await item.SetParentContext(context);
			}
		}

		protected virtual void Init()
		{
			context = new Context(null, $"Inventory");
			context.Set<ValueFunctionMyInventory>(this).Wait();
			UpdateCreatedSlots();
		}

		public Inventory() => Init();

		//updates how many UI slpts should be visible and turns the excess UI border to red. Make sure to call this AFTER setting NumberOfSlots. Call it from the first line of InventorySystemWindow lateupdate to have the inventory update in real time.
		public void UpdateCreatedSlots()
		{
			// A negative result means there are more slots than NumberOfSlots allows. Only empty
			// slots are removed below, so occupied slots can leave a remainder that is still over
			// capacity.
			int slotsNeeded = NumberOfSlots - inventorySlots.Count;
			int slotsExcessAmount = Math.Max(0, -slotsNeeded);

			//if we have too few slots, add new ones equal to the missing amount
			if (slotsNeeded > 0)
			{
				for (int j = 0; j < slotsNeeded; j++)
				{
					inventorySlots.Add(new InventorySlot(this));
				}
			}
			//otherwise if we have too many slots, destroy the excess empty ones until either we have the right amount or there's no more empty slots
			else if (slotsExcessAmount > 0)
			{
				// Walks backwards so RemoveAt does not shift the indexes still to be visited, and
				// so trailing empty slots are dropped first.
				for (int j = inventorySlots.Count - 1; j >= 0; j--)
				{
					if (slotsExcessAmount <= 0)
					{
						break;
					}
					if (inventorySlots[j].IsEmpty())
					{
						inventorySlots.RemoveAt(j);
						slotsExcessAmount--;
					}
				}
			}

			// While a save is loading, the buff and the red marking are skipped, so the player is
			// not penalised for a half-built inventory.
			if (ApplicationMaster.isLoading)
			{
				return;
			}

			if (IsPlayerPersonalInventory)
			{
				// slotsExcessAmount now holds how many occupied slots could not be removed. Any
				// remainder puts the Overburdened buff on the player.
				if (slotsExcessAmount > 0)
				{
					// Comparing with == false also skips the step when Game.Instance is null,
					// because the null-conditional result is then null rather than false.
					if (Game.Instance?.player.buffs.IsBuffActive(BuffType.Overburdened) == false)
					{
						Game.Instance.player.AddBuff(new BuffOverburdened(), false);
					}

					// Marks the last slotsExcessAmount slots red and clears every slot before
					// them. The post-decrement counts down as the loop walks from the end.
					for (int j = inventorySlots.Count - 1; j >= 0; j--)
					{
						if (slotsExcessAmount-- > 0)
						{
							inventorySlots[j].colorSlotRed = true;
						}
						else
						{
							inventorySlots[j].colorSlotRed = false;
						}
					}
				}
				else
				{
					// Once nothing is over capacity, the buff is removed and every red mark is
					// cleared.
					if (Game.Instance?.player.buffs.IsBuffActive(BuffType.Overburdened) ?? false)
					{
						Game.Instance.player.RemoveBuffByType(BuffType.Overburdened);
					}
					for (int j = 0; j < inventorySlots.Count; j++)
					{
						inventorySlots[j].colorSlotRed = false;
					}
				}
			}
		}

		public string GetName()
		{
			return name;
		}

		protected virtual int GetNumberOfSlots()
		{
			if (!autoExpandSlots)
			{
				return numOfSlots;
			}

			int usedSlots = GetUsedSlots().Count;
			int slots = Math.Max(minSlots, usedSlots);
			// Below minSlots the count stays at minSlots without rounding, so minSlots decides the
			// column shape until it is exceeded.
			if (usedSlots >= minSlots && onlyFullColumns)
			{
				// Rounds a partial column up to a full column of 4. Example: minSlots 8, 9 used
				// slots gives 9 + (4 - 1) = 12. When slots is already a multiple of 4 this still
				// adds a whole column, so 8 used gives 12.
				slots += SLOTS_PER_COLUMN - slots % SLOTS_PER_COLUMN;
			}
			return slots;
		}

		/// <summary>
		/// Returns whether or not the owner of this inventory is the player or a player's creature
		/// </summary>
		public bool IsPlayerOwned()
		{
			//if we're your personal inventory
			if (Game.Instance.player.inventory == this)
			{
				return true;
			}

			//if our inventory is one of your creature's inventories
			return Game.Instance.player.GetCreatures().Any(creature => creature.inventory == this);
		}

		/// <summary>
		/// True if the exact Item instance is in the inventory, as opposed to just checking for an item of the same type
		/// </summary>
		public bool IsItemInstanceInInventory(Item item)
		{
			return GetSlotWithReference(item) is not null;
		}

		public bool IsEmpty()
		{
			return IsEmptyOfItems() && IsEmptyOfGold();
		}

		/// <summary>
		/// Returns true if all slptd are empty
		/// </summary>
		public bool IsEmptyOfItems()
		{
			return inventorySlots.All(s => s.IsEmpty());
		}

		public bool IsEmptyOfGold()
		{
			return Gold <= 0;
		}

		/// <summary>
		/// Checks to see if this inventory contains an item which equals (not instance) the given item 
		/// </summary>
		public bool HasItemWithId(string id)
		{
			return GetItemWithId(id) != null;
		}

		/// <summary>
		/// Ignores containers, and only checks for the top level item instance in the top level inventory
		/// </summary>
		public bool IsDirectlyAccessible(Item item)
		{
			return inventorySlots.Any(x => x.ItemStack.ContainsInstance(item));
		}

		/// <summary>
		/// Returns whether or not the inventory has an item with the specified type
		/// </summary>
		public bool HasItemOfType(Type type)
		{
			return GetItemOfType(type) != null;
		}

		/// <summary>
		/// If there's enough space for the items or not
		/// </summary>
		public bool HasRoomFor(List<Item> items)
		{
			List<InventorySlot> emptySlots = GetEmptySlots();
			Dictionary<string, int> partialStackCapacities = new Dictionary<string, int>();
			foreach (Item item in items)
			{
				if (item.unique)
				{
					if (emptySlots.Count <= 0)
					{
						return false;
					}
					// A unique item always takes a whole empty slot of its own. Shared stack room
					// is never used for it.
					emptySlots.RemoveAt(0);
					continue;
				}

				if (!partialStackCapacities.ContainsKey(item.id))
				{
					// Space left in existing stacks of this id is read from the inventory only
					// once. After that the local tally is used, so several copies in the list draw
					// on the same space.
					partialStackCapacities[item.id] = GetPartialStackCapacity(item);
				}

				if (partialStackCapacities[item.id] <= 0)
				{
					if (emptySlots.Count > 0)
					{
						// Opening an empty slot adds a full stack's depth to this id's budget. The
						// slot is then taken from the pool, so other ids cannot count it again.
						partialStackCapacities[item.id] += emptySlots[0].inventory.maxSlotDepth;
						emptySlots.RemoveAt(0);
					}
					else
					{
						return false;
					}
				}

				// One unit of capacity is spent for this item. Example: with maxSlotDepth 25 and
				// one empty slot, 26 copies of a stackable id return false.
				partialStackCapacities[item.id]--;
			}

			return true;
		}

		/// <summary>
		/// Pass negative amount to subtract gold.
		/// </summary>
		/// <returns>The actual amount of gold added</returns>
		public int AddGold(int amount, bool playFanfare = true)
		{
			// oldValue is captured before the change so listeners receive both the new and the
			// previous total.
			int oldValue = Gold;
			// A negative amount subtracts gold. Nothing here stops the total from going below
			// zero.
			int newAmount = Gold + amount;
			if (hasGoldMax && newAmount > maxGoldCapacity)
			{
				// When the cap is hit, the amount returned is only what fit, not what was asked.
				// Example: Gold 90, cap 100, amount 30 sets Gold to 100 and returns 10.
				int amountExcess = maxGoldCapacity - Gold;
				Gold = maxGoldCapacity;
				OnGoldUpdated?.Invoke(new PayloadNumberData(Gold, oldValue, int.MinValue, int.MaxValue));
				return amountExcess;
			}
			
			Gold = newAmount;
			OnGoldUpdated?.Invoke(new PayloadNumberData(Gold, oldValue, int.MinValue, int.MaxValue));
			return amount;
		}

		/// <summary>
		/// Returns if the gold was removed successfully or not
		/// </summary>
		public bool RemoveGold(int amount)
		{
			int previousGold = Gold;
			int newAmount = Gold - amount;
			// All or nothing: if Gold is too low, nothing is taken and no event fires.
			if (newAmount < 0)
			{
				return false;
			}

			Gold = newAmount;
			OnGoldUpdated?.Invoke(new PayloadNumberData(Gold, previousGold, int.MinValue, int.MaxValue));
			return true;
		}

		public void SetGold(int amount)
		{
			int oldGold = Gold;
			if (hasGoldMax)
			{
				Gold = Mathf.Min(amount, maxGoldCapacity);
			}
			else
			{
				Gold = amount;
			}
			
			// The event fires only on a real change, so setting the same value again stays quiet.
			if (oldGold != Gold)
			{
				OnGoldUpdated?.Invoke(new PayloadNumberData(Gold, oldGold, int.MinValue, int.MaxValue));
			}
		}

		/// <summary>
		/// Returns if the gold could be added to us without overflowing our max gold.
		/// </summary>
		public bool CanAddGold(int amount)
		{
			int newAmount = Gold + amount;
			if (hasGoldMax && newAmount > maxGoldCapacity)
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Pays gold from our inventory to another inventory. Returns false on failure
		/// </summary>
		public bool PayGold(int amount, Inventory toInventory)
		{
			// Both checks run before any gold moves, so a failed payment leaves both balances
			// unchanged.
			if (Gold < amount)
			{
				return false;
			}

			if (!toInventory.CanAddGold(amount))
			{
				return false;
			}

			RemoveGold(amount);
			toInventory.AddGold(amount);
			return true;
		}
		/// <summary>
		/// Pays gold from our inventory to another inventory. Returns false on failure
		/// </summary>
		public bool PayGold(int amount, Building b)
		{
			return PayGold(amount, b.inventory);
		}
		/// <summary>
		/// Pays gold from our inventory to another inventory. Returns false on failure
		/// </summary>
		public bool PayGold(int amount, Character c)
		{
			return PayGold(amount, c.inventory);
		}

		public virtual Item GetItemOfType(Type type, bool ignoreAvailability = false)
		{
			foreach (var slot in inventorySlots)
			{
				if (slot.IsEmpty())
				{
					continue;
				}

				// Only the first item of each stack is tested, on the rule that a slot holds items
				// of a single id.
				if (type.IsAssignableFrom(slot.ItemStack.FirstItem.GetType()))
				{
					return slot.ItemStack.FirstItem;
				}
			}
			return null;
		}

		public virtual Item GetItemWithId(string id, bool ignoreAvailability = false)
		{
			foreach (var slot in inventorySlots)
			{
				if (slot.IsEmpty())
				{
					continue;
				}

				if (slot.ItemStack.FirstItem.id == id)
				{
					return slot.ItemStack.FirstItem;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns all instances of the items which are assignable from the the provided type
		/// </summary>
		public virtual List<Item> GetItemsOfType(Type type, bool ignoreAvailability = false)
		{
			List<Item> items = new List<Item>();
			foreach (var slot in inventorySlots)
			{
				if (slot.IsEmpty())
				{
					continue;
				}

				if (type.IsAssignableFrom(slot.ItemStack.FirstItem.GetType()))
				{
					// Adds the whole stack, so the result counts every instance and not only
					// slots.
					items.AddRange(slot.ItemStack.ItemReferences);
				}
			}
			return items;
		}

		/// <summary>
		/// Returns all items in the inventory which have the same ID (not instance) as the passed in item
		/// </summary>
		public virtual List<Item> GetItemsWithID(string id, bool ignoreAvailability = false)
		{
			var items = new List<Item>();

			foreach (var slot in inventorySlots)
			{
				if (slot.IsEmpty())
				{
					continue;
				}

				if (id ==  slot.ItemStack.FirstItem.id)
				{
					items.AddRange(slot.ItemStack.ItemReferences);
				}
			}
			return items;
		}

		/// <summary>
		/// Gets all items with a specific item tag
		/// </summary>
		public virtual List<Item> GetItemsWithTag(ItemTag tag, bool ignoreAvailability = false)
		{
			List<Item> items = new ();

			foreach (var slot in inventorySlots)
			{
				if (slot.IsEmpty())
				{
					continue;
				}
				
				if (slot.ItemStack.FirstItem.GetItemTags().Contains(tag))
				{
					items.AddRange(slot.ItemStack.ItemReferences);
				}
			}

			return items;
		}

		/// <summary>
		/// UNSUITABLE FOR GENERAL USE! Returns all items, only including this inventory, not the contents of any containers. 
		/// </summary>
		public List<Item> GetAllItemsSelf()
		{
			List<Item> items = new List<Item>();

			foreach (var slot in inventorySlots)
			{
				items.AddRange(slot.ItemStack.ItemReferences);
			}

			return items;
		}

		/// <summary>
		/// Gets all items in any nested containers. Does not return the item in the slots contained within them.
		/// </summary>
		public virtual List<Item> GetAllItemReferences(bool ignoreAvailability = false)
		{
			List<Item> items = new List<Item>();

			foreach (var slot in inventorySlots)
			{
				items.AddRange(slot.ItemStack.ItemReferences);
			}

			return items;
		}

		/// <summary>
		/// Gets the items contained within this inventory, including items in containers. Does not retrieve any nested containers.
		/// </summary>
		public List<Item> GetAllImmediateItemReferences()
		{
			List<Item> items = new List<Item>();

			foreach (var slot in inventorySlots)
			{
				items.AddRange(slot.ItemStack.ItemReferences);
			}

			return items;
		}

		/// <summary>
		/// Creates an ItemAggregate with an item and total quantity from all slots with an item with the specified id
		/// </summary>
		public ItemAggregate GetItemAggregateWithId(string id, bool ignoreAvailability = false)
		{
			ItemAggregate item = null;
			List<Item> items = new List<Item>(GetItemsWithID(id, ignoreAvailability));
			if (items.Count > 0)
			{
				item = new ItemAggregate(items.FirstOrDefault(), items.Count);
			}
			return item;
		}

		/// <summary>
		/// Gets all items, with no repeats, as item aggregates with their total quantities. Only has the largest repeated item stack.
		/// </summary>
		public virtual List<ItemAggregate> GetAllItemsAsAggregates(bool ignoreAvailability = false)
		{
			var aggregates = new Dictionary<string, ItemAggregate>();
			if (inventorySlots == null)
			{
				return new List<ItemAggregate>();
			}
			foreach (var slot in inventorySlots)
			{
				if (slot.IsEmpty())
				{
					continue;
				}

				string itemID = slot.ItemStack.FirstItem.id;
				if (!aggregates.ContainsKey(itemID))
				{
					// Built once per id, the first time that id is seen. The aggregate counts
					// every stack of that id together.
					ItemAggregate aggregate = GetItemAggregateWithId(itemID, ignoreAvailability);
					aggregates.Add(aggregate.Id, aggregate);
				}
			}
			return aggregates.Values.ToList();
		}

		/// <summary>
		/// Gets all aggregates with the specified item type
		/// </summary>
		public List<ItemAggregate> GetItemAggregatesOfType(Type itemType, bool ignoreAvailability = false)
		{
			return GetAllItemsAsAggregates(ignoreAvailability).Where(ia => itemType.IsAssignableFrom(ia.item.GetType())).ToList();
		}

		/// <summary>
		/// Gets all aggregates with the specified ItemTag
		/// </summary>
		public List<ItemAggregate> GetItemAggregatesWithTag(ItemTag tag, bool ignoreAvailability = false)
		{
			return GetAllItemsAsAggregates(ignoreAvailability).Where(ia => ia.item.GetItemTags().Contains(tag)).ToList();
		}

		/// <summary>
		/// Removes and returns the first item reference in a slot with the given ID (not by instance)
		/// </summary>
		public Item TakeItem(string id)
		{
			Item removedItem = GetItemWithId(id);
			Remove(removedItem);
			return removedItem;
		}

		/// <returns>A list of the items that were taken.</returns>
		public List<Item> TakeAllItems()
		{
			List<Item> itemsTaken = new List<Item>(GetAllItemReferences());
			foreach (Item item in itemsTaken)
			{
				Remove(item);
			}
			return itemsTaken;
		}

		/// <summary>
		/// Returns the quantity of all items which match the given itemTag
		/// </summary>
		public int GetQuantity(ItemTag tag, bool ignoreAvailability = false)
		{
			return GetItemsWithTag(tag, ignoreAvailability).Count();
		}

		/// <summary>
		/// Returns the quantity of all items which match the given id
		/// </summary>
		public int GetQuantity(string id, bool ignoreAvailability = false)
		{
			return GetItemsWithID(id, ignoreAvailability).Count();
		}

		/// <summary>
		/// Returns the quantity of all items which are derived from the given type
		/// </summary>
		public int GetQuantity(Type type, bool ignoreAvailability = false)
		{
			return GetItemsOfType(type, ignoreAvailability).Count();
		}

		public Dictionary<string, int> GetItemsCountsById(ItemTag itemTag, bool ignoreAvailability = false)
		{
			Dictionary<string, int> counts = new Dictionary<string, int>();
			var filtered = GetItemAggregatesWithTag(itemTag, ignoreAvailability);
			foreach (var f in filtered)
			{
				counts.AddAccumulate(f.item.id, f.quantity);
			}
			return counts;
		}

		public virtual int GetMaxItemsCouldBeAdded(Item item, bool ignoreAvailability = false)
		{
			if (autoExpandSlots)
			{
				// With autoExpandSlots on, new slots can always be made in Add, so a fixed large
				// number is returned in place of a real count.
				return 999;
			}
			int total = 0;
			foreach (var slot in inventorySlots)
			{
				if (slot.IsEmpty())
				{
					// An empty slot holds one unique item or a full stack of maxSlotDepth
					// stackable items.
					total += item.unique ? 1 : this.maxSlotDepth;
				}
				else if (!item.unique && slot.ItemStack.FirstItem.id == item.id)
				{
					total += this.maxSlotDepth - slot.ItemStack.Count;
				}
			}
			return total;
		}

		/// <summary>
		/// The amount of space for items which are of the same type as the passed in item
		/// </summary>
		public virtual int GetPartialStackCapacity(Item item, bool ignoreAvailability = false)
		{
			// Unique items never stack, so they have no room in existing stacks.
			if (item.unique)
			{
				return 0;
			}

			List<InventorySlot> partialStacks = inventorySlots.Where(slot => !slot.IsEmpty() && slot.ItemStack.FirstItem.id == item.id).ToList();
			int total = 0;
			foreach (var partialStack in partialStacks)
			{
				total += this.maxSlotDepth - partialStack.ItemStack.Count;
			}
			return total;
		}

		public List<InventorySlot> GetItemSlotsByType(Type targetType) {
			List<InventorySlot> matchingSlots = new ();
			foreach (var slot in inventorySlots)
			{
				if (slot.IsEmpty())
				{
					continue;
				}
				
				Type slotType = slot.ItemStack.FirstItem.GetType();
				if (slotType.IsSubclassOf(targetType) || slotType == targetType)
				{
					matchingSlots.Add(slot);
				}
			}
			return matchingSlots;
		}

		/// <summary>
		/// All slots which have room for the passed in item
		/// </summary>
		public List<InventorySlot> GetAvailableSlotsForItem(Item item)
		{
			List<InventorySlot> availableSlots = new List<InventorySlot>();

			foreach (var slot in inventorySlots)
			{
				if (slot.IsEmpty())
				{
					availableSlots.Add(slot);
					continue;
				}
				
				Item slotItem = slot.ItemStack.FirstItem;
				if (!slotItem.unique)
				{
					bool sameType = slotItem.id == item.id;
					bool notFull = slot.ItemStack.Count < maxSlotDepth;
					bool match = sameType && notFull;
					if (match)
					{
						availableSlots.Add(slot);
					}
				}
			}

			return availableSlots;
		}

		public virtual List<InventorySlot> GetEmptySlots(bool ignoreAvailability = false) => inventorySlots.Where(x => x.IsEmpty()).ToList();

		public List<InventorySlot> GetUsedSlots() => inventorySlots.Where(x => !x.IsEmpty()).ToList();

		public List<InventorySlot> GetDirectSlotsWith(string itemID)
		{
			var slots = new List<InventorySlot>();

			foreach (var slot in inventorySlots)
			{
				if (slot.IsEmpty())
				{
					continue;
				}
				if (slot.ItemStack.FirstItem.id == itemID)
				{
					slots.Add(slot);
				}
			}
			return slots;
		}

		/// <summary>
		/// Gets all slots with an item of the specified ID
		/// </summary>
		public virtual List<InventorySlot> GetAllSlotsWith(string itemID, bool ignoreAvailability = false) => GetDirectSlotsWith(itemID);

		/// <summary>
		/// Returns the first slot which has a reference to the item. This shouldn't ever return mpre than 1 slot, but it handles it gracefully if it does.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="ignoreAvailability"></param>
		/// <returns></returns>
		public virtual InventorySlot GetSlotWithReference(Item item, bool ignoreAvailability = false)
		{
			List<InventorySlot> slots = new List<InventorySlot>();
			foreach (var slot in inventorySlots)
			{
				if (slot.ItemStack.ContainsInstance(item))
				{
					slots.Add(slot);
				}
			}
			// One instance should sit in only one slot. If it is found in more, the error is
			// logged and the first slot is used.
			if (slots.Count > 1)
			{
				DLogger.Error(645, $"Found multiple slots with a reference to {item} in {this}: {slots.ToStringList(", ")}. Only returning the first one for this method.", ProcessTags.Inventory);
			}
			return slots.FirstOrDefault();
		}

		/// <returns>True on success</returns>
		public virtual bool Add(Item item, bool updateUI = true)
		{
			if (item == null)
			{
				DLogger.Error(646, $"Tried to add null item to {this}.", ProcessTags.Inventory);
				return false;
			}

			// The same instance cannot be added twice, because that would put it in two slots.
			if (IsItemInstanceInInventory(item))
			{
				DLogger.Error(647, $"Checked to see if we could add {item} to {this} {nameof(Inventory)}, but it already exists in {this} {nameof(Inventory)}.", ProcessTags.Inventory);
				return false;
			}

			if (item is Book && IsPlayerOwned())
			{
				Game.Instance.CheckTutorial(Tutorial.Study, false);
			}

			// Existing stacks of the same id with room left are tried first. Empty slots are used
			// only after these.
			List<InventorySlot> availableSlots = GetAllSlotsWith(item.id)
			  .Where(slot => slot.ItemStack.Count < maxSlotDepth && !slot.ItemStack.FirstItem.unique).ToList();

			bool success = false;

			foreach (InventorySlot slot in availableSlots)
			{
				if (slot.AddItemToSlot(item))
				{
					item.inventory = slot.inventory;
					success = true;
					break;
				}
			}

			if (!success)
			{
				foreach (InventorySlot slot in GetEmptySlots())
				{
					if (slot.AddItemToSlot(item))
					{
						item.inventory = slot.inventory;
						success = true;
						break;
					}
				}
			}

			// Only inventories with autoExpandSlots grow a new slot when every existing slot has
			// been tried.
			if (!success && autoExpandSlots)
			{
				InventorySlot newSlot = new InventorySlot(this);
				inventorySlots.Add(newSlot);
				if (newSlot.AddItemToSlot(item))
				{
					item.inventory = newSlot.inventory;
					success = true;
				}
			}
			
			// If nothing fits here, the item falls back to Game.Instance.LocalInventory. success
			// then reflects that inventory, not this one. The check against itself keeps it from
			// calling itself over and over.
			if (!success && this != Game.Instance.LocalInventory)
			{
				success = Game.Instance.LocalInventory.Add(item);
			}

			if (success && IsPlayerOwned())
			{
				QuestSystem.Instance.ProcessTriggers(TriggerType.OnInventoryAdd);
			}

			if (updateUI)
			{
				UpdateInventoryUI();
			}
			// The parent context is set to this inventory's context even when success is false.
			item.SetParentContext(context).Wait();
			return success;
		}

		/// <returns>Number of successfully added items</returns>
		public int Add(Item item, int quantity, bool updateUI = true)
		{
			int numAdded = 0;
			for (int i = 0; i < quantity; i++)
			{
				// Each copy is a clone, so every added unit is its own instance. The UI is
				// refreshed once after the loop rather than on every add.
				if (Add(item.Clone(), false))
				{
					numAdded++;
				}
			}
			if (updateUI)
			{
				UpdateInventoryUI();
			}
			return numAdded;
		}

		public void Add(List<Item> items, bool updateUI = true)
		{
			foreach (var item in items)
			{
				Add(item, false);
			}
			if (updateUI)
			{
				UpdateInventoryUI();
			}
		}

		public virtual bool Remove(Item item)
		{
			if (item == null)
			{
				DLogger.Error(648, $"Tried to remove a null item from {this}.", ProcessTags.Inventory);
				return false;
			}

			InventorySlot slot = GetSlotWithReference(item);
			if (slot == null)
			{
				DLogger.Error(649, $"Tried to remove {item} from {this}, but couldn't find a slot with it.", ProcessTags.Inventory);
				return false;
			}

			if (!slot.ItemStack.TryRemove(item))
			{
				DLogger.Error(650, $"Failed to remove {item} from {this}'s slot {slot} successfully.", ProcessTags.Inventory);
				return false;
			}

			if (IsPlayerOwned())
			{
				QuestSystem.Instance.ProcessTriggers(TriggerType.OnInventoryRemove);
			}

			// A removed item is detached from this inventory's context chain.
			item.SetParentContext(null).Wait();
			UpdateInventoryUI();
			return true;
		}

		public void Remove(Type type, int qty)
		{
			for (int i = 0; i < qty; i++)
			{
				// When no item of the type is left, GetItemOfType returns null. Remove then logs
				// an error, and the loop goes on until qty calls have been made.
				Remove(GetItemOfType(type));
			}
		}

		public void RemoveByTag(ItemTag tag, int qty)
		{
			List<Item> items = GetItemsWithTag(tag);
			// Capped at the number of matches, so asking for more than exist just removes all of
			// them.
			qty = Math.Min(qty, items.Count);
			for (int i = 0; i < qty; i++)
			{
				Remove(items[i]);
			}
		}

		public void RemoveAllWithTag(ItemTag tag)
		{
			List<Item> items = GetItemsWithTag(tag);
			foreach (Item item in items)
			{
				Remove(item);
			}
		}
		
		public void EmptyInventory()
		{
			List<Item> itemsToRemove = GetAllItemReferences();
			foreach (var item in itemsToRemove)
			{
				Remove(item);
			}
		}

		public bool Move(Inventory targetInventory, Item item)
		{
			// The item is removed before the target is tried. If the target refuses, the same
			// instance is put back here.
			if (!Remove(item))
			{
				DLogger.Error(311, "Tried to remove item from inventory while moving to another inventory, but failed.", ErrorSeverity.NeedToKnow, ProcessTags.Inventory);
				return false;
			}
			
			// The target gets a clone, not the instance that was removed.
			if (targetInventory.Add(item.Clone(), true))
			{
				return true;
			}

			if (!Add(item, true))
			{
				DLogger.Error(312, "Couldn't move item to target inventory, and couldn't add back to original inventory", ErrorSeverity.CatastrophicVoidItemGone, ProcessTags.Inventory);
			}
			return false;
		}

		public void MoveByTag(Inventory targetInventory, ItemTag category)
		{
			List<Item> items = GetItemsWithTag(category);
			// Items are removed from here before they are added to the target, so the target's
			// context is the one each item keeps.
			RemoveAllWithTag(category);
			targetInventory.Add(items);
		}

		public void MoveAllItemsAndGold(Inventory targetInventory)
		{
			// TakeAllItems removes everything first, so the same instances can then be added to
			// the target.
			List<Item> items = TakeAllItems();
			targetInventory.Add(items);
			// The amount removed here is what the target actually accepted, so gold over the
			// target's cap stays in this inventory.
			RemoveGold(targetInventory.AddGold(Gold));
		}
		
		/// <summary>
		/// Moves and stacks items in correct inventory if possible. Doesn't allow putting same unique items in multiple places.
		/// </summary>
		public virtual void MoveSlotContentsToSlot(InventorySlot fromSlot, InventorySlot toSlot, int amount)
		{
			if (fromSlot.IsEmpty())
			{
				DLogger.Error(652, $"Even though we tried to move items between slots, we couldn't find a slot to move from.", ProcessTags.Inventory);
				return;
			}

			bool hasSwapped = false;


			// An equipped item in the player's own inventory can be moved between the player's
			// slots, but not into another inventory.
			if (Game.Instance.player.inventory == fromSlot.inventory && toSlot.inventory != fromSlot.inventory && Game.Instance.player.EquipmentManager.IsEquipped(fromSlot.ItemStack.FirstItem as Equipment))
			{
				Game.Instance.Notice("You must unequip an item before moving it to another inventory.", false);
			}
			else if (toSlot.IsEmpty() || (!toSlot.ItemStack.FirstItem.unique && toSlot.ItemStack.FirstItem.id == fromSlot.ItemStack.FirstItem.id))
			{
				// The loop stops at the target's remaining room, at the requested amount, or when
				// the source runs out, whichever comes first.
				int capacity = toSlot.AmountOfItemThatCanBeAdded(fromSlot.ItemStack.FirstItem);
				for (int j = 0; j < capacity; j++)
				{
					if (j >= amount || fromSlot.ItemStack.Count <= 0)
					{
						break;
					}

					Item item = fromSlot.ItemStack.FirstItem;
					if (!fromSlot.ItemStack.TryTransferTo(toSlot.ItemStack, item))
                    {
                        DLogger.Error(310, $"Could not move the given item over successfully.", ProcessTags.Inventory);
						break;
					}
				}
				hasSwapped = true;
			}
			else if (amount == fromSlot.ItemStack.Count)
			{
				if (!fromSlot.ItemStack.TrySwapItemsWith(toSlot.ItemStack))
				{
					DLogger.Error(653, $"Failed to swap slots {fromSlot} and {toSlot} successfully.", ProcessTags.Inventory);
				}
				hasSwapped = true;
			}
			else
			{
				Game.Instance.Notice($"Can't add {amount} {utility.Pluralize("item", amount)} to slot", false);
			}

			if (hasSwapped)
			{
				fromSlot.inventory.UpdateInventoryUI();
				if (toSlot.inventory != fromSlot.inventory)
				{
					toSlot.inventory.UpdateInventoryUI();
				}
			}
		}

		/// <summary>
		/// Returns the ItemTag for all items in the inventory without repeating
		/// </summary>
		public virtual List<ItemTag> GetAllItemTags(bool ignoreAvailability = false)
		{
			List<ItemTag> allTags = new List<ItemTag>();
			foreach (var slot in inventorySlots)
			{
				if (slot.IsEmpty())
				{
					continue;
				}

				foreach (ItemTag tag in slot.ItemStack.FirstItem.GetItemTags())
				{
					allTags.AddIfDistinct(tag);
				}
			}
			return allTags;
		}

		public int GetNetWorthInGold()
		{
			int netWorth = Gold;
			List<Item> items = GetAllItemReferences(true);
			foreach (var i in items)
			{
				// Null entries are logged and skipped, so one bad item does not stop the total.
				if (i == null)
				{
					DLogger.Error(920, "Inventory " + name + " has a null item.", ErrorSeverity.NeedToKnow, ProcessTags.Inventory);
					continue;
				}
				netWorth += i.GetGoldValue();
			}
			return netWorth;
		}

		public virtual void UpdateInventoryUI()
		{
			// A global switch to turn off both slot recounting and window refreshes.
			if (!Game.Instance.updateInventoryUI)
			{
				return;
			}

			UpdateCreatedSlots();
			InventorySystemWindow.RefreshShowingInventories(this);
		}

		public override string ToString()
		{
			//becaue we have to make a copy of this right away, as it is serialized
			if (ApplicationMaster.isLoading)
			{
				return "Inventory";
			}

			string s = name + ": ";
			s += $"Gold: {Gold} Stuff: ";
			foreach (var item in GetAllItemsAsAggregates())
			{
				s += $"{item.Name}, ";
			}
			return s;
		}

		public class InventoryDataRow : BaseDataRow
		{
			public InventoryDataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(InventoryDataRow).ToString();
			}

			public string name;
			public int maxGoldCapacity;
			public int gold;
			public int maxSlotDepth;
			public int numOfSlots;
			public bool hasGoldMax = false;
			public List<ulong> inventorySlotIDs;
			public bool locked;
			public int inventoryId;

			protected virtual void SetBaseInventory(Inventory inventory)
			{
				inventory.name = name;
				inventory.inventoryId = inventoryId;
				inventory.maxGoldCapacity = maxGoldCapacity;
				inventory.Gold = gold;
				inventory.hasGoldMax = hasGoldMax;
				inventory.locked = locked;
				inventory.maxSlotDepth = maxSlotDepth;
				// Writes the backing field directly, so the slot list is not rebuilt in the middle
				// of a load.
				inventory.numOfSlots = numOfSlots;
			}

			public virtual void SetBaseInventoryRow(Inventory inventory)
			{
				name = inventory.name;
				inventoryId = inventory.inventoryId;
				maxGoldCapacity = inventory.maxGoldCapacity;
				gold = inventory.Gold;
				hasGoldMax = inventory.hasGoldMax;
				inventorySlotIDs = new List<ulong>();
				locked = inventory.locked;
				maxSlotDepth = inventory.maxSlotDepth;
				numOfSlots = inventory.numOfSlots;
				if (inventory.inventorySlots == null)
				{
					return;
				}

				foreach (InventorySlot slot in inventory.inventorySlots)
				{
					inventorySlotIDs.Add(slot.CreateDataRow());
				}
			}

			public override ISaveable Extract()
			{
				Inventory inventory = new Inventory();
				SetBaseInventory(inventory);
				return inventory;
			}
		}

		public virtual ulong CreateDataRow()
		{
			// An inventory that has already been saved in this pass returns its existing row id.
			// This stops shared or cyclic references from being written twice.
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}
			InventoryDataRow row = new InventoryDataRow();
			// The row is registered before its slots are serialised, so a slot that refers back to
			// this inventory finds it in visitedObjects.
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseInventoryRow(this);
			return row.id;
		}

		public virtual void FillReference(BaseDataRow row)
		{
			InventoryDataRow inventoryData = (InventoryDataRow)row;
			// A row with no slot list keeps the default slots made by the constructor.
			if (inventoryData.inventorySlotIDs == null)
			{
				return;
			}

			inventorySlots = new List<InventorySlot>();
			foreach (ulong slotID in inventoryData.inventorySlotIDs)
			{
				var slot = GameSaveSystem.GetById(slotID) as InventorySlot;
				inventorySlots.Add(slot);
			}
			// Items are relinked only after the whole load, when every item has been read. The
			// handler unsubscribes itself so it runs once per load.
			GameSaveSystem.OnAfterLoading += RelinkContainedItems;
		}

		[ForBackwardsCompatabilityWithAttribute(0, 2, 18, "November 16 2023")]
		private void RelinkContainedItems()
		{
			GameSaveSystem.OnAfterLoading -= RelinkContainedItems;
			List<Item> allContainedItems = inventorySlots.SelectMany(slot => slot.ItemStack.ItemReferences).ToList();
			foreach (Item item in allContainedItems)
			{
				bool needsRelink = false;
				if (item.inventory != null)
				{
					// Any item that points to a different inventory, or to none, is pointed back
					// here, since the slot is where it actually is.
					if (item.inventory != this)
					{
						DLogger.Error(949, $"Item {item} is present in the WRONG inventory {item.inventory}.", ErrorSeverity.NeedToKnow, ProcessTags.SaveSystem);
						needsRelink = true;
					}
				}
				else
				{
					DLogger.Error(950, $"Item {item} has no inventory reference.", ErrorSeverity.NeedToKnow, ProcessTags.SaveSystem);
					needsRelink = true;
				}

				if (needsRelink)
				{
					DLogger.Log($"Relinking item {item} with inventory {this}", ProcessTags.SaveSystem);
					item.inventory = this;
				}
			}
		}
	} //managed
} //ns
