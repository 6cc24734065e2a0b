/*
 * A prompt through which the quest giver can grant one quest time extension. Select sets
 * questExtensionGiven, which is saved and restored, so the offer does not come back after a load.
 */
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class QuestPromptTimeExtension : QuestPrompt
    {
        public bool questExtensionGiven;

        [ForSerializationOnly]
        public QuestPromptTimeExtension()
        { }

        public override bool IsAvailable(Character npc, Quest quest)
        {
            // The chance is rolled on every call and before the other checks, so repeated
            // availability checks can give different answers.
            if (!quest.questDurationExtensionChance.Roll())
            {
                return false;
            }
            // The prompt also needs the speaking NPC to be the quest giver and no extension to
            // have been given yet.
            return base.IsAvailable(npc, quest) && npc == quest.questGiver && !questExtensionGiven;
        }

        public void Select()
        {
            questExtensionGiven = true;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();

            GameSaveSystem.SaveRow(row, this);

            row.questExtensionGiven = questExtensionGiven;

            return row.id;
        }

        public class DataRow : QuestPrompt.QuestPromptDataRow
        {
            public bool questExtensionGiven;
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new QuestPromptTimeExtension()
                {
                    questExtensionGiven = questExtensionGiven
                };
            }
        }
    }
}
