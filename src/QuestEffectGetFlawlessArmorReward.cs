/*
 * Gives the player one random armor piece tagged 'Flawless', chosen from chainmail, leather, cloth
 * or plate for the head, body or feet. It is created with Facts.random and the game's owner
 * context.
 */
using System.Collections.Generic;
using Defiance;
namespace Archmage
{
	public class QuestEffectGetFlawlessArmorReward : QuestEffect
	{
		public override void Execute(Quest quest)
		{
			DLogger.Log("Executing quest effect GetFlawlessArmorReward", ProcessTag.EncounterBard);


			List<Material> materials = new List<Material>();
			materials.Add(Material.Chainmail);
			materials.Add(Material.Leather);
			materials.Add(Material.Cloth);
			materials.Add(Material.Plate);

			List<Slot> slots = new List<Slot> { Slot.Head, Slot.Body, Slot.Feet };

			List<string> overrideTags = new List<string>() { "Flawless" };

			var chosenTemplate = Armors.Query(materials, slots, overrideTags).ChooseOne();
			var armor = Armor.CreateArmor(Facts.random, chosenTemplate, Game.Instance.ownerContext);
			Game.Instance.player.inventory.Add(armor);
		}
	}
}
