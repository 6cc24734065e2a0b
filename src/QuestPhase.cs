/*
 * A quest stage that holds its prompts, reactions, triggers and menu items, and fires phase start
 * and finish triggers on entry and exit. QuestLocation and QuestLogDescription both go through
 * quest, so OnEnter or FillReference must set quest first. Saving keeps only the quest, start
 * date, location variable name and hideLog. Extract restores the two plain values, and
 * FillReference later turns the saved ids back into objects.
 */
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public class QuestPhase : ISaveable
    {
        public string name = "";
        public List<QuestPrompt> prompts = new List<QuestPrompt>();
        public List<QuestReaction> reactions = new List<QuestReaction>();
        public List<QuestTrigger> triggers = new List<QuestTrigger>();
        public List<QuestMenuItem> menuItems = new List<QuestMenuItem>();

        public bool hideLog;
        public string questLogDescription = "";
        public string altQuestLogDescription = "";
        public string locationVariableName;
        public QuestLogLocationDescription locationDescriptionType;

        public Quest quest;
        public WorldDate phaseStarted;

        public void OnEnter(Quest quest)
        {
            this.quest = quest;
            // This start time is saved as its own WorldDate row.
            phaseStarted = Game.Instance.Now;
            Player.Log("Entered QuestPhase: " + name);
            // Runs after quest and phaseStarted have been set.
            QuestSystem.Instance.ProcessTriggers(TriggerType.OnPhaseStart);
        }

        public void OnExit(Quest quest)
        {
            QuestSystem.Instance.ProcessTriggers(TriggerType.OnPhaseFinish);
        }

        public Location QuestLocation
        {
            get
            {
                // Reads the quest variable named by locationVariableName, typed as Location.
                return quest.GetVariable<Location>(locationVariableName);
            }
        }

        public string QuestLogDescription
        {
            get
            {
                // Passes both description variants to TextGen along with the quest's context.
                return TextGen.Instance.Replace(questLogDescription, altQuestLogDescription, new ITextGenContext[] { quest.GetContext(null) });
            }
        }

        #region SaveLoad

        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();

            GameSaveSystem.SaveRow(row, this);

            // Null references are stored as id 0.
            row.quest = quest?.CreateDataRow() ?? 0;
            row.phaseStarted = phaseStarted?.CreateDataRow() ?? 0;
            row.locationVariableName = locationVariableName;
            row.hideLog = hideLog;

            return row.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            var dataRow = row as DataRow;
            if (dataRow == null)
            {
                return;
            }

            // Resolves the ids written by CreateDataRow, so those objects must already be loaded.
            // The as casts give null when the type does not match.
            quest = GameSaveSystem.GetById(dataRow.quest) as Quest;
            phaseStarted = GameSaveSystem.GetById(dataRow.phaseStarted) as WorldDate;
        }

        public class DataRow : BaseDataRow
        {
            public ulong quest;
            public ulong phaseStarted;
            public string locationVariableName;
            public bool hideLog;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new QuestPhase()
                {
                    locationVariableName = locationVariableName,
                    hideLog = hideLog
                };
            }
        }

        #endregion
    }
}
