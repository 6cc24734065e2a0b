/*
 * Runs a day of hunting as a single skill check. Static fields describe the activity's cost,
 * difficulty, time window and bow requirement for listings. Choosing START shows a skill-check
 * card whose die result comes back to DieRoll. DieRoll builds scenery and outcome text, applies
 * rewards or harm, adjusts a follower's relationship, shows a result card and passes a full day.
 */
using System;
using System.Collections.Generic;
using Defiance;
using UnityEngine;
using Random = System.Random;

namespace Archmage
{

	/// <summary>
	/// Activity tuning is kept in static fields so Description and MeetsRequirement can be used
	/// without an instance.
	/// </summary>
	public class EncounterHunting : Encounter {
		public static int difficulty = 15;
		public static Stat skill = Stat.Hunting;
		public static int wellbeingReward = 10;
		public static int staminacost = 5;
		public static int duration = 6;


		public static bool bestTime = true;
		public static bool requiredTime = false;
		public static int timeStart = 6;
		public static int timeEnd = 8;
		public static string requiredItem = "Bow";

		public static AcquireAction encounterAction = AcquireAction.Hunt;

		public override bool Setup()
		{
			SetupActionPointSystem(false, false);
			titleText = "Hunting";


			return true;
		}

		/// <summary>
		/// Builds the activity summary; the required item is shown in the bad style when the player
		/// lacks it.
		/// </summary>
		public static string Description()
		{
			return

					"Hunting" +
					$"\n\tRequires: {(MeetsRequirement() ? requiredItem : Tag.Bad(requiredItem))}" +
				($"\n\t{Tag.Skill(skill.ToSpacedString(), true)} skill difficulty: {Tag.Good(difficulty)}") +

				$"\n\tStamina: {Tag.Good(staminacost)}" +

				$"\n\tTime: {duration} hrs" +
				"\nSuccess:" +
				$"\n\tWellbeing: {Tag.GoodBadNumber(wellbeingReward)}";

		}

		/// <summary>
		/// An empty requiredItem means there is no requirement; otherwise it checks whether a bow
		/// is equipped.
		/// </summary>
		public static bool MeetsRequirement()
		{
			if (requiredItem.Length == 0)
			{
				return true;
			}
			if (Game.Instance.player.EquipmentManager.DoesHaveItemNameEquipped("Bow"))
			{
				return true;
			}

			return false;

		}

		protected override void ExecuteEncounterChoice(EncounterChoice choice)
		{
			choices.Clear();
		

			//START
			if (choice.id == "START")
			{
				text = "";

				choices.Add(new EncounterChoice("CANCEL", "Continue...", true));

				// The card runs the d20 roll and passes the value to DieRoll.
				EventCardManager.CardSkillCheck(skill, difficulty, DieRoll);
			}

		
		}


