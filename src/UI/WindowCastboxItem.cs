/*
 * Castbox window for an item, with extra behaviour when the item is the player's current weapon.
 * It shows the item's name, description, icon and its ara and AP costs. For weapons it also
 * renders the template's castbox details and, on hover, an extra block. The window closes itself
 * when any spell or item is used, when a different equipped item is used, or, for the current
 * weapon, when the player changes weapon.
 */
using System.Collections.Generic;
using Archmage;
using Archmage.DataStructure;
using Archmage.Combat;
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.UI
{
	public class WindowCastboxItem : WindowCastboxBase<Item>
	{
		bool isCurrentWeapon;

		protected override InstanceUsableInCombat GetDisplayInstance(Item instance)
		{
			// Only the weapon the player currently wields becomes a WeaponInCombat; any other
			// item, an unequipped weapon included, becomes an ItemInCombat.
			var weaponInstance = instance as Weapon;
			if (weaponInstance != null && Game.Instance.player.CurrentWeapon == instance)
			{
				return new WeaponInCombat(weaponInstance);
			}
			return new ItemInCombat(instance);
		}

		protected override void InitializeInternal(Item setInstance)
		{
			spellName.text = displayInstance.GetName();
			flavorText.text = setInstance.GetTemplateDescription();
			icon.sprite = SpriteCache.GetIcon(displayInstance.icon);
			
			// These are static events, so OnCloseInternal must remove them or a closed window
			// would keep receiving calls.
			Spell.Used += OnSpellUsed;
			Item.Used += OnItemUsed;
			Item.EquippedUsed += OnEquippedItemUsed;

			var weaponInstance = setInstance as Weapon;
			if (weaponInstance != null && Game.Instance.player.CurrentWeapon == weaponInstance)
			{ 
				// Subscribed only for the current weapon; isCurrentWeapon records this so
				// OnCloseInternal removes the same subscription.
				Game.Instance.player.OnChangeWeapon += OnChangeWeapon;

				isCurrentWeapon = true;
			}
		}
		
		void OnChangeWeapon(Weapon weapon)
		{
			Close();
		}

		protected override void OnCloseInternal()
		{
			Spell.Used -= OnSpellUsed;
			Item.Used -= OnItemUsed;
			Item.EquippedUsed -= OnEquippedItemUsed;

			if (isCurrentWeapon)
			{
				Game.Instance.player.OnChangeWeapon -= OnChangeWeapon;
			}
		}

		void OnSpellUsed(Spell spell)
		{
			Close();
		}

		void OnItemUsed(Item item)
		{
			Close();
		}

		void OnEquippedItemUsed(Item item)
		{
			// Using the equipped item shown here keeps the window open; using any other equipped
			// item closes it.
			if(item != displayInstance)
			{
				Close();
			}
		}

		protected override void SetDataBasedOnStatsInternal()
		{
			Context ownerContext = displayInstance.GetOwnerContext();

			Weapon weaponInstance = displayInstance as Weapon;

			// Only weapons have template castbox details; other items show just their costs.
			if (weaponInstance != null)
			{
				typeItemRenderers.Run(weaponInstance.weaponTemplate.castboxInfo, ownerContext);
			}

			int ara = displayInstance.GetAraAdjustment().Result;
			int apCost = displayInstance.GetAPAdjustment().Result;
			
			araCost.text = ara.ToString();
			actionPointsCost.text = apCost.ToString();
		}

		protected override void ShowHoverData()
		{
			// A new list is made on each call, and weapons add one hover block; for other items
			// the list stays empty.
			showBlocksOnHover = new List<GameObject>();

			Context ownerContext = displayInstance.GetOwnerContext();
			
			Weapon weaponInstance = displayInstance as Weapon;

			if (weaponInstance != null)
			{
				CastboxBlockInfo castboxBlock = CastboxBlockInfo.Create(blockContainer, weaponInstance.weaponTemplate.castboxInfoOnHover, ownerContext);
				showBlocksOnHover.Add(castboxBlock.gameObject);
			}
		}

		public static WindowCastboxItem Create(Item item)
		{
			// Loads the weapon castbox prefab under the shared window container and initializes it
			// before returning it.
			WindowCastboxItem windowCastbox = ResourceLoader.GetPrefabInstance<WindowCastboxItem>(WindowContainer.Get(), "UI/Windows/WindowCastbox/WindowCastboxWeaponBattle");
			windowCastbox.Initialize(item);
			return windowCastbox;
		}
	}
}
