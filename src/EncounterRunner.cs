/*
 * Holds one encounter and starts it. Begin clears the menu and aborts with false if Setup fails.
 * It saves the prior scene setup only when not already inside an encounter, so a nested start
 * keeps the outermost state for EndEncounter to restore.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

using Task = System.Threading.Tasks.Task;
namespace Archmage
{
	public class EncounterRunner
	{
		public string choiceId;

		public Encounter encounter;

		public List<EncounterChoice> choices = new List<EncounterChoice>();

		public List<Character> characters = new List<Character>();

		public EncounterRunner() { }

		public EncounterRunner (Encounter story)
		{
			encounter = story;
		}
		
		public bool Begin ()
		{
			EncounterMenu.Clear();
			if (!encounter.Setup())
				return false;
			Player.Log("Player entered encounter: " + encounter.titleText);
			if (Game.Instance.sceneSetup != SceneSetup.InsideEncounter)
			{
				encounter.oldGameState = Game.Instance.sceneSetup;
				Game.Instance.UpdateSceneSetup(SceneSetup.InsideEncounter);
			}
			// The start menu opens only after setup succeeds and the scene is switched.
			encounter.StartMenu();
			return true;
		}

		public Character GetCurrentlySpeakingCharacter ()
		{
			return encounter.currentlySpeakingCharacter;
		}
	}
}
