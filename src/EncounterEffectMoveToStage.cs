/*
 * Switches the encounter shown in the HUD to a set stage, doing nothing when that encounter is not
 * an EncounterCustom.
 */
namespace Archmage
{
	public class EncounterEffectMoveToStage : QuestEffect
	{
		public int stage;

		public EncounterEffectMoveToStage(int stage) : base()
		{
			this.stage = stage;
		}

		public override void Execute(Quest quest)
		{
			var encounter = HUDController.Instance.encounterManagerUI.CurrentEncounter as EncounterCustom;
			if (encounter != null)
			{
				encounter.SwitchStage(stage);
			}

		}
	}
}
