/*
 * Offers a potion-crafting action that spends three herbs and a week of game time on three dice
 * rolled against a skill-based difficulty. A click first checks the herb count. It then either
 * hands the roll to the dice effects, which call back with the results, or rolls at once; both
 * paths end in the result handler. That handler advances time, removes the herbs, turns successes
 * into potions, may raise the crafting stat, and reports the outcome through an event card, a
 * notice and a sound.
 */
namespace Archmage
{
	public class MenuActionAlchemy : MenuAction
	{
		public MenuActionAlchemy()
		{
			actionName = "Craft Potion";
			iconName = "";
			description = PotionDescription();
			autoCloseMenu = false;
			cost = 0;
		}

		public override void OnClick()
		{
			CraftPotion();
		}

		private string PotionDescription()
		{
			// The difficulty comes from the player's total potion-crafting stat and is shown as
			// the target each die must reach.
			int diff = Game.Instance.player.CraftDifficulty(Game.Instance.player.GetTotalStatValue(Stat.CraftPotion));
			return Tag.Title("Craft Potions") +
				"\nMake 3 attempts to craft potions.\n" +
				string.Format("<style=skill>{0} Skill: {1}</style>\n", Stat.CraftPotion, diff) +
				 	"Cost: 3 Herbs " +
					Tag.Time("1 week", true) +
					"\n" +
				   	"<style=success>Success:</style> Creates 1 potion for each rolled success and may increase skill.\n" +
				   	"<style=success>Critical Success:</style> Creates 1 additional potion and increases skill.\n" +
				   	"<style=fail>Failure:</style> Nothing.";
		}

		/// <summary>
		/// Create some potions
		/// Cost: 3 herbs + 1 week
		/// 1 potion per success
		/// </summary>
		private void CraftPotion()
		{
			// Checked before any roll, so a player short of herbs loses neither time nor herbs.
			int herbQuantity = 3;

			// if we don't have enough herbs..
			if (Game.Instance.player.inventory.GetQuantity(typeof(Herbs)) < herbQuantity)
			{
				Game.Instance.Notice(string.Format("Need {0} Herbs to produce Potions.", herbQuantity));
				return;
			}

			int dif = Game.Instance.player.CraftDifficulty(Game.Instance.player.GetTotalStatValue(Stat.CraftPotion));

			RollForPotion();

			// This card is queued right after the roll is requested; with real dice, the result
			// card follows later from the callback.
			EventCardManager.QueueEventCard(
				new EventCardData("Craft Potions",
					Stat.CraftPotion.ToString(),
					"Crafting Difficulty: " + dif,
					EventCardAction.None,
					null));
		}

		private void RollForPotion()
		{
			int herbQuantity = 3;
			if (ApplicationMaster.Instance.Settings.rollRealDice)
			{
				// The delegate binds to the List<int> overload, which receives the rolled values;
				// the die count and difficulty are sent along with it.
				System.Action<System.Collections.Generic.List<int>> del = CraftPotion;
				Messenger<System.Action<System.Collections.Generic.List<int>>, int, int>.Broadcast(Events.ThrowMultipleDieWithFX, del, herbQuantity, Game.Instance.player.CraftDifficulty(Game.Instance.player.GetTotalStatValue(Stat.CraftPotion)));
			}
			else
			{
				// Rolls all three dice at once and handles the results synchronously.
				CraftPotion(Defiance.utility.RollBunchOfDiceSeparated(herbQuantity));
			}
		}

		/// <summary>
		/// Execute the crafting action and create a potion.
		/// </summary>
		private void CraftPotion(System.Collections.Generic.List<int> diceResults)
		{
			// One week, matching the cost shown in the description.
			Game.Instance.PassHours(WorldDate.hoursPerWeek);

			// The fixed 3 matches the herb count checked before rolling.
			Game.Instance.player.inventory.Remove(typeof(Herbs), 3);
			LoggerEx.Log("Consumed 3 Herbs");

			string message = "";
			string sound = "Relationship_Good";

			bool criticalSuccess = false;

			int potionQuantity = 0;
			bool diceCrit = false;
			foreach (int result in diceResults)
			{
				var dif = Game.Instance.player.CraftDifficulty(Game.Instance.player.GetTotalStatValue(Stat.CraftPotion));
				// Each die at or above the difficulty gives one potion; for example, difficulty 12
				// with rolls 5, 14 and 9 gives 1 potion.
				if (result >= dif)
				{
					potionQuantity++;
					// A roll of 20 marks a dice critical, which adds an extra potion.
					if (result == 20)
					{
						diceCrit = true;
					}
					if (diceCrit)
					{
						potionQuantity++;
					}
				}
			}
			if (potionQuantity > 0)
			{
				Game.Instance.player.inventory.Add(new Potion(), potionQuantity, true);
				// Success! (may also be a critical success)
				if (Defiance.utility.d2() == 2)
				{
					criticalSuccess = true;
				}
				message = string.Format("Created {0} potions.", potionQuantity);
				sound = "SFX_Potioncraft_Success_02";
			}
			else
			{
				message = "Crafting failed.";
				sound = "SFX_Potioncraft_Fail_02";
			}
			// A dice critical overrides the message and sound chosen above but keeps the potion
			// count.
			if (diceCrit)
			{
				criticalSuccess = true;
				sound = "SFX_Potioncraft_Crit";
				message = string.Format("CRITICAL SUCCESS! Created {0} potions.", potionQuantity);
				// Critical Success on the dice roll also means a rank up!
				Game.Instance.player.AdjustStat(Stat.CraftPotion, 1);
			}

			if (criticalSuccess)
			{
				Game.Instance.player.AdjustStat(Stat.CraftPotion, 1);
			}

			EventCardManager.QueueEventCard(new EventCardData("Craft Potions",
																  Stat.CraftPotion.ToString(),
																  message,
																  EventCardAction.None,
																  null));
			// The outcome is reported three ways: the queued card, an on-screen notice and a
			// triggered sound.
			Game.Instance.Notice(message);
			Messenger<string>.Broadcast(Events.PlayTriggerSound, sound);
		}
	}
}
