/*
 * Holds an ordered task queue and a cached tile path for one traveler, and advances both a step at
 * a time. ProcessTasks starts and runs only the head task on each call, then drops every task that
 * reports complete. Tasks such as Follow move the traveler by calling TravelTo, which builds a
 * path when none is cached and visits one tile per call. New work enters through AddTasks, AddTask
 * or InterruptTask, each of which notifies the source, while FullStop and Remove empty both lists.
 * Saving records the path and tasks as id lists, which FillReference adds back after Extract makes
 * an empty component.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Archmage
{
    public class TravelComponent : ISaveable
    {
        /// <summary>
        /// Queue of tasks; only index 0 is ever started or executed.
        /// </summary>
        public List<AITask> tasks = new List<AITask>();
        /// <summary>
        /// Remaining tiles to the current travel target, consumed from the front by
        /// TravelToInternal.
        /// </summary>
        public List<Location> travelPath = new List<Location>();
        public bool isSkipped;
        /// <summary>
        /// Null when there is no source or when the source has no location.
        /// </summary>
        public Location CurrentLocation { get { return source?.currentLocation; } }
        public ITraveler source;

        #region Saving/Loading
        [ForSerializationOnlyAttribute]
        TravelComponent()
        {
            
        }

        public TravelComponent(ITraveler source)
        {
            this.source = source;
        }
        #endregion

        public void ProcessTasks()
        {
            // With an empty queue, the source is told all tasks are done and nothing else happens.
            if (tasks.Count == 0)
            {
                source.OnCompletedAllTasks();
                return;
            }

            AITask task = tasks[0];

            // A head task is started at most once; one that cannot start yet is neither executed
            // nor removed here.
            if (!task.started && task.CanStart())
            {
                task.started = true;
                task.OnStart();
            }

            // Run the task and check if it is done
            if (task.started)
            {
                task.Execute();
                if (task.IsComplete())
                {
                    task.OnEndTask();
                    // Skips the removal if Execute or OnEndTask emptied the queue.
                    if (tasks.Count != 0)
                    {
                        tasks.Remove(task);
                    }
                }
            }

            // Every task that reports complete is dropped here, started or not, without OnStart or
            // OnEndTask; a plain AITask with no end time queued behind the head disappears on the
            // first call.
            var completed = tasks.Where(x => x.IsComplete()).ToList();
            tasks = tasks.Where(x => !x.IsComplete()).ToList();
            var completedCount = completed.Count;
        }

        public void AddTasks(List<AITask> newTasks)
        {
            foreach (var task in newTasks)
                source.OnAddTask(task);

            // If the head is waiting for a future start time, the new tasks go in front of it; for
            // example, with the head set to start at 18:00 and the time now 14:00, the new tasks
            // run first. Otherwise they join the end.
            if (tasks.Count > 0)
            {
                // If the task is not ready to start yet and this new task can be done immediately, then insert it at the first position
                if (tasks[0].startAt != null && tasks[0].startAt > Game.Instance.Now)
                    tasks.InsertRange(0, newTasks);
                else
                    tasks.AddRange(newTasks);
            }
            else
                tasks.AddRange(newTasks);
        }

        public void AddTask(AITask task)
        {
            source.OnAddTask(task);
            AddTasks(new List<AITask>() { task });
        }

        public void InterruptTask(AITask task)
        {
            // Puts the task at the front and discards the cached path so the next TravelTo plans
            // afresh; the displaced task keeps its started state and will not run OnStart again.
            source.OnAddTask(task);
            tasks.Insert(0, task);
            travelPath.Clear();
        }

        public bool HasTask<T>()
        {
            return tasks.OfType<T>().Count() > 0;
        }

        // This might not be true if the path falls into unpathable locations
        public bool IsTraveling { get { return travelPath.Any(); } }

        public bool CanBeInterrupted()
        {
            // Only an empty queue, or a head task whose command is TravelTo or Wait, may be
            // interrupted.
            return tasks.Count == 0 || tasks[0].command == AICommand.TravelTo || tasks[0].command == AICommand.Wait;
        }

        public Location GetCurrentDestination()
        {
            var task = tasks.FirstOrDefault();
            // Returns the head task's target only when that task's command is TravelTo.
            if (task != null && task.command == AICommand.TravelTo)
            {
                return task.target;
            }

            return null;
        }

        public TravelState TravelTo(Location target, bool canEnterTowns = false)
        {
            var state = TravelToInternal(target, canEnterTowns);

            // Clears the path on arrival or failure so the next call plans a new route.
            if (state.IsOneOf(TravelState.Arrived, TravelState.UnableToReach))
                travelPath.Clear();

            return state;
        }

        /// <summary>
        /// Each call moves the source by at most one tile; for example, a cached path of three
        /// tiles gives EnRoute, EnRoute and Arrived over three calls.
        /// </summary>
        TravelState TravelToInternal(Location target, bool canEnterTowns = false)
        {
            // If going nowhere, then fail
            if (target == null) 
            {
                DLogger.Error(67, "Tried to travel to a nonexistent target location.", ProcessTag.LocationCreation);
                return TravelState.UnableToReach;
            }

            // If coming from nowhere, then fail
            if (CurrentLocation == null)
            {
                DLogger.Error(768, "Tried to come from from a nonexistent location.", ErrorSeverity.Low, ProcessTag.LocationCreation);
                return TravelState.UnableToReach;
            }

            // If the path is empty, generate a new path
            if (travelPath.IsEmpty())
            {
                // Sometimes a character will be sent to the same location they're already in
                // Like fetching something and returning back to the chest
                if (CurrentLocation.IsSameHex(target))
                {
                    source.Visit(target);
                    return TravelState.Arrived;
                }

                // Water tiles are always avoided, and town safe zones are avoided unless
                // canEnterTowns is true.
                var rules = new List<AStarRules>();
                // Generate a new path
                rules.Add(new AStarRulesHexPathingIgnoreWaterTiles());
                if (!canEnterTowns)
                    rules.Add(new AStarRulesHexPathingIgnoreTownSafeZones());

                travelPath = Game.Instance.world.FindPath(CurrentLocation, target, rules.ToArray());

                // Something went wrong, fail
                if (travelPath == null)
                {
                    // An empty list replaces null so that later IsEmpty and Any calls act on a
                    // list.
                    travelPath = new List<Location>();
                    return TravelState.UnableToReach;
                }

                if (travelPath.IsEmpty())
                {
                    //If there was an issue generating the path abort.
                    DLogger.Error(854, $"Generated an empty path from {CurrentLocation} to {target}.", ErrorSeverity.Low, ProcessTag.Pathfinding);
                    return TravelState.UnableToReach;          
                }
            }

            // If the characters can't enter towns, then don't let them.
            if (!canEnterTowns)
            {
                // Checked on every call, including on a cached path, so a path with any tile
                // inside a safe zone stops the trip.
                var safezone = Game.Instance.world.GetTownSafeZone();
                // Some path tiles are headed into a town. The route is blocked. Fail and they will try again later.
                if (travelPath.Intersect(safezone).Any())
                    return TravelState.UnableToReach;
            }

            Location nextMove = travelPath.First();
            source.Visit(nextMove);
            travelPath.Remove(nextMove);

            if (travelPath.Count == 0)
                return TravelState.Arrived;

            return TravelState.EnRoute;
        }

        public void Remove()
        {
            // Clears all work before telling the source it was removed.
            FullStop();
            source.OnRemoved();
        }

        public void FullStop()
        {
            tasks.Clear();
            travelPath.Clear();
        }

        public string Output()
        {
            var st = "";
            st += $"\n\t\t\tTasks: {tasks.Count}";
            foreach (var t in tasks)
                st += $"\n\t\t\t\t{t}";

            st += $"\n\t\t\tTravel Path: {travelPath.Count}";
            foreach (var t in travelPath)
                st += $"\n\t\t\t\t{t}";
            return st;
        }

        #region Saving/Loading
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var dr = new DataRow();
            GameSaveSystem.SaveRow(dr, this);

            // The path and the tasks are stored as id lists, alongside isSkipped and the source's
            // id.
            dr.travelPathIDs.ToID(travelPath);
            dr.tasksIDs.ToID(tasks);
            dr.isSkipped = isSkipped;
            dr.source = source?.CreateDataRow() ?? 0;

            return dr.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            DataRow dr = row as DataRow;
            // Appends to the empty lists the field initializers created, keeping the saved order.
            foreach (ulong id in dr.travelPathIDs)
                travelPath.Add(GameSaveSystem.GetById(id) as Location);

            foreach (ulong id in dr.tasksIDs)
                tasks.Add(GameSaveSystem.GetById(id) as AITask);

            source = GameSaveSystem.GetById(dr.source) as ITraveler;
        }

        public class DataRow : BaseDataRow
        {
            public List<ulong> travelPathIDs = new List<ulong>();
            public bool isSkipped;
            public List<ulong> tasksIDs = new List<ulong>();
            public ulong source;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Returns an empty component; the path, tasks and source are filled in later by
                // FillReference.
                var c = new TravelComponent();

                return c;
            }
        }
        #endregion
    }
}
