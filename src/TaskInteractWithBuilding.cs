/*
 * Runs an AI task in which a character spends a set number of hours using a building. The
 * constructor picks the duration and sets the completion time. OnStart records a memory and hands
 * the character and the hours to the building, and OnEndTask records a second memory. Saving
 * stores the building as an id plus the hours, and loading rebuilds the task with the
 * parameterless constructor and reconnects the building in FillReference.
 */
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class TaskInteractWithBuilding : AITask
    {
        private Building building;
        private int timeAvailable;

        public TaskInteractWithBuilding() : base()
        {
            command = AICommand.InteractWithBuilding;
            name = "interaction";
        }

        public TaskInteractWithBuilding(Building b, int _timeavailable = 0) : base()
        {
            command = AICommand.InteractWithBuilding;
            name = "interaction";
            timeAvailable = _timeavailable;
            // Zero, the default, means no duration was given, so a random one from
            // utility.RandomRange(1, 4) is used instead.
            if (timeAvailable==0)
            {
                timeAvailable = utility.RandomRange(1, 4);
            }
            building = b;
            SetCompleteTime(timeAvailable);
        }

        public override void OnStart()
        {
            me.brain.Remember(MemoryType.Personal, me, "Start Interact");
            // Needs the building passed to the constructor; a task made with the parameterless
            // constructor has no building until FillReference runs.
            building.Interact(me, timeAvailable);
        }

        public override void OnEndTask()
        {
            me.brain.Remember(MemoryType.Personal, me, "End Interact");
        }
        #region SaveSystem
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            AITaskDataRow row = new AITaskDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseTaskRow(this);
            return row.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);

            AITaskDataRow gRow = row as AITaskDataRow;

            // The building is looked up by its saved id, which is 0 when the task had no building.
            building = GameSaveSystem.GetById(gRow.building) as Building;
        }

        public class AITaskDataRow : DataRow
        {
            public ulong building;
            public int timeAvailable;

            public AITaskDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(AITaskDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                TaskInteractWithBuilding AITask = new TaskInteractWithBuilding();
                SetBaseTask(AITask);
                
                return AITask;
            }

            /// <summary>
            /// Restores only timeAvailable here, because the building is another saved object and
            /// is reconnected later in FillReference.
            /// </summary>
            public override void SetBaseTask(AITask task)
            {
                base.SetBaseTask(task);

                (task as TaskInteractWithBuilding).timeAvailable = timeAvailable;
            }

            public override void SetBaseTaskRow(AITask task)
            {
                base.SetBaseTaskRow(task);

                var interactTask = task as TaskInteractWithBuilding;

                building = interactTask.building?.CreateDataRow() ?? 0;
                timeAvailable = interactTask.timeAvailable;
            }
        }
        #endregion SaveSystem
    }
}
