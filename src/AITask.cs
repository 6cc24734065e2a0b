/*
 * Defines the work a character or patrol runs from a TravelComponent queue, along with four
 * concrete kinds: following a traveler, attacking a town, waiting and healing. ProcessTasks drives
 * each task in a fixed order. CanStart checks startAt, then started is set and OnStart runs once.
 * After that, Execute runs on every call, IsComplete is asked, and OnEndTask runs when it answers
 * true. Timing lives in two WorldDate fields: a null startAt means start at once, and a null
 * completeAt means already done. Each class saves itself as a nested data row that holds object
 * references as ids; loading builds the object in Extract and resolves those ids later in
 * FillReference.
 */
using System.Linq;
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// A basic task performed by a character or patrol.
    /// </summary>
    public class AITask : ISaveable
    {
        /// <summary>
        /// The character doing the task; TaskHeal refills this character's HP when it ends.
        /// </summary>
        public Character me;
        /// <summary>
        /// The patrol that TaskAttackTown hands to the town when it starts.
        /// </summary>
        public Patrol patrol;
        /// <summary>
        /// Movement component that Follow uses both to step toward the chasee and to read the
        /// mover's current location, so it must be set before a Follow task executes.
        /// </summary>
        public TravelComponent traveler;
        /// <summary>
        /// Earliest time the task may begin; null lets CanStart pass on the first check.
        /// </summary>
        public WorldDate startAt;
        /// <summary>
        /// Time at which the base IsComplete reports done; null counts as already complete, which
        /// is why the timed subclasses also test started.
        /// </summary>
        public WorldDate completeAt;
        public Location target;
        protected Character targetPerson;
        /// <summary>
        /// Kind of task; TravelComponent reads it to decide whether the queue head may be
        /// interrupted and whether that head names a travel destination.
        /// </summary>
        public AICommand command;
        protected string name;
        /// <summary>
        /// Set by TravelComponent just before OnStart, so OnStart runs only once per task; the
        /// value is also saved and restored.
        /// </summary>
        public bool started;

        public AITask() { }

        /// <summary>
        /// The person and location default to null, and startAt and completeAt stay null, so such a
        /// task can start at once and counts as complete as soon as it is checked.
        /// </summary>
        public AITask(AICommand _command, Character _person = null, Location _target = null)
        {
            command = _command;
            targetPerson = _person;
            target = _target;
        }

        public virtual void OnStart() { }
        public virtual void Execute() { }

        public virtual void OnEndTask() { }

        public virtual bool CanStart()
        {
            if (startAt == null)
                return true;

            // A start time equal to the current game time already passes.
            return startAt <= Game.Instance.Now;
        }

        public virtual void SetCompleteTime(int inHours)
        {
            // Starts from the current game time and adds inHours to it; for example, at 08:00 with
            // inHours 6 the task completes at 14:00.
            completeAt = Game.Instance.Now;
            completeAt.AddHours(inHours);
        }

        public virtual void SetStartTime(int timeOfDay)
        {
            // Keeps today's year, month and day and replaces the time with timeOfDay, so a time
            // already passed today makes CanStart true immediately rather than waiting for the
            // next day.
            startAt = Game.Instance.Now;
            startAt = new WorldDate(startAt.Year, startAt.Month, startAt.Day, timeOfDay);
        }

        public virtual bool IsComplete()
        {
            // Done when no end time is set or when the end time has been reached.
            if (completeAt == null)
                return true;

            if (completeAt <= Game.Instance.Now)
                return true;

            return false;
        }

        public override string ToString()
        {
            return Output();
        }

        public string Output()
        {
            // Builds a one-line debug summary from the command, the optional start time, the
            // started state, the optional end time and the person; the target is then appended as
            // a building's name or as the location's own ToString.
            string st = $"{command.ToString()} {(startAt != null ? startAt.GetDateTime() : "")} {(started ? "started" : "not started")} {(completeAt != null ? "| Ending " + completeAt.GetDateTime() : "")} {(targetPerson != null ? targetPerson.ToString() : "")}";
            if (target != null)
            {
                if (target is Building)
                {
                    var building = target as Building;
                    st += " " + building.name;
                }
                else
                    st += " " + target.ToString();
            }
            return st;
        }

        #region Saving/Loading
        public virtual ulong CreateDataRow()
        {
            // Returns the id already assigned if this task was saved earlier in the same pass, so
            // a task referenced from several places is written once; otherwise a new row is made,
            // handed to SaveRow and filled with this task's values and reference ids.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var dr = new DataRow();
            GameSaveSystem.SaveRow(dr, this);

            dr.SetBaseTaskRow(this);

            return dr.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            // Runs after Extract, turning each stored id back into an object; the 'as' casts yield
            // null when the object found is of another type.
            DataRow dr = row as DataRow;
            me = GameSaveSystem.GetById(dr.me) as Character;
            patrol = GameSaveSystem.GetById(dr.patrol) as Patrol;
            traveler = GameSaveSystem.GetById(dr.traveler) as TravelComponent;
            startAt = GameSaveSystem.GetById(dr.startAt) as WorldDate;
            completeAt = GameSaveSystem.GetById(dr.completeAt) as WorldDate;
            target = GameSaveSystem.GetById(dr.target) as Location;
            targetPerson = GameSaveSystem.GetById(dr.targetPerson) as Character;
        }

        /// <summary>
        /// Stored form of a base task, in which each object reference becomes the referenced
        /// object's row id and a null reference becomes 0.
        /// </summary>
        public class DataRow : BaseDataRow
        {
            public ulong me;
            public ulong patrol;
            public ulong traveler;
            public ulong startAt;
            public ulong completeAt;
            public ulong target;
            public ulong targetPerson;
            public bool started;
            public AICommand command;

            public DataRow()
            {
                // Each row takes a fresh id from GameSaveSystem and records its own class name in
                // rowType.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Passing command through the constructor is how a base task gets its command
                // back; references stay null until FillReference.
                var t = new AITask(command);
                SetBaseTask(t);
                return t;
            }

            public virtual void SetBaseTaskRow(AITask task)
            {
                // Calls CreateDataRow on every referenced object, which may save those objects
                // too, and stores the ids they return.
                me = task.me?.CreateDataRow() ?? 0;
                patrol = task.patrol?.CreateDataRow() ?? 0;
                traveler = task.traveler?.CreateDataRow() ?? 0;
                startAt = task.startAt?.CreateDataRow() ?? 0;
                completeAt = task.completeAt?.CreateDataRow() ?? 0;
                target = task.target?.CreateDataRow() ?? 0;
                targetPerson = task.targetPerson?.CreateDataRow() ?? 0;
                started = task.started;
                command = task.command;
            }

            public virtual void SetBaseTask(AITask task)
            {
                // Only started is copied here; command comes from the constructor used in Extract,
                // and references are filled later by FillReference.
                task.started = started;
            }
        }
        #endregion
    }

    /// <summary>
    /// Moves its traveler after another traveler one step per call, ending on arrival or when it
    /// lags beyond the tether or cannot reach the target.
    /// </summary>
    public class Follow : AITask
    {
        /// <summary>
        /// The traveler being followed; its current location is read again on every call.
        /// </summary>
        ITraveler chasee;
        // Whether the NPC may travel through towns
        bool canEnterTowns;
        // If the NPC gets too far away from the target they fail to follow.
        int tetherDistance;
        // Whether the NPC failed to follow
        bool failed;

        public Follow()
        {
            name = "following";
            command = AICommand.LookForPlayer;
        }

        public Follow(ITraveler chasee, int tetherDistance = 3, bool canEnterTowns = false)
        {
            this.chasee = chasee;
            this.canEnterTowns = canEnterTowns;
            this.tetherDistance = tetherDistance;
            name = "following";
            command = AICommand.LookForPlayer;
        }

        public override void Execute()
        {
            // Retargets to wherever the chasee is now, gives up if already too far away, and
            // otherwise takes one step through TravelComponent.TravelTo; an UnableToReach result,
            // such as a path into a town safe zone while canEnterTowns is false, also marks the
            // task failed.
            Location target = chasee.currentLocation;
            this.target = target;

            if (HasFallenBehind())
            {
                failed = true;
                return;
            }

            var result = traveler.TravelTo(target, canEnterTowns);
            if (result == TravelState.UnableToReach)
                failed = true;
        }

        public override bool IsComplete()
        {
            // Ends when both stand on the same location or after a failure; ProcessTasks asks this
            // right after Execute.
            return traveler.CurrentLocation == chasee.currentLocation || failed;
        }

        /// <summary>
        /// If the destination is too far away, then they probably lost sight of them.
        /// <para>While it's not perfect, it should avoid ugly situations of people crossing the world.</para>
        /// </summary>
        bool HasFallenBehind()
        {
            // A mover with no location counts as fallen behind. Otherwise the distance is compared
            // strictly: with tetherDistance 3, a gap of 3 still follows and a gap of 4 fails.
            Location target = chasee.currentLocation;

            if (traveler.CurrentLocation == null)
                return true;

            return target.DistanceTo(traveler.CurrentLocation) > tetherDistance;
        }

        public override string ToString()
        {
            return $"{name} -> {chasee.currentLocation}";
        }

        #region Saving/Loading
        /// <summary>
        /// Same save pattern as the base, but with Follow's own row type so the chasee and the
        /// three settings are kept.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var dr = new AITaskDataRow();
            GameSaveSystem.SaveRow(dr, this);

            dr.SetBaseTaskRow(this);

            return dr.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            // Base references are resolved first, then the chasee from its stored id.
            base.FillReference(row);

            var dr = row as AITaskDataRow;
            chasee = GameSaveSystem.GetById(dr.chasee) as ITraveler;
        }

        public class AITaskDataRow : DataRow
        {
            public ulong chasee;
            public bool canEnterTowns;
            public int tetherDistance;
            public bool failed;

            public AITaskDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(AITaskDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The parameterless constructor restores the name and the LookForPlayer command;
                // SetBaseTask then copies the saved settings.
                var t = new Follow();
                SetBaseTask(t);

                return t;
            }

            public override void SetBaseTask(AITask task)
            {
                base.SetBaseTask(task);
                (task as Follow).canEnterTowns = canEnterTowns;
                (task as Follow).tetherDistance = tetherDistance;
                (task as Follow).failed = failed;
            }

            public override void SetBaseTaskRow(AITask task)
            {
                base.SetBaseTaskRow(task);

                var t = task as Follow;
                // A null chasee is stored as 0.
                chasee = t.chasee?.CreateDataRow() ?? 0;

                canEnterTowns = t.canEnterTowns;
                tetherDistance = t.tetherDistance;
                failed = t.failed;
            }
        }
        #endregion
    }

    /// <summary>
    /// Sends its patrol against a town when the task starts.
    /// </summary>
    public class TaskAttackTown : AITask
    {
        Town town;

        public TaskAttackTown()
        {
            command = AICommand.AttackTown;
            name = "attack town";
        }

        public TaskAttackTown(Town t)
        {
            command = AICommand.AttackTown;
            name = "attack town";
            town = t;
        }

        /// <summary>
        /// The class has no IsComplete override and no end time of its own, so unless completeAt is
        /// set elsewhere, the task reports complete in the same ProcessTasks call that starts it
        /// and is removed right away.
        /// </summary>
        public override void OnStart()
        {
            // The patrol may return without actually attacking in certain conditions
            if (town != null)
                town.AttackTownWithPatrol(patrol);
        }

        public override void OnEndTask()
        {
        }

        #region Saving/Loading
        /// <summary>
        /// Saved with its own row type so the town reference is kept.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var dr = new AITaskDataRow();
            GameSaveSystem.SaveRow(dr, this);

            dr.SetBaseTaskRow(this);

            return dr.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);

            var dr = row as AITaskDataRow;
            // The town is resolved after the base references.
            town = GameSaveSystem.GetById(dr.town) as Town;
        }

        public class AITaskDataRow : DataRow
        {
            public ulong town;

            public AITaskDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(AITaskDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The command and name come from the parameterless constructor; the town is filled
                // in later by FillReference.
                var t = new TaskAttackTown();
                SetBaseTask(t);

                return t;
            }

            public override void SetBaseTaskRow(AITask task)
            {
                base.SetBaseTaskRow(task);

                var t = task as TaskAttackTown;
                town = t.town?.CreateDataRow() ?? 0;
            }
        }
        #endregion
    }

    /// <summary>
    /// Occupies the front of a task queue for a fixed number of hours.
    /// </summary>
    public class TaskBusy : AITask
    {
        int waitHours;
        public TaskBusy()
        {
            command = AICommand.Busy;
            name = "busy";
        }
        public TaskBusy(int hours)
        {
            command = AICommand.Busy;
            name = "busy";
            waitHours = hours;
        }

        public override void OnStart()
        {
            // The wait is counted from the moment the task starts, not from when it was queued.
            SetCompleteTime(waitHours);
        }

        public override void OnEndTask()
        {
            // Busy just waits, nothing to do
        }

        public override bool IsComplete()
        {
            // Without the started test, an unstarted task would count as complete because
            // completeAt is still null. The sweep at the end of ProcessTasks would then drop it;
            // for example, a TaskBusy(5) queued behind another task would vanish on the first
            // call.
            return started && base.IsComplete();
        }

        public override string ToString()
        {
            // Once started, this shows the hours left until completeAt; before that, it shows the
            // full waitHours.
            if (completeAt != null)
            {
                var hours = (completeAt - Game.Instance.Now).InPartialHours;
                return $"{name} -> {hours} hours remaining";
            }

            return $"{name} -> {waitHours} hours";
        }

        #region Saving/Loading
        /// <summary>
        /// waitHours is a plain value, so the base FillReference is enough when loading.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var dr = new AITaskDataRow();
            GameSaveSystem.SaveRow(dr, this);

            dr.SetBaseTaskRow(this);

            return dr.id;
        }

        public class AITaskDataRow : DataRow
        {
            public int waitHours;

            public AITaskDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(AITaskDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var t = new TaskBusy();
                SetBaseTask(t);

                return t;
            }

            public override void SetBaseTask(AITask task)
            {
                base.SetBaseTask(task);
                (task as TaskBusy).waitHours = waitHours;
            }

            public override void SetBaseTaskRow(AITask task)
            {
                base.SetBaseTaskRow(task);

                var t = task as TaskBusy;
                waitHours = t.waitHours;
            }
        }
        #endregion
    }

    /// <summary>
    /// Waits waitHours after starting, then restores the character to full health.
    /// </summary>
    public class TaskHeal : AITask
    {
        int waitHours;
        public TaskHeal()
        {
            command = AICommand.Heal;
            name = "healing";
        }
        public TaskHeal(int hours)
        {
            command = AICommand.Heal;
            name = "healing";
            waitHours = hours;
        }

        public override void OnStart()
        {
            // Until OnStart runs, completeAt is null; IsComplete also requires 'started' so
            // ProcessTasks does not discard the task before it heals.
            SetCompleteTime(waitHours);
        }

        public override bool IsComplete()
        {
            return started && base.IsComplete();
        }

        public override void OnEndTask()
        {
            // HP is set to the total MaxHP value reported by GetTotalStatValue, not raised by a
            // fixed amount.
            me.HP = me.GetTotalStatValue(Stat.MaxHP);
        }

        #region Saving/Loading
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var dr = new AITaskDataRow();
            GameSaveSystem.SaveRow(dr, this);

            dr.SetBaseTaskRow(this);

            return dr.id;
        }

        public class AITaskDataRow : DataRow
        {
            public int waitHours;

            public AITaskDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(AITaskDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var t = new TaskHeal();
                SetBaseTask(t);

                return t;
            }

            public override void SetBaseTask(AITask task)
            {
                base.SetBaseTask(task);
                (task as TaskHeal).waitHours = waitHours;
            }

            public override void SetBaseTaskRow(AITask task)
            {
                base.SetBaseTaskRow(task);

                var t = task as TaskHeal;
                waitHours = t.waitHours;
            }
        }
        #endregion
    }
}
