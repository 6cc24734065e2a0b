using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage
{
    /// <summary>
    /// Starts the unique tower quest at the player's hometown or at the nearest town with a
    /// Conclave that can host it.
    /// </summary>
    public static class TowerQuestSystem
    {
        /// <summary>
        /// Method for starting the quest to take whatever house Mabren is hiding in.
        /// The quest is first offered in the player's hometown; if not possible, the
        /// closest town that is also able to give the quest is used.
        /// </summary>
        public static void StartTowerQuest()
        {
            // get the tower quest
            Quest quest = QuestSystem.GetQuestByTags(new HashSet<string> { "towerquest" });

            if (quest == null)
            {
                DLogger.Error(580, "Could not find Tower Quest.", Tags.QuestSources);
                return;
            }

            // try and start in the player's hometown
            Town startingTown = Game.Instance.player.Hometown;
            if (InitializeWithTown(quest, startingTown))
            {
                return;
            }
            
            // Candidates are towns with a Conclave, nearest to the hometown first, so the first
            // town that can host the quest wins.
            List<Town> towns = Game.Instance.world.towns
                .Where(town => town.buildingTypes.Contains(BuildingType.Conclave)) // only towns with conclaves can have the quest
                .OrderBy(town => town.DistanceTo(startingTown)) // order by distance
                .ToList();
            
            // This town has already been tried, so don't bother with it again.
            towns.Remove(startingTown);
            
            foreach (Town town in towns)
            {
                if (InitializeWithTown(quest, town))
                {
                    return;
                }
            }
            

            // Quest failed to start
            DLogger.Error(919, "Unable to initialize variables for Mabren's Tower quest. Quest will not start.", ErrorSeverity.Major);
        }

        /// <summary>
        /// Returns true once the quest has reached any state (active, completed, failed or
        /// abandoned), which blocks a second start.
        /// </summary>
        public static bool HasStartedTowerQuest()
        {
            Quest quest = QuestSystem.GetQuestByTags(new HashSet<string> { "towerquest" });
            if (quest == null)
            {
                // If we can't find the tower quest, then something is wrong, and we don't want to start it
                return false;
            }
            
            // it's active
            if (QuestSystem.Instance.activeQuests.Any(x => x.guid == quest.guid)) return true;
            // it's completed
            if (QuestSystem.Instance.completedQuests.Any(x => x == quest.guid)) return true;
            // it's failed
            if (QuestSystem.Instance.failedQuests.Any(x => x == quest.guid)) return true;
            // it's abandoned
            if (QuestSystem.Instance.abandonedQuests.Any(x => x == quest.guid)) return true;

            return false;
        }
        
        /// <summary>
        /// Method for initializing a quest with a given town. Tries to load
        /// in the Mabren quest with said town as the starting point.
        /// </summary>
        private static bool InitializeWithTown(Quest quest, Town town)
        {
            // get our npc
            Building building = town.GetBuildingOfBuildingType(BuildingType.Conclave);
            if (building == null)
            {
                return false;
            }
            // Positions are filled first so that the building has an Owner to act as quest-giver.
            building.FillPositions();
            Character npc = building.Owner;
            // set the current npc
            Game.Instance.SetCurrentNPC(npc);

            // do the quest
            if (quest.InitializeQuestVariables(npc))
            {
                // Clear the current NPC
                Game.Instance.ClearCurrentNPC();
                WindowConversation.instance.Hide();
                Game.Instance.player.currentLocation.ShowStartMenu(null);

                // auto accept
                QuestSystem.Instance.activeQuests ??= new List<Quest>();
                QuestSystem.Instance.AcceptQuest(quest, null);

                // move to correct phase
                QuestPhase startPhase = quest.phases.Where(phase => phase.name == "StartQuest").FirstOrDefault();
                // The quest is forced into its "StartQuest" phase, which assumes the quest defines
                // a phase with that name.
                quest.MoveToPhase(startPhase);
                quest.startingPhase = startPhase.name;
                return true;
            }

            // Clear the current NPC
            Game.Instance.ClearCurrentNPC();
            WindowConversation.instance.Hide();
            Game.Instance.player.currentLocation.ShowStartMenu(null);
            return false;
        }
    }
}
