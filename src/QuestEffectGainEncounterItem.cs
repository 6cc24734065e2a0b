/*
 * Gives the player one named item from a fixed list available to the bard. Names outside
 * EncounterConstants.availableItemsForBard are logged as critical and ignored. Each accepted name
 * maps to a weapon or item constructor, and 'torches' gives several torches.
 */
using System;
using Archmage.Bard.Shared;
using Defiance;

namespace Archmage
{
	public class QuestEffectGainEncounterItem : QuestEffect
	{
		public string itemName;

		public QuestEffectGainEncounterItem(string itemName)
		{
			this.itemName = itemName;
		}

		public override void Execute(Quest quest)
		{
			// A name that passes this list check but has no case in the switch below throws
			// NotImplementedException.
			if (itemName.IsNotOneOf(EncounterConstants.availableItemsForBard))
			{
				DLogger.Error(778, $"Unable to gain item '{itemName}'. Not apart of the list made available to bard.", ErrorSeverity.Critical, ProcessTag.EncounterBard);
				return;
			}

			// rarity is passed only to the combat weapons, while 'work axe' passes 0; multiple
			// sets the torch count.
			var rarity = 10;
			var multiple = 5;
			Item item;

			switch (itemName)
			{
				case "dagger":
					item = Weapon.CreateWeapon(utility.random, WeaponType.Dagger, rarity, false, true);
					break;
				case "sword":
					item = Weapon.CreateWeapon(utility.random, WeaponType.Sword1H, rarity, false, true);
					break;
				case "mace":
					item = Weapon.CreateWeapon(utility.random, WeaponType.Mace, rarity, false, true);
					break;
				case "combat axe":
					item = Weapon.CreateWeapon(utility.random, WeaponType.Axe, rarity, false, true);
					break;
				case "bow":
					item = Weapon.CreateWeapon(utility.random, WeaponType.Bow, rarity, false, true);
					break;
				case "camp":
					item = new ItemCamp();
					break;
				case "torches":
					item = new Torch();
					break;
				case "trail rations":
					item = new TrailRations(10);
					break;
				case "ten foot pole":
					item = new TenFootPole();
					break;
				case "lockpick":
					item = new Lockpick();
					break;
				case "pickaxe":
					item = new Pickaxe();
					break;
				case "work axe":
					item = Weapon.CreateWeapon(utility.random, WeaponType.Axe, 0, false, true);
					break;
				case "bandages":
					item = new Bandage();
					break;
				case "antidote":
					item = new Antidote();
					break;
				default:
					throw new NotImplementedException();
			}

			Game.Instance.player.inventory.Add(item);
			
			// One torch was already added above, so the loop adds multiple - 1 more: with multiple
			// at 5 the player ends up with 5 torches.
			if (itemName == "torches")
			{
				for (int i = 0; i < multiple - 1; i++)
				{
					Game.Instance.player.inventory.Add(new Torch());
				}
			}
		}
	}
}
