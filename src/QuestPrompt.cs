/*
 * The base dialogue prompt, which is available when any of its options is available for the quest.
 * Its save row carries only id and type, so Extract returns a prompt without its options or quest.
 */
using Defiance.SaveSystem;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public class QuestPrompt : ISaveable
    {
        public List<DialogueOption> options = new List<DialogueOption>();

        public Quest quest;

        public virtual bool IsAvailable(Character npc, Quest quest)
        {
            // An empty options list makes the prompt unavailable.
            return options.Any(x => x.IsAvailable(quest));
        }

        #region SaveLoad

        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var row = new QuestPromptDataRow();

            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }

        /// <summary>
        /// The base prompt has no saved references to restore.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {

        }

        public class QuestPromptDataRow : BaseDataRow
        {
            public QuestPromptDataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(QuestPromptDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new QuestPrompt();
            }
        }

        #endregion
    }
}
