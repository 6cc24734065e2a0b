/*
 * Runs an AI task that does nothing for a given number of hours, with save rows that keep the hour
 * count.
 */
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class TaskWait : AITask
    {
        int waitHours;

        public TaskWait() : base()
        {
            command = AICommand.Wait;
            name = "waiting";
        }

        public TaskWait(int hours) : base()
        {
            command = AICommand.Wait;
            name = "waiting";

            waitHours = hours;
        }

        /// <summary>
        /// The completion time is set when the task starts rather than when it is built, so the
        /// wait is counted from the start. A task made with the parameterless constructor has
        /// waitHours 0 until a save row fills it in.
        /// </summary>
        public override void OnStart()
        {
            SetCompleteTime(waitHours);
        }

        /// <summary>
        /// Nothing needs to happen when the wait ends.
        /// </summary>
        public override void OnEndTask()
        {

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

        public class AITaskDataRow : DataRow
        {
            public int waitHours;

            public AITaskDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(AITaskDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                TaskWait AITask = new TaskWait();
                SetBaseTask(AITask);
                
                return AITask;
            }

            public override void SetBaseTask(AITask task)
            {
                base.SetBaseTask(task);

                (task as TaskWait).waitHours = waitHours;
            }

            public override void SetBaseTaskRow(AITask task)
            {
                base.SetBaseTaskRow(task);

                var waitTask = task as TaskWait;
                waitHours = waitTask.waitHours;
            }
        }
        #endregion SaveSystem
    }
}