		/// <summary>
		/// Scores the roll against Hunting at the set difficulty and builds the outcome.
		/// successPassThroughTime carries the relationship change: a random value from 25 to 50 on
		/// success and from -50 to -25 on failure.
		/// </summary>
		private void DieRoll(int d20Value)
		{
			var skillTestResult = Game.Instance.player.SkillCheck(skill, difficulty, 0, d20Value, false);
			string newText = "";
			var icon = "skillup";
			var title = "Success!";
			var successPassThroughTime = 0;
			// Scenery lines used whatever the outcome; good and bad follow-ups are chosen from
			// lists that depend on whether the player has followers.
			List<String> passageTexts = new List<string>();

			passageTexts.Add("The trees sway rhythmically against the rocks.");
			passageTexts.Add("The water is smooth as glass, reflecting the sky like a giant mirror.");
			passageTexts.Add("It's stifling hot, no breeze, and the air smells stale.");
			passageTexts.Add("A cool breeze blows through the trees causing the light to dance among the leaves.");
			passageTexts.Add("The wind is up causing the brush to toss angrily.");

			List<String> goodPassageTexts = new List<string>();


			if (Game.Instance.player.followers.Count > 0)
			{
				goodPassageTexts.Add("You and [X] talk of old times.");
				goodPassageTexts.Add("You monopolize the conversation.");
				goodPassageTexts.Add("[X] monopolize the conversation.");
				goodPassageTexts.Add("You both sit in a comfortable, mutual, silence.");
				goodPassageTexts.Add("You both wax philosophical on life and love.");
				goodPassageTexts.Add("[X] and you exchange childhood memories.");
				goodPassageTexts.Add("You and [X] share embarrassing stories.");
			}
			else
			{
				goodPassageTexts.Add("The time goes by quickly as you listen to the birds and the breeze.");
				goodPassageTexts.Add("A few hours in, a small bird lands near you.  It stares at you.  Then it flies off.");
			}

			List<String> badPassageTexts = new List<string>();


			if (Game.Instance.player.followers.Count > 0)
			{
				badPassageTexts.Add("You start complaining and don't stop until [X] suggests you just leave.");
				badPassageTexts.Add("You get into an argument over location and the whole trip is a waste.");
				badPassageTexts.Add("[X] starts in a bad mood and it continues to worsen.");
				badPassageTexts.Add("[X] complains the whole time.");
			}
			else
			{
				badPassageTexts.Add("It rained.  Then it rained again.");
				badPassageTexts.Add("Tiny black flies kept biting your scalp.");
				badPassageTexts.Add("One time you drew your bow when suddenly a wasp flew right into your ear!");
				badPassageTexts.Add("As you wait a branch fell on your foot.  Then it moved and you realized it was a brown snake!  It slithered away without biting.");
			}


			newText += utility.ChooseOne(passageTexts);

			if (skillTestResult.testResult == TestResult.Success)
			{
				newText += "  " + utility.ChooseOne(goodPassageTexts);
				successPassThroughTime = utility.RandomRange(25, 50);
			}

			if (skillTestResult.testResult == TestResult.SuccessCritical)
			{
				// A critical success adds 20 to the displayed total and raises Stealth by one.
				skillTestResult.total += 20;
				newText += "  " + utility.ChooseOne(goodPassageTexts);
				successPassThroughTime = utility.RandomRange(25, 50);
				Game.Instance.player.AdjustStat(Stat.Stealth, 1);
			}

			if (skillTestResult.testResult == TestResult.Fail)
			{
				newText += "  " + utility.ChooseOne(badPassageTexts);
				icon = "skilldown";
				title = "Fail!";
				successPassThroughTime = utility.RandomRange(-50, -25);
			}

			if (skillTestResult.testResult == TestResult.FailCritical)
			{
				newText += "  " + utility.ChooseOne(badPassageTexts);
				icon = "skilldown";
				title = "Critical Fail!";

				// A critical failure also deals 10 physical damage and destroys the first equipped
				// bow.
				successPassThroughTime = utility.RandomRange(-50, -25);


				var damageMessage = $"  You were attacked by {utility.Choose("a scorpion", "snakes", "aggressive birds")}!";
				newText += damageMessage;
				Game.Instance.player.TakeDamage(new Damage(10, new List<DamageType>() {DamageType.Physical}), damageMessage, MemoryType.Local, false);

				//break your bow
				var bow = Game.Instance.player.EquipmentManager.GetEquipmentByTypeName("Bow")[0];
				newText += $"\nAnd your {bow.name} broke!";
				Game.Instance.player.inventory.Remove(bow);
			}


			if (Game.Instance.player.followers.Count > 0)
			{
				// Every [X] gets the same randomly chosen follower's name, and that follower
				// records the relationship change.
				var follower = utility.ChooseOne(Game.Instance.player.followers);
				newText = newText.Replace("[X]", follower.FirstName);
				follower.Interact(MemoryType.Hunting, "Hunting", Game.Instance.player, successPassThroughTime);
				newText += $"\nRelationship {Tag.GoodBadNumber(successPassThroughTime)}";

			}


			var resultText = newText;
			// The closing sentence only varies the wording; neither branch finds game.
			if (skillTestResult.Success)
			{
				resultText += " you don't see any movement.  You are convinced that there is no game in the area today.";
			}
			else
			{
				resultText += "  You find no game.";
			}

			UpdateText(resultText, false);
			EventCardManager.QueueEventCard( new EventCardData(title, icon, "Survival Check: Hunting", 
				EventCardAction.None, null, "", true, skillTestResult.resultString,
				skillTestResult.total.ToString(), skillTestResult.resultLabels,
				skillTestResult.DisplayDifficulty,
				null));
			// Advances the clock by a whole day's hours.
			Game.Instance.PassHours(WorldDate.hoursPerDay);
		}
	}
}
