/*
 * Runs queued actions across several timelines. Sequencer keeps one Timeline per TimelineType,
 * each Timeline holds an ordered list of Chains, and each Chain holds ordered ISequence actions
 * that begin, execute and end in turn. Each call to Sequencer.Process walks the timelines,
 * Timeline.Process walks its chains, and Chain.Process runs actions until one is not yet done,
 * removing finished actions and emptied chains. Blocking flags come from the first pending action
 * of the first chain: a blocking chain holds back the later chains in its timeline, and a chain
 * that blocks all timelines stops the sequencer from processing any other timeline. Finished
 * actions are timestamped and recorded in a ten-entry history on each timeline, which the reports
 * read.
 */
using Archmage;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Defiance
{
    public static class Sequencer
    {
        public static void Process()
        {
            Timeline timeline = timelines.Values.FirstOrDefault();

            // Reset on every pass. Chain.Process increments it for each finished action, which
            // gives a per-pass order to actions that finish at the same Time.time.
            actionsCompletedThisTurn = 0;
            // When some timeline's first chain blocks all timelines, processing starts at that
            // timeline. After it runs, the walk stops if it still blocks; if it just finished, the
            // walk moves on to the timelines after it in enumeration order.
            if (Blocking) timeline = timelines.Values.FirstOrDefault(x => x.BlockingAllTimelines);

            while (timeline != null)
            {
                timeline.Process();

                if (timeline.BlockingAllTimelines)
                    break;
                
                timeline = GetNext(timeline);
            }
        }

        static Timeline GetNext(Timeline current)
        {
            if (current == null) return null;

            // The next timeline is the one after current in the dictionary's enumeration order. A
            // last timeline, or one not found, ends the walk with null.
            List<Timeline> sorted = timelines.Values.ToList();
            if (sorted.Any())
            {
                int index = sorted.IndexOf(current);
                if (index != -1 && index + 1 < sorted.Count)
                    return sorted[index + 1];
            }

            return null;
        }

        static Dictionary<TimelineType, Timeline> timelines = new Dictionary<TimelineType, Timeline>();
        public static int actionsCompletedThisTurn = 0;

        public static void AddChain(Chain chain, TimelineType type = TimelineType.Global)
        {
            // The timeline for a type is created on its first chain.
            if (!timelines.ContainsKey(type))
                timelines.Add(type, new Timeline(type));

            timelines[type].AddChain(chain);
        }

        public static void AddChain(System.Action action, string description, TimelineType type = TimelineType.Global)
        {
            // Wraps a single delegate as a one-action chain, so callers do not have to build an
            // ISequence themselves.
            Chain chain = new Chain
            {
                actions =
                {
                    new ActionDelegate(action, description, false)
                }
            };

            AddChain(chain, type);
        }

        public static void Clear()
        {
            // Drops every timeline along with its history, and the next AddChain recreates
            // whatever it needs.
            timelines.Clear();
        }

        public static void ClearTimeline(TimelineType type)
        {
            if (timelines.ContainsKey(type))
                timelines[type].Clear();
        }

        public static bool Blocking
        {
            get
            {
                return timelines.Values.Any(x => x.BlockingAllTimelines);
            }
        }

        public static bool IsBlocked(TimelineType type)
        {
            if (!timelines.ContainsKey(type)) return false;

            return timelines[type].Blocking;
        }

        public static bool IsTimelineEmpty(TimelineType type)
        {
            if (!timelines.ContainsKey(type)) return true;

            // A type that has never received a chain counts as empty.
            return timelines[type].chains.IsEmpty();
        }

        public static string GetReport(TimelineType type)
        {
            if (timelines.ContainsKey(type))
                return timelines[type].GetReport();
            return $"Timeline {type}: empty";
        }

        public static string GetReportAll()
        {
            string report = "All Timelines\n";
            foreach (Timeline timeline in timelines.Values)
            {
                foreach (Chain chain in timeline.chains)
                {
                    foreach (ISequence action in chain.actions)
                    {
                        report += $"\n\t{action}: {GetState(action)} [{action.timeline.type}]";
                    }
                }
            }

            // Merges all histories, newest first by Time.time and then by completion count. For
            // example, two actions finishing at 4.0 with counts 2 and 3 are listed with the
            // count-3 action first. Only ten are kept.
            List<ISequence> recent = timelines.Values.SelectMany(x => x.recentHistory).OrderByDescending(x => x.completeTime.Item1).ThenByDescending(x => x.completeTime.Item2).Take(10).ToList();
            
            report += "\n\nRecently Completed";
            foreach (ISequence action in recent)
            {
                report += $"\n\t[{action.timeline.type}] {action}";
            }

            return report;
        }
        
        public static string GetState(ISequence action)
        {
            // The order of checks matters: done outranks everything, and blocking all timelines is
            // reported before plain blocking.
            if (action.IsDone()) return "done";
            if (action.HasStarted && action.BlockingAllTimelines) return "blocking all timelines";
            if (action.HasStarted && action.Blocking) return "blocking";
            if (action.HasStarted) return "current";
            return "waiting";
        }


    }

    public class Timeline
    {
        public TimelineType type;

        public List<Chain> chains = new List<Chain>();
        public System.Collections.Generic.Queue<ISequence> recentHistory = new System.Collections.Generic.Queue<ISequence>();

        public Timeline()
        {

        }

        public Timeline(TimelineType type)
        {
            this.type = type;
        }

        public void Process()
        {
            List<Chain> cleanup = new List<Chain>();
            // When the timeline is blocking, its first chain is the blocking one, so the walk
            // starts there.
            Chain chain = Blocking ? chains.FirstOrDefault(x => x.Blocking) : chains.FirstOrDefault();

            while (chain != null)
            {
                chain.Process();

                // Finished chains are collected for removal. A pending blocking chain stops the
                // later chains, while a pending non-blocking chain lets the next chain run in the
                // same call.
                if (chain.Done)
                {
                    cleanup.Add(chain);
                }
                else if (chain.Blocking)
                {
                    break;
                }
                // dead chain, not done, not blocking, shouldn't happen
                // skip it

                chain = GetNext(chain);
            }

            // Removal waits until after the walk because GetNext finds the next chain by its index
            // in chains. Removing during the walk would shift the indices and skip a chain.
            foreach (Chain chain1 in cleanup)
            {
                chains.Remove(chain1);
            }
        }

        Chain GetNext(Chain current)
        {
            if (current == null) return null;

            if (chains.Any())
            {
                int index = chains.IndexOf(current);
                if (index != -1 && index + 1 < chains.Count)
                    return chains[index + 1];
            }

            return null;
        }

        public void AddChain(Chain chain)
        {
            chains.Add(chain);
            // Chain.Process records history through this back reference. Clearing HasStarted makes
            // re-added actions call Begin again.
            chain.timeline = this;

            foreach (ISequence action in chain.actions)
            {
                action.HasStarted = false;
                action.timeline = this;
            }
        }

        public void AddToHistory(ISequence action)
        {
            recentHistory.Enqueue(action);
            // The history holds at most ten actions, and the oldest is dropped first.
            if (recentHistory.Count > 10)
            {
                recentHistory.Dequeue();
            }
        }

        public void Clear()
        {
            chains.Clear();
            recentHistory.Clear();
        }
        
        public bool Blocking
        {
            get
            {
                // Only the first chain decides whether this timeline blocks.
                return chains.Any() && chains.First().Blocking;
            }
        }

        public bool BlockingAllTimelines
        {
            get
            {
                return chains.Any() && chains.First().BlockingAllTimelines;
            }
        }

        public string GetReport()
        {
            int count = chains.SelectMany(x => x.actions).Count();
            
            string report = $"Timeline: {type} [{count}]";
            foreach (Chain chain in chains)
            {
                foreach (ISequence action in chain.actions)
                {
                    report += $"\n\t{action}: {Sequencer.GetState(action)} [{action.timeline.type}]";
                }
            }

            report += "\n\nRecently Completed";
            // Reverse lists the newest completions first.
            foreach (ISequence action in recentHistory.Reverse())
            {
                report += $"\n\t[{action.timeline.type}] {action}";
            }

            return report;
        }
    }

    
    


    public class Chain
    {
        public Timeline timeline;
        public List<ISequence> actions = new List<ISequence>();

        public Chain()
        {

        }

        public Chain(params ISequence[] _actions)
        {
            actions.AddRange(_actions);
        }
        
        public bool Blocking
        {
            get
            {
                // A finished chain never blocks, and checking Done first keeps actions.First()
                // from running on an empty list.
                if (Done) return false;
                if (BlockingAllTimelines) return true;  // because if something is blocking all timelines, it's blocking the whole chain
                return actions.First().Blocking;
            }
        }
        public bool BlockingAllTimelines
        {
            get
            {
                if (Done) return false;

                return actions.First().BlockingAllTimelines;
            }
        }
        public bool Done
        {
            get
            {
                return actions.Count == 0;
            }
        }

        public void Process()
        {
            if (Done) return;

            List<ISequence> done = new List<ISequence>();

            //// some actions process in the same frame till finished
            //// once we find one that's not done, break so we don't skip any
            for (int i = 0; i < actions.Count; i++)
            {
                ISequence action = actions[i];
                (float time, float count) timeStamp = GetTimeStamp();

                // Begin and startTime happen only on the first pass that reaches this action.
                if (!action.HasStarted)
                {
                    action.Begin();
                    action.startTime = timeStamp;
                    action.HasStarted = true;
                }
                try
                {
                    action.Execute();
                    // An unfinished action stops the loop, so it runs again on the next call and
                    // the actions after it wait.
                    if (!action.IsDone()) break;
                }
                catch (System.Exception e)
                {
                    // The exception is logged and control falls through to End and removal, so a
                    // failing action is treated as finished instead of stalling the chain.
                    DLogger.Error(939, $"Action in Sequence Chain ran into an error and couldn't complete:\n{e}");
                }                

                action.End();
                action.completeTime = timeStamp;
                Sequencer.actionsCompletedThisTurn++;
                done.Add(action);
                timeline.AddToHistory(action);
            }

            // Removal happens after the loop because the loop walks actions by index.
            foreach (ISequence action in done)
            {
                actions.Remove(action);
            }            
        }

        /// <summary>
        /// Pairs Time.time with the count of actions finished so far in this pass, which orders
        /// actions that finish within the same frame.
        /// </summary>
        System.ValueTuple<float, float> GetTimeStamp()
        {
            (float time, float count) timeStamp;
            timeStamp.time = Time.time;
            timeStamp.count = Sequencer.actionsCompletedThisTurn;
            return timeStamp;
        }

        public override string ToString()
        {
            if (actions.Count > 1)
                return $"Chain: {actions.First()}...[{actions.Count}]";
            else if (actions.Count == 1)
                return $"Chain: {actions.First()}";
            else
                return $"Chain: empty";
        }
    }
    
}
