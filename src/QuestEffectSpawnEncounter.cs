/*
 * Runs a random encounter chosen by id and links it to the quest that triggered it.
 */
namespace Archmage
{
    public class QuestEffectSpawnEncounter : QuestEffect
    {
        int id;


        public QuestEffectSpawnEncounter(int id)
        {
            this.id = id;
        }

        public override void Execute(Quest quest)
        {
            // On a missing id, TryGetValue leaves encounter at null, which the check below reports
            // as a logged error.
            RandomEncounters.encounters.TryGetValue(id, out var encounter);
            if (encounter == null)
            {
                Defiance.DLogger.Error($"Unable to get encounter of id {id}", Defiance.ProcessTag.EncounterSystem);
                return;
            }

            encounter.quest = quest;

            var encounterManager = HUDController.Instance.encounterManagerUI;
            // If an encounter is already showing, this one is queued behind it instead of running
            // at once.
            if (encounterManager.CurrentEncounter != null)
                encounterManager.QueueEncounter(encounter);
            else
                encounterManager.RunEncounter(encounter);
        }
    }
}
