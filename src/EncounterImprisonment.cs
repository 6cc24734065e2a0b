/*
 * Holds the player in the town jail for the town's jail time, which is read and the wanted level
 * cleared as soon as the encounter is built. Each "Serve Time" step passes at most one week. Once
 * nothing remains, the player is released and travels to the town.
 */
using Defiance;


namespace Archmage
{
    public class EncounterImprisonment:Encounter
    {
	    Town town;

	    /// <summary>
	    /// Hours of sentence still to serve; Next counts it down to exactly 0.
	    /// </summary>
	    float timeRemaining;
	    public EncounterImprisonment(Town _town)
		{
			town = _town;
			timeRemaining = town.JailTime();
			town.wanted = 0;

		}


	    public override bool Setup()
	    {
			SetupActionPointSystem(true, true);
			titleText = "Imprisoned!";
			return true;
		}


	    public override void StartMenu(object payload = null)
	    {
			Refresh();
	    }

	    /// <summary>
	    /// Rebuilds the screen from timeRemaining, showing either another week to serve or the
	    /// release message.
	    /// </summary>
	    void Refresh()
	    {
		    text = "";

		    var timeRemainingFormatted = TimeUIText.GetAgeInLargestTimeUnit(timeRemaining);
		    EncounterMenu.Clear();

		    EncounterMenu.SetTopMenu(StartMenu);
		    if (timeRemaining > 0)
		    {

			    text = $"Sentence remaining: {timeRemainingFormatted}";
			    EncounterMenu.MenuAdd("Serve Time (1 week)...", "Continue imprisonment ", Next);
		    }
		    else
		    {
			    text = $"A guard approaches. \"By order of {town.Mayor.FullName} mayor of {town.name} you are hereby set free."  +
			           $"  We expect this time of confinement has been a lesson to you for the choices you have made.  Go and do better.\"";
			    EncounterMenu.MenuAdd("Leave", "You are free to go.", Leave);
		    }

		    UpdateText(text, false);
	    }

	    /// <summary>
	    /// Passes one week or whatever is left, if less. For example, a sentence of one and a half
	    /// weeks takes one full step and then a half-week step before reaching 0.
	    /// </summary>
	    void Next(object payload = null)
	    {
		    float time = WorldDate.hoursPerWeek;
		    if (timeRemaining < time)
		    {
			    time = timeRemaining;
		    }

		    Game.Instance.PassHours(time);
		    timeRemaining -= time;
		    Refresh();
	    }
	    /// <summary>
	    /// Ends the jail encounter and moves the player into the town.
	    /// </summary>
	    void Leave(object payload = null)
	    {
		    EndEncounter();
		    Game.Instance.TravelTo(town, false, true);
	    }

    }
}
