/*
 * Puts a character to sleep, sizing the sleep so it wakes an hour before its job starts, with a
 * cap of eight hours. OnStart picks where the character spends the night (home, an inn, the
 * street, a cell or outdoors) and records memories. OnEndTask records how tired the character
 * woke, shows it the people at its location and queues its work task. Save rows keep the sleep
 * length and the deprivation count.
 */
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class TaskSleep : AITask
    {
        private int sleepTime;
        private int sleepDeprived;

        public TaskSleep() : base()
        {
            command = AICommand.Sleep;
            name = "sleeping";
        }

        /// <summary>
        /// Example: a job starting at 7 with the current hour 2 gives 7 - 1 - 2 = 4 hours of sleep
        /// and sleepDeprived 4. A negative result wraps by one day's hours, and anything over eight
        /// is cut to eight. Without a job the character sleeps eight hours and is not deprived.
        /// </summary>
        public TaskSleep(Character _me) : base()
        {
            me = _me;
            command = AICommand.Sleep;
            name = "sleeping";

            int maxSleepTime = 8;
            sleepTime = maxSleepTime;
            if (FactExtensions.Has<Job>(me, Facts.job).AndNot(null).ThenGet(out Job job))
            {
                sleepTime = job.StartTime - 1 - (int)Game.Instance.Now.Hour;
            }

            if(sleepTime< 0)
            {
                sleepTime += WorldDate.hoursPerDay;
            }
            if(sleepTime>maxSleepTime)
            {
                sleepTime = maxSleepTime;
            }

            sleepDeprived = maxSleepTime - sleepTime;

            SetCompleteTime(sleepTime);
        }

        /// <summary>
        /// This constructor does not set me, and sleepDeprived stays 0; OnStart uses me, so it must
        /// be assigned before the task starts.
        /// </summary>
        public TaskSleep(int duration)
        {
            command = AICommand.Sleep;
            name = "sleeping";

            sleepTime = duration;
            SetCompleteTime(sleepTime);
        }

        public override void OnStart()
        {
            // Going home comes first. Otherwise the town's inn is used when it exists and is
            // available, and the street when it is not. With no town, only a memory of where the
            // night was spent is kept.
            if (me.AreYouAroundHome())
            {
                me.GoHome("Time for bed");
            }
            else
            {
                Town currentTown = me.currentLocation?.GetTownAtLocation();
                if(currentTown!=null)
                {
                    Inn inn = currentTown.GetBuildingByType<Inn>();

                    if(inn != null && inn.IsAvailable())
                    {
                        inn.CharacterVisit(utility.random, me, "Sleep for the night", SceneSetup.None, true);
                    }
                    else
                    {
                        currentTown.GetBuildingByType<Street>().CharacterVisit(utility.random, me, "No inn available", SceneSetup.None, true);
                    }
                }
                else
                {
                    if(me.IsImprisoned)
                    {
                        me.brain.Remember(MemoryType.Personal, me, "Slept in dungeon cell");
                    }
                    else
                    {
                        me.brain.Remember(MemoryType.Personal, me, "Slept outdoors");
                    }

                }
            }
            me.brain.Remember(MemoryType.Personal, me, "went to sleep", null, null, sleepTime);
        }

        public override void OnEndTask()
        {
            me.brain.Remember(MemoryType.Personal, me, "woke up");
            if (sleepDeprived>0)
            {
                me.brain.Remember(MemoryType.Personal, me, "woke up tired ", null, null, sleepDeprived);
            }
            // Waking after hour 10 adds one point of tiredness per hour, up to three: waking at 12
            // gives 2, waking at 15 or later gives 3, and waking at 10 or earlier gives none.
            int tired = (int)Mathf.Clamp(Game.Instance.Now.Hour - 10, 0, 3);
            if (tired > 0)
            {
                me.brain.Remember(MemoryType.Personal, me, "woke up tired ", null, null, tired);
            }

            me.currentLocation?.SeeEveryoneHere(me);

            //go to work if nessessary
            if (FactExtensions.Has<Job>(me, Facts.job).AndNot(null).ThenGet(out Job job))
            {
                job.AddWorkTask();
            }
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
            public int sleepTime;
            public int sleepDeprived;
            public AITaskDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(AITaskDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                TaskSleep AITask = new TaskSleep();
                SetBaseTask(AITask);
                
                return AITask;
            }

            /// <summary>
            /// Copies the sleep length and deprivation count onto the rebuilt task after the shared
            /// task fields are set.
            /// </summary>
            public override void SetBaseTask(AITask task)
            {
                base.SetBaseTask(task);

                (task as TaskSleep).sleepTime = sleepTime;
                (task as TaskSleep).sleepDeprived = sleepDeprived;
            }

            public override void SetBaseTaskRow(AITask task)
            {
                base.SetBaseTaskRow(task);

                var sleepTask = task as TaskSleep;
                sleepTime = sleepTask.sleepTime;
                sleepDeprived = sleepTask.sleepDeprived;
            }
        }
        #endregion SaveSystem
    }
}
