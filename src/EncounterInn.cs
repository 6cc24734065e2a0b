/*
 * Runs an inn scene that can turn into a bar fight. A Drink passed to the constructor supplies the
 * opening line. START shows that line and offers fighting or sneaking out, and FIGHT runs a
 * Strength check whose result Fight turns into text and a result card. DieRoll builds a similar
 * Survival-based outcome from the same lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Defiance;


namespace Archmage
{

    public class EncounterInn : Encounter {
	   


		void Start()
		{

		}

	    /// <summary>
	    /// Difficulty shared by the Strength and Survival checks.
	    /// </summary>
	    int difficulty = 15;

		/// <summary>
		/// Text pools for the scene; only a Drink payload fills opener, and Fight fills good and
		/// bad.
		/// </summary>
		List<String> opener = new List<string>();
	    List<String> good = new List<string>();
	    List<String> bad = new List<string>();


	    /// <summary>
	    /// Only a Drink payload adds an opening line; any other payload leaves opener empty.
	    /// </summary>
	    public EncounterInn(object payload)
	    {
		    if (payload is Drink)
		    {
			    var drink = (payload as Drink);
				opener.Add("the " + drink.name + " is refreshing and lifts your spirits.");
	    }
	    }

    protected override void ExecuteEncounterChoice(EncounterChoice choice)
	{
		choices.Clear();
		
		//START
		if (choice.id == "START")
		{
			text = Defiance.utility.ChooseOne(opener);
	
			FightSetup();
		}

		if (choice.id == "FIGHT")
		{
			text = "";

			choices.Add(new EncounterChoice("CANCEL", "Continue...", true));

			// Shows a Strength check card, and Fight scores the result with Strength.
			EventCardManager.CardSkillCheck(Stat.Strength, difficulty, Fight);
		}
			


		

		
	}


	/// <summary>
	/// Survival check using the opener, good and bad pools; a critical success raises Survival by
	/// one.
	/// </summary>
	private void DieRoll(int d20Value)
	{
		var skillTestResult = Game.Instance.player.SkillCheck(Stat.Survival, difficulty, 0, d20Value, false);
		string newText = "";
		var icon = "skillup";
		var title = "Success!";

		newText += utility.ChooseOne(opener);

		if (skillTestResult.testResult == TestResult.Success)
		{
			newText += "  " + utility.ChooseOne(good);
		}

		if (skillTestResult.testResult == TestResult.SuccessCritical)
		{
			skillTestResult.total += 20;
			newText += "  " + utility.ChooseOne(good);
			Game.Instance.player.AdjustStat(Stat.Survival, 1);
		}

		if (skillTestResult.testResult == TestResult.Fail)
		{

			newText += "  " + utility.ChooseOne(bad);
			icon = "skilldown";
			title = "Fail!";
		}

		if (skillTestResult.testResult == TestResult.FailCritical)
		{
			newText += "  " + utility.ChooseOne(bad);
			icon = "skilldown";
			title = "Critical Fail!";


			newText += $"  You were attacked by {utility.Choose("a ravaging water snapper", "electric eels", "aggressive birds")}!";
		}


		UpdateText(newText, false);
		EventCardManager.QueueEventCard( new EventCardData(title, icon, "Survival Check: Fishing", 
			EventCardAction.None, null, "", true, skillTestResult.resultString,
			skillTestResult.total.ToString(), skillTestResult.resultLabels,
			skillTestResult.DisplayDifficulty,
			null));
	}

	/// <summary>
	/// Appends the fight text to the opener and offers the FIGHT and Leave choices.
	/// </summary>
	void FightSetup()
		{

			text += "You hear yelling and crashing dishes as a fight breaks out at a crowded table next to you.";

			choices.Add(new EncounterChoice("FIGHT", "FIGHT (strength)"));
			choices.Add(new EncounterChoice("Leave", "SNEAK OUT the window (agility)..."));

		}

		/// <summary>
		/// Each call appends one entry to good and one to bad, so repeated fights leave duplicate
		/// entries in those pools. A critical success adds 20 to the displayed total and raises
		/// Strength by one.
		/// </summary>
		void Fight(int d20Value)
		{
			var skillTestResult = Game.Instance.player.SkillCheck(Stat.Strength, difficulty, 0, d20Value, false);
			string newText = "";
			var icon = "skillup";
			var title = "Success!";


			good.Add("You smash your fists into faces");
		    bad.Add("You get beat up and die ");

			

			newText += utility.ChooseOne(opener);

			if (skillTestResult.testResult == TestResult.Success)
			{
				newText += "  " + utility.ChooseOne(good);
			}

			if (skillTestResult.testResult == TestResult.SuccessCritical)
			{
				skillTestResult.total += 20;
				newText += "  " + utility.ChooseOne(good);
				Game.Instance.player.AdjustStat(Stat.Strength, 1);
			}

			if (skillTestResult.testResult == TestResult.Fail)
			{

				newText += "  " + utility.ChooseOne(bad);
				icon = "skilldown";
				title = "Fail!";
			}

			if (skillTestResult.testResult == TestResult.FailCritical)
			{
				newText += "  " + utility.ChooseOne(bad);
				icon = "skilldown";
				title = "Critical Fail!";


				// A critical failure adds only this text; no damage is applied here.
				newText += $"  You were injured in the fight!";
			}


			
			UpdateText(newText, false);
			EventCardManager.QueueEventCard(new EventCardData(title, icon, "Survival Check: Fishing",
				EventCardAction.None, null, "", true, skillTestResult.resultString,
				skillTestResult.total.ToString(), skillTestResult.resultLabels,
				skillTestResult.DisplayDifficulty,
				null));
		}
	}
}
