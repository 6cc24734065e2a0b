/*
 * Tracks what a character wears in named slots and keeps the character, inventory UI and listeners
 * in step on every change. Equip clears a conflicting slot and sends weapons through EquipWeapon
 * for skill and two-handed rules. It then notifies the character, dispatches an event and runs
 * UpdateEquipment, which drops gear the inventory no longer reaches. Unequip nulls every slot
 * holding the item, so a two-handed weapon leaves both hands at once. CreateDataRow and
 * FillReference save and restore the slots as parallel key and id lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.Combat;
using Defiance.SaveSystem;

namespace Archmage
{
    public class EquipmentManager : ISaveable
	{
		// Contains the equipment the character has.
		public Character character;
	
		public Inventory equipmentInventory; // Where all equipment lies ... but, equipment is added to the player who is then given a reference to the object.
	
		/// <summary>
		/// Keys are slot names and a null value is an empty slot. Lookups by key throw
		/// KeyNotFoundException if a slot is missing, so the eight keys added in the constructor
		/// must stay present.
		/// </summary>
		public Dictionary<string, Equipment> equipmentStore;

		/// <summary>
		/// Iterates a fresh list from EquipmentList, so slot changes made by Unequip don't disturb
		/// the loop. Unequip calls back into this method, but each call empties a slot, so the
		/// recursion ends.
		/// </summary>
		void UpdateEquipment() {
			foreach( Equipment equipment in EquipmentList() ) {
				if( equipment.id != "FISTS" && !equipmentInventory.IsDirectlyAccessible( equipment ) ) {
					Unequip( equipment );
				}
			}
			if( character is Player )
			{
				Messenger.Broadcast( Events.EquipmentUpdated );
			}
			character.inventory.UpdateInventoryUI();
			Messenger.Broadcast( Events.UpdateActiveBuffs );
		}

		public bool IsEquipped(Equipment equipment) {
			return equipment != null && equipmentStore.ContainsValue( equipment );
		}
	
		/// <summary>
		/// Leaves every field unset; FillReference fills them when a save is loaded.
		/// </summary>
		[ForSerializationOnly]
		EquipmentManager() {			
		}
	
		public EquipmentManager(Character c) {
			character = c;
			equipmentInventory = c.inventory;
			equipmentStore = new Dictionary<string, Equipment>();
			equipmentStore.Add("Head", null);
			equipmentStore.Add("Neck", null);
			equipmentStore.Add("RightHand", null);
			equipmentStore.Add("LeftHand", null);
			equipmentStore.Add("Body", null);
			equipmentStore.Add("RightRing", null);
			equipmentStore.Add("LeftRing", null);
			equipmentStore.Add("Feet", null);
		}
	
		public List<string> GetSlotTypes() {
			return equipmentStore.Keys.ToList();
		}

		/// <summary>
		/// One string is matched against armor slot names and weapon type names alike, so a name
		/// can match either kind.
		/// </summary>
		public List<Equipment> GetEquipmentByTypeName(string name) {
			List<Equipment> list = new List<Equipment>();
			foreach( Equipment equipment in EquipmentList() ) {
				if( equipment is Armor armor ) {
					if( armor.armorTemplate.Slot().ToString() == name ) {
						list.Add( armor );
					}
				}
				if( equipment is Weapon weapon ) {
					if( weapon.weaponTemplate.WeaponType() == name ) {
						list.Add( weapon );
					}
				}
			}
			return list;
		}
	
		public bool DoesHaveItemNameEquipped( string name ) {
			if( GetEquipmentByTypeName( name ).Count > 0 ) {
				return true;
			}
			return false;
		}
	
		public bool DoesHaveSpecificEquipped(Equipment equipment) {
			return EquipmentList().Any( x => x == equipment);
		}

		/// <summary>
		/// An unknown slot name throws; an empty slot returns null.
		/// </summary>
		public string GetEquipmentNameBySlot(string SlotName) {
			if( equipmentStore[SlotName] == null ) {
				return null;
			}
			return equipmentStore[SlotName].GetName();
		}
	
		public List<Equipment> EquipmentList() {
			List<Equipment> list = equipmentStore.Values.Where( x => x != null ).ToList();
			// A two-handed weapon sits in both hand slots, so one copy is removed to list it once.
			if( equipmentStore[PrimarySlot] == equipmentStore[OffhandSlot] && equipmentStore[PrimarySlot] != null ) {// this is to handle two-handed weapons
				list.Remove( equipmentStore[OffhandSlot] );
			}
			return list;
		}

		public void Equip(Equipment equipment) {
			// This removes any equipment with the same slot before adding the item given.
		
			if( DoesHaveSpecificEquipped( equipment ) ) {
				return;
			}
		
			// Only the slot enum names that match store keys (Head, Neck, Body, Feet) are cleared
			// here. Weapon, Offhand and Ring are not keys, so their branches below handle
			// replacement.
			if (equipmentStore.ContainsKey(equipment.slot.ToString()) && equipmentStore[equipment.slot.ToString()] != null)
			{
				Unequip(equipmentStore[equipment.slot.ToString()]);
			}
		
			if( equipment.slot == Slot.Weapon ) {
				EquipWeapon(equipment);
				// EquipWeapon may refuse the item, for example when skill is too low; then no
				// events fire.
				if( !IsEquipped( equipment ) ) {
					return;
				}
			}
			else if( equipment.slot == Slot.Offhand ) {
				EquipWeapon(equipment, true);
				if( !IsEquipped( equipment ) ) {
					return;
				}
			}
			else if( equipment.slot == Slot.Ring ) {
				// The right ring slot fills first, then the left. With both full, the item is not
				// worn and nothing is notified.
				if( equipmentStore["RightRing"] == null ) {
					equipmentStore["RightRing"] = equipment;
				}
				else if( equipmentStore["LeftRing"] == null ) {
					equipmentStore["LeftRing"] = equipment;
				}
				else {
					return;
				}
			}
			else if( equipment.slot == Slot.Head ) {
				equipmentStore["Head"] = equipment;
			}
			else if( equipment.slot == Slot.Neck ) {
				equipmentStore["Neck"] = equipment;
			}
			else if( equipment.slot == Slot.Feet ) {
				equipmentStore["Feet"] = equipment;
			}
			else if( equipment.slot == Slot.Body ) {
				equipmentStore["Body"] = equipment;
			}
		
			character.OnEquip( equipment );
			OnItemEquipped( equipment );
			UpdateEquipment();
		}
	
		void EquipWeapon(Equipment item, bool isOffhand = false)
		{
			// Weapons can be either in the main hand or offhand slot.
			// Weapon related exceptions handled here.
			if( item is Weapon weapon ) {
				// Compares the raw skill stat with the item's requirement. On failure the slots
				// stay untouched, so the caller's IsEquipped check returns false.
				if( character.GetStats().GetRawStatValue( weapon.weaponTemplate.WeaponSkill() ) < item.skillRequired ) {
					if( character is Player ) {
						Game.Instance.Notice( "You don't have enough weapon skill to equip this item", false );
					}
					return;
				}
			}
		
			// Clears both hands first. If a two-handed item already fills both, the first Unequip
			// nulls both slots and the second check sees null.
			if( IsTwoHanded( item ) ) {
				if( equipmentStore[PrimarySlot] != null ) {
					Unequip( equipmentStore[PrimarySlot] );
				}
				if( equipmentStore[OffhandSlot] != null ) {
					Unequip( equipmentStore[OffhandSlot] );
				}
			
				equipmentStore[PrimarySlot] = item;
				equipmentStore[OffhandSlot] = item;
			}
			else {
				// A main-hand equip replaces only the primary item; an offhand equip replaces only
				// the offhand item below.
				if( !isOffhand && equipmentStore[PrimarySlot] != null ) {
					Unequip( equipmentStore[PrimarySlot] );
				}
				// A two-handed item in the offhand also fills the primary, so it is removed to
				// free both hands before a one-handed item goes in.
				if( IsTwoHanded( equipmentStore[OffhandSlot])) {
					Unequip( equipmentStore[OffhandSlot] );
				}
				if( isOffhand ) {
					if( equipmentStore[OffhandSlot] != null ) {
						Unequip( equipmentStore[OffhandSlot] );
					}
					equipmentStore[OffhandSlot] = item;
				}
				else {
					equipmentStore[PrimarySlot] = item;
				}
			}
		}
		
		bool IsTwoHanded(Equipment equipment) {
			return equipment != null && equipment.twoHanded;
		}

		/// <summary>
		/// Runs the character hooks, event and refresh even when the item was in no slot.
		/// UpdateEquipment may then unequip more items.
		/// </summary>
		public void Unequip(Equipment removeEquipment) {
			//Get the equipment in the slots
			foreach (KeyValuePair<string, Equipment> entry in equipmentStore.ToList())
			{
				if( entry.Value == removeEquipment )
				{
					equipmentStore[entry.Key] = null;
				}
			}
			character.OnUnequip( removeEquipment );
			if (character is Player)
			{
				(character as Player).UnequipedArmor();
			}
			OnItemUnequipped(removeEquipment);
			UpdateEquipment();
		}

		public async void OnItemEquipped(Equipment equipment) {
			await EventItemEquipped.Dispatch( equipment );
		}

		public async void OnItemUnequipped(Equipment equipment) {
			await EventItemUnequipped.Dispatch( equipment );
		}

		/// <summary>
		/// A false handedness fact puts the primary in LeftHand and the offhand in RightHand.
		/// Changing the fact after equipping swaps which stored item counts as the main hand.
		/// </summary>
		public string PrimarySlot {
			get {
				if( !character.Get<bool>( Facts.handedness ) ) {
					return "LeftHand";
				}
				return "RightHand";
			}
		}

		public string OffhandSlot {
			get {
				if( !character.Get<bool>( Facts.handedness ) ) {
					return "RightHand";
				}
				return "LeftHand";
			}
		}

		public Weapon GetWeapon() {
			return GetMainHand() as Weapon;
		}

		public Equipment GetMainHand() {
			return equipmentStore[PrimarySlot];
		}

		public Equipment GetOffHand() {
			return equipmentStore[OffhandSlot];
		}

		public Armor GetArmor() {
			return equipmentStore["Body"] as Armor;
		}

		public Armor GetHelm() {
			return equipmentStore["Head"] as Armor;
		}

		public Armor GetFootwear() {
			return equipmentStore["Feet"] as Armor;
		}

		/// <summary>
		/// References are stored as save ids, with 0 written for null. Extract returns a blank
		/// manager that FillReference completes later.
		/// </summary>
		public class DataRow : BaseDataRow {
			public ulong character;
			public ulong equipmentInventory;
			public List<string> equipmentStoreKey;
			public List<ulong> equipmentStoreValue;
		
			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(EquipmentManager.DataRow).ToString();
			}
		
			public override ISaveable Extract() {
				return new EquipmentManager();
			}
		}
	
		public virtual ulong CreateDataRow() {
			// Returns the id already given to this object, so shared or circular references are
			// written once.
			if( GameSaveSystem.visitedObjects.ContainsKey( this ) ) {
				return GameSaveSystem.visitedObjects[this];
			}
			DataRow dataRow = new DataRow();
			// The row is registered before its children are written, so a child that points back
			// here gets this row's id.
			GameSaveSystem.SaveRow( dataRow, this );
		
			dataRow.character = character?.CreateDataRow() ?? 0;
			dataRow.equipmentInventory = equipmentInventory?.CreateDataRow() ?? 0;
			dataRow.equipmentStoreKey = new List<string>();
			dataRow.equipmentStoreValue = new List<ulong>();
			if( equipmentStore != null ) {
				foreach( var item in equipmentStore ) {
					string key = item.Key;
					Equipment value = item.Value;
					dataRow.equipmentStoreKey.Add( key );
					dataRow.equipmentStoreValue.Add( value?.CreateDataRow() ?? 0 );
				}
			}
			return dataRow.id;
		}
	
		/// <summary>
		/// Rebuilds the slots only from the saved keys, pairing keys and ids by index, so both
		/// lists must be the same length.
		/// </summary>
		public virtual void FillReference(BaseDataRow row) {
			DataRow dataRow = row as DataRow;
			character = GameSaveSystem.GetById( dataRow.character ) as Character;
			equipmentInventory = GameSaveSystem.GetById( dataRow.equipmentInventory ) as Inventory;
			equipmentStore = new Dictionary<string, Equipment>();
			if( dataRow.equipmentStoreKey != null ) {
				for( int i = 0; i < dataRow.equipmentStoreKey.Count; i++ ) {
					Equipment destination = GameSaveSystem.GetById( dataRow.equipmentStoreValue[i] ) as Equipment;
					equipmentStore.Add( dataRow.equipmentStoreKey[i], destination );
				}
			}
		}
	}
}
