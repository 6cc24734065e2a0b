/*
 * Handles town guards confronting the player over a bounty, either when the guards find the player
 * or when the player turns themselves in. The player can pay the bounty to clear their wanted
 * status, or serve time, which hands off to the imprisonment encounter. Setup declines to run when
 * the town has no guards on duty.
 */
using System;
using Defiance;


namespace Archmage
{
    public class EncounterGuards:Encounter
    {
	    /// <param name="_turnin">indicates this encounter is the result of the player turning himself in for a crimes he committed elsewhere.  There is no lookout for the player.</param>
	    public EncounterGuards(Town _town, bool _turnin = false)
		{
			town = _town;
			turnin = _turnin;
		}

	    /// <summary>
	    /// Selects the turn-in wording for the title and the opening text.
	    /// </summary>
	    bool turnin = false;
	    Town town;
	    public override bool Setup()
	    {

		    // Returning false here means the encounter does not set up.
		    if (town.GetGuardsOnDuty().Count == 0)
		    {
			    return false;
		    }

			
			SetupActionPointSystem(true, true);
		    if (turnin == false)
		    {
			    titleText = "Town Guards Approach";
		    }
		    else
		    {
				titleText = "Approach Town Guards";
			}

		    SetImage(utility.Choose("guard1", "guard2"));
		    return true;
		}


	    public override void StartMenu(object payload = null)
		{
			text = "";


			var timeInJailText = TimeUIText.GetAgeInLargestTimeUnit(town.JailTime());

			string guardCountText = "";
		
		    var guardList = town.GetGuardsOnDuty();
			if (guardList.Count > 1)
		    {
			    // Adds the other guards to the text when more than one guard is on duty.
			    guardCountText = $" and {guardList.Count} other {ExtensionMethodsString.Pluralize("guard")}";
		    }

		    if (turnin == false)
		    {

			    // The verb takes "es" only for a single guard, giving "rushes" versus "rush".
			    text = $"Officer {town.guardOnGateDuty.FullName}{guardCountText} rush{(guardList.Count == 1 ? "es" : "")} toward you.";
			    text += "\"" + utility.Choose("The mayor has been looking for you!", "Gottcha!", "You're coming with me!",
				          "Finally found you.") + "\"";
		    }
		    else
		    {
				text = $"{ExtensionMethodsString.Capitalize(utility.NumberToWord(guardList.Count))} guard{(guardList.Count > 1 ? "s" : "")} watch{(guardList.Count == 1 ? "es" : "")} the traffic entering and exiting the gate.  " +
				       $"You casually approach and announce who you are.";
			    text += $"\nOfficer {town.guardOnGateDuty.FullName} {utility.Choose("is surprised to see you", "fumbles " + town.guardOnGateDuty.PronounPossessive +" papers", "startles at your voice", "barely looks at you", "just stares in surprise")}.";
		    }

			text += $"\nThere is a bounty of {Tag.Gold(town.Bounty())} on your head.";
			text += $"\nIf unpaid you will be imprisoned for {Tag.Bad(timeInJailText)}";

			EncounterMenu.Clear();
			EncounterMenu.SetTopMenu(StartMenu);

			// Pay is only enabled when the player's total gold covers the bounty.
			EncounterMenu.MenuAdd($"Pay {Tag.Gold(town.Bounty())}", "Pays the bounty and removes wanted status.", PayFine, Game.Instance.TotalGold() >= town.Bounty());
			EncounterMenu.MenuAdd("Serve Time", "Be imprisoned for " + timeInJailText, Jail);

			UpdateText(text, false);
		}

		/// <summary>
		/// Spends the bounty with a tracked reason, clears the town's wanted level, closes the
		/// encounter, and then refreshes the HUD so the new gold and status show.
		/// </summary>
		void PayFine(Object payload = null)
		{
			Game.Instance.SpendPockets(town.Bounty(), new SpendDetails() {reason = SpendReason.ClearBounty, item = new SpendItemClearBounty() {town = town}}, true, true);

			town.wanted = 0;
			EndEncounter();

			HUDController.Instance.UpdateAllUIToMatchGameState();
		}

		/// <summary>
		/// Ends this encounter before starting the imprisonment, which takes over the sentence.
		/// </summary>
		void Jail(object payload = null)
		{
			EndEncounter();
			Game.Instance.RunEncounter(new EncounterImprisonment(town));
		}

		/// <summary>
		/// Spend-tracking record that identifies the town and its wanted value as "name and
		/// position;wanted".
		/// </summary>
		class SpendItemClearBounty : SpendDetails.ISpendItem
	    {
			public Town town;
		    public string ToTrackingFriendlyString()
		    {
				return $"{town.NameAndPosition};{town.wanted}";
			}
	    }

    }
}
