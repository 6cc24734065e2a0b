/*
 * Moves a traveler toward a location. Execute either visits the target directly or advances the
 * journey by one step. IsComplete ends the task on arrival, when the target is missing, or when
 * the target proved unreachable. OnEndTask removes the traveler when a patrol ends at a lair or a
 * character's journey ends in a town, and CanStart blocks dead or imprisoned characters.
 */
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class TravelTo : AITask
    {
        bool teleport;
        bool canEnterTowns;
        bool failed;

        public TravelTo() : base()
        {
            command = AICommand.TravelTo;
            name = "travelling";
        }

        public TravelTo(Location destination, bool _teleport = false, bool _canEnterTowns = false, int? startTime = null) : this()
        {
            target = destination;
            teleport = _teleport;
            canEnterTowns = _canEnterTowns;
            // A given start hour schedules the task for that hour of the current day, keeping the
            // year, month and day from now. For example, startTime 6 means 6 o'clock today, even
            // if that hour has already passed.
            if(startTime.HasValue)
            {
                startAt = Game.Instance.Now;
                startAt = new WorldDate(startAt.Year,startAt.Month,startAt.Day,startTime.Value);
            }
        }

        public override void Execute()
        {
            Location localTarget = target as Location;
            if (localTarget== null)
            {
                DLogger.Error("TravelTo task has a null destination");
                return;
            }

            // An imprisoned character does nothing on this call, and the task stays open.
            if(me!=null && me.IsImprisoned)
            {
                return;
            }
            // When the target is in the same hex, or teleport is set, the traveler visits the
            // target at once. Otherwise one journey step runs, and an unreachable result sets
            // failed so that IsComplete ends the task.
            if(localTarget.IsSameHex(traveler.CurrentLocation) || teleport)
            {
                traveler.source.Visit(localTarget, false);
            }
            else
            {
                TravelState result = traveler.TravelTo(localTarget, canEnterTowns);
                if(result == TravelState.UnableToReach)
                {
                    failed = true;
                }
            }
        }

        public override bool IsComplete()
        {
            // The cast to object forces a reference comparison between the current location and
            // the target.
            return (object)traveler.CurrentLocation == target || target == null || failed;
        }

        public override void OnEndTask()
        {
            // A patrol that ends at a lair is removed. A task with a character removes its
            // traveler when the end location holds a town. A task can meet both conditions.
            if (patrol != null)
            {
                if (traveler.CurrentLocation is Lair)
                {
                    traveler.Remove();
                }               
            }
            //remove the traveler once it ends up in a town
            if(me!=null)
            {
                (int x, int y) = traveler.CurrentLocation;
                var town = Game.Instance.world.GetTown(x, y);
                if (town != null)
                {
                    traveler.Remove();
                }
            }
        }

        public override bool CanStart()
        {
            // Tasks with no character skip these checks and use only the base rule.
            if(me!=null)
            {
                if(!me.IsAlive || me.IsImprisoned)
                {
                    return false;
                }
            }
             
            return base.CanStart();
        }

        public override string ToString()
        {
            return $"{name} -> {target}";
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
            public bool teleport;
            public bool canEnterTowns;
            public bool failed;

            public AITaskDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(AITaskDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                TravelTo AITask = new TravelTo();
                SetBaseTask(AITask);
                
                return AITask;
            }

            /// <summary>
            /// failed is restored too, so a journey that found its target unreachable stays
            /// complete after loading.
            /// </summary>
            public override void SetBaseTask(AITask task)
            {
                base.SetBaseTask(task);

                (task as TravelTo).teleport = teleport;
                (task as TravelTo).canEnterTowns = canEnterTowns;
                (task as TravelTo).failed = failed;
            }

            public override void SetBaseTaskRow(AITask task)
            {
                base.SetBaseTaskRow(task);

                var travelTask = task as TravelTo;
                teleport = travelTask.teleport;
                canEnterTowns = travelTask.canEnterTowns;
                failed = travelTask.failed;
            }
        }
        #endregion SaveSystem
    }
}
