/*
 * Runs an inn encounter in which a brawl breaks out at the next table. The constructor keeps the
 * payload, which decides the opening line and the noun used in one persuasion line. START offers
 * two of four stat-based responses. Each response clears the text, offers Continue and starts a
 * card skill check at a shared difficulty. All four check callbacks follow one pattern: score the
 * roll, append lines to the shared good and bad lists, pick one by result, then update the text
 * and queue a result card.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;
using DG.Tweening;
using QFSW.QC;
using QFSW.QC.Actions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Archmage
{
	public class EncounterInnFight : Encounter
	{
		object payload;
		/// <summary>
		/// This one difficulty value is used for all four checks.
		/// </summary>
		int difficulty = 15;
		List<string> opener = new List<string>();
		/// <summary>
		/// good and bad are shared by all four callbacks and are only ever appended to, so a later
		/// callback on the same instance can pick a line that an earlier one added.
		/// </summary>
		List<string> good = new List<string>();
		List<string> bad = new List<string>();
		List<string> terrible = new List<string>();
		List<string> great = new List<string>();

		void Start()
		{

		}

		public override bool Setup()
		{
			SetupActionPointSystem(true, false, Stat.None);
			
			return true;
		}
		
		public EncounterInnFight(object payload)
		{
			this.payload = payload;

			// opener gets a line only when payload is a Drink; START picks from it with ChooseOne.
			if(payload is Drink)
			{
				Drink drink = payload as Drink;
				opener.Add("the " + drink.name + " is refreshing and lifts your spirits.");
			}

		}

		/// <summary>
		/// Returns the noun used in the Reason text: drink, food, or an empty string for any other
		/// payload.
		/// </summary>
		string ActivityNoun()
		{
			if(payload is Drink)
				return "drink";
			else if(payload is Food)
				return "food";
			else
				return "";
		}

		protected override void ExecuteEncounterChoice(EncounterChoice choice)
		{
			choices.Clear();
			
			if(choice.id == "START")
			{
				text = utility.ChooseOne(opener);
				
				text += "You hear yelling and crashing dishes as a fight breaks out at a crowded table next to you.";
				List<EncounterChoice> c = new List<EncounterChoice>();
				// Each label shows the player's total for that stat through Tag.GoodBadNumber.
				// Only two of the four are offered, drawn with Take, and no Leave option is added.
				c.Add(new EncounterChoice("FIGHT", "FIGHT (str" + Tag.GoodBadNumber(Game.Instance.player.GetTotalStatValue(Stat.Strength)) + ")", false));
				c.Add(new EncounterChoice("SNEAK", "SNEAK (stl" + Tag.GoodBadNumber(Game.Instance.player.GetTotalStatValue(Stat.Stealth)) + ")", false));
				c.Add(new EncounterChoice("REASON", "REASON (per" + Tag.GoodBadNumber(Game.Instance.player.GetTotalStatValue(Stat.Persuasion)) + ")", false));
				c.Add(new EncounterChoice("RUN", "RUN (ath" + Tag.GoodBadNumber(Game.Instance.player.GetTotalStatValue(Stat.Athletics)) + ")", false));
				choices.Add(utility.Take(c));
				choices.Add(utility.Take(c));
			}

			if(choice.id == "FIGHT")
			{
				text = "";
				// Continue is listed before the check starts; the check's callback only updates
				// text and cards and adds no choices.
				choices.Add(new EncounterChoice("CANCEL", "Continue...", true));
				EventCardManager.CardSkillCheck(Stat.Strength, difficulty, Fight);
			}
			
			if(choice.id == "SNEAK")
			{
				text = "";
				choices.Add(new EncounterChoice("CANCEL", "Continue...", true));
				EventCardManager.CardSkillCheck(Stat.Stealth, difficulty, Sneak);
			}
			
			if(choice.id == "REASON")
			{
				text = "";
				choices.Add(new EncounterChoice("CANCEL", "Continue...", true));
				EventCardManager.CardSkillCheck(Stat.Persuasion, difficulty, Reason);
			}
			
			if(choice.id == "RUN")
			{
				text = "";
				choices.Add(new EncounterChoice("CANCEL", "Continue...", true));
				EventCardManager.CardSkillCheck(Stat.Athletics, difficulty, Run);
			}
		}

		/// <summary>
		/// Resolves the Strength check from the d20 roll. Success and critical success pick a good
		/// line; the critical also adds 20 to the shown total and raises Strength by 1. Fail and
		/// critical fail pick a bad line and switch the card to skilldown, and the critical fail
		/// also injures the player and deals physical damage. A result matching none of the four
		/// branches keeps the Success card with empty text.
		/// </summary>
		void Fight(int d20Value)
		{
			SkillTestResult resultStats = Game.Instance.player.SkillCheck(Stat.Strength, difficulty, 0f, d20Value, false);
			
			string displayText = "";
			string playerText = "";
			string cardIcon = "skillup";
			string cardTitle = "Success!";
			bad.Add("You get beat up and die ");

			// With nothing named in the RightHand slot, the lines read "your fist".
			string equipmentName = Game.Instance.player.EquipmentManager.GetEquipmentNameBySlot("RightHand");

			if(equipmentName == null)
			{
				equipmentName = "fist";
			}

			// These lines embed the weapon name at call time, so each call adds another pair.
			good.Add("You swing your "+equipmentName+" at the troublemaker winding him");
			good.Add("You smash your "+equipmentName+" into the drunkard knocking him off his feet");
		
			if(resultStats.testResult == TestResult.Success)
			{
				playerText += "  " + utility.ChooseOne(good);
			}
			else if(resultStats.testResult == TestResult.SuccessCritical)
			{
				// Added before the card is queued, so the card shows the raised total; for
				// example, 23 is shown as 43.
				resultStats.total += 20;

				playerText += "  " + utility.ChooseOne(good);
				Game.Instance.player.AdjustStat(Stat.Strength, 1);
			}
			else if(resultStats.testResult == TestResult.Fail)
			{
				playerText += "  " + utility.ChooseOne(bad);
				cardIcon = "skilldown";
				cardTitle = "Fail!";
			}
			else if(resultStats.testResult == TestResult.FailCritical)
			{
				playerText += "  " + utility.ChooseOne(bad);
				cardIcon = "skilldown";
				cardTitle = "Critical Fail!";
				playerText += string.Format("  You were injured in the fight!",new object[]{});
				InjurePlayer();

				// The stat is cast to int before halving, so integer division drops the remainder;
				// a MaxHP of 25 deals 12 damage.
				int takeDamage = (int)Game.Instance.player.GetTotalStatValue(Stat.MaxHP) / 2;

				Game.Instance.player.TakeDamage(new Damage(takeDamage, new List<DamageType>{DamageType.Physical}), "", MemoryType.Local);
			}

			displayText = playerText;

			// Text and card are updated only here; this callback leaves the choices as they were.
			UpdateText(displayText, false);

			EventCardManager.QueueEventCard(new EventCardData(cardTitle, cardIcon, "Strength Check:", EventCardAction.None, null, "", true, resultStats.resultString, resultStats.total.ToString(), resultStats.resultLabels, resultStats.DisplayDifficulty));

		}

		/// <summary>
		/// Same flow as Fight, but it checks Stealth and raises Stealth by 1 on a critical success.
		/// </summary>
		void Sneak(int d20Value)
		{
			SkillTestResult resultStats = Game.Instance.player.SkillCheck(Stat.Stealth, difficulty, 0.0f, d20Value, false);

			string displayText = "";
			string playerText = "";
			string cardIcon = "skillup";
			string cardTitle = "Success!";
			// Adds one bad line and two good lines to the shared lists on each call.
			bad.Add("As you sneak towards the door the brute finds you and slams you into the floor.");
			good.Add("You duck into the shadows and make your way through the corners of the room until you find the exit.");
			good.Add("You make a hasty exit.");

			if(resultStats.testResult == TestResult.Success)
			{
				playerText += "  " + utility.ChooseOne(good);
			}
			else if(resultStats.testResult == TestResult.SuccessCritical)
			{
				resultStats.total += 20;

				playerText += "  " + utility.ChooseOne(good);
				Game.Instance.player.AdjustStat(Stat.Stealth, 1);
			}
			else if(resultStats.testResult == TestResult.Fail)
			{
				playerText += "  " + utility.ChooseOne(bad);
				cardIcon = "skilldown";
				cardTitle = "Fail!";
			}
			else if(resultStats.testResult == TestResult.FailCritical)
			{
				playerText += "  " + utility.ChooseOne(bad);
				cardIcon = "skilldown";
				cardTitle = "Critical Fail!";
				playerText += string.Format("  You were injured in the fight!",new object[]{});
				InjurePlayer();

				int takeDamage = (int)Game.Instance.player.GetTotalStatValue(Stat.MaxHP) / 2;

				Game.Instance.player.TakeDamage(new Damage(takeDamage, new List<DamageType>{DamageType.Physical}), "", MemoryType.Local);
			}

			displayText = playerText;

			UpdateText(displayText, false);

			EventCardManager.QueueEventCard(new EventCardData(cardTitle, cardIcon, "Stealth Check:", EventCardAction.None, null, "", true, resultStats.resultString, resultStats.total.ToString(), resultStats.resultLabels, resultStats.DisplayDifficulty));

		}

		/// <summary>
		/// Same flow as Fight for Persuasion; a critical success raises Persuasion by 1.
		/// </summary>
		void Reason(int d20Value)
		{
			SkillTestResult resultStats = Game.Instance.player.SkillCheck(Stat.Persuasion, difficulty, 0.0f, d20Value, false);

			string displayText = "";
			string playerText = "";
			string cardIcon = "skillup";
			string cardTitle = "Success!";
			bad.Add("You get beat up");
			good.Add("Your illucidation falls on def ears and you are pushed into a table.");
			// ActivityNoun fills in the thrown item, so a payload that is neither Drink nor Food
			// leaves a blank in this line.
			good.Add("The brute looks confused as you explain the errors of his ways. He refutes your argument by throwing your " + ActivityNoun() + " into your face and knocking you into the fireplace.");

			if(resultStats.testResult == TestResult.Success)
			{
				playerText += "  " + utility.ChooseOne(good);
			}
			else if(resultStats.testResult == TestResult.SuccessCritical)
			{
				resultStats.total += 20;

				playerText += "  " + utility.ChooseOne(good);
				Game.Instance.player.AdjustStat(Stat.Persuasion, 1);
			}
			else if(resultStats.testResult == TestResult.Fail)
			{
				playerText += "  " + utility.ChooseOne(bad);
				cardIcon = "skilldown";
				cardTitle = "Fail!";
			}
			else if(resultStats.testResult == TestResult.FailCritical)
			{
				playerText += "  " + utility.ChooseOne(bad);
				cardIcon = "skilldown";
				cardTitle = "Critical Fail!";
				playerText += string.Format(" You were injured in the fight!",new object[]{});
				InjurePlayer();

				int takeDamage = (int)Game.Instance.player.GetTotalStatValue(Stat.MaxHP) / 2;

				Game.Instance.player.TakeDamage(new Damage(takeDamage, new List<DamageType>{DamageType.Physical}), "", MemoryType.Local);
			}

			displayText = playerText;

			UpdateText(displayText, false);

			EventCardManager.QueueEventCard(new EventCardData(cardTitle, cardIcon, "Persuasion Check:", EventCardAction.None, null, "", true, resultStats.resultString, resultStats.total.ToString(), resultStats.resultLabels, resultStats.DisplayDifficulty));

		}

		/// <summary>
		/// Same flow as Fight for Athletics; a critical success raises Athletics by 1.
		/// </summary>
		void Run(int d20Value)
		{

			SkillTestResult resultStats = Game.Instance.player.SkillCheck(Stat.Athletics, difficulty, 0.0f, d20Value, false);

			string displayText = "";
			string playerText = "";
			string cardIcon = "skillup";
			string cardTitle = "Success!";
			bad.Add("You start to run but are clotheslined and hit the floor ");
			good.Add("You quickly dart out of the Inn and into the ally behind leaving your troubles behind ");
			good.Add("You make a hasty exit.");

			if(resultStats.testResult == TestResult.Success)
			{
				playerText += "  " + utility.ChooseOne(good);
			}
			else if(resultStats.testResult == TestResult.SuccessCritical)
			{
				resultStats.total += 20;

				playerText += "  " + utility.ChooseOne(good);
				Game.Instance.player.AdjustStat(Stat.Athletics, 1);
			}
			else if(resultStats.testResult == TestResult.Fail)
			{
				playerText += "  " + utility.ChooseOne(bad);
				cardIcon = "skilldown";
				cardTitle = "Fail!";
			}
			else if(resultStats.testResult == TestResult.FailCritical)
			{
				playerText += "  " + utility.ChooseOne(bad);
				cardIcon = "skilldown";
				cardTitle = "Critical Fail!";
				playerText += string.Format("  You were injured in the fight!",new object[]{});
				InjurePlayer();

				int takeDamage = (int)Game.Instance.player.GetTotalStatValue(Stat.MaxHP) / 2;

				Game.Instance.player.TakeDamage(new Damage(takeDamage, new List<DamageType>{DamageType.Physical}), "", MemoryType.Local);
			}

			displayText = playerText;

			UpdateText(displayText, false);

			EventCardManager.QueueEventCard(new EventCardData(cardTitle, cardIcon, "Athletics Check:", EventCardAction.None, null, "", true, resultStats.resultString, resultStats.total.ToString(), resultStats.resultLabels, resultStats.DisplayDifficulty));

		}

		/// <summary>
		/// Adds an injury labelled "Injured in fight". Each callback calls it only on a critical
		/// fail, before dealing the half-MaxHP damage.
		/// </summary>
		void InjurePlayer()
		{
			Game.Instance.player.GenerateInjury("Injured in fight");
		}

	}
}
