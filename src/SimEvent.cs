/*
 * Defines simulation events that change an entity's stats, are filtered by tags, prerequisites and
 * subtype checks, and can leave a historical record. Events are built by chaining builder calls.
 * Most of these return this, but MakeRandom, the death, action, cost and threshold builders return
 * a new subclass instance built through the copy constructor, so callers must keep the returned
 * object. Process applies the modifications, runs the subclass hook, then, when a record exists,
 * reports it and adds it to history. Saving goes through nested DataRow classes that each Extract
 * back into their own event type; the historical record is linked by id later in FillReference.
 */
namespace Archmage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Defiance;
    using Defiance.ObjectDataAccess;
    using Defiance.SaveSystem;

    public class SimEvent : ITextGenContext, ISaveable
    {
        /// <summary>
        /// Used by ToString and the save row, and shown in the conversion error messages; it is not
        /// part of applicability checks.
        /// </summary>
        public string name;
        /// <summary>
        /// Matched against the entity's required tags in IsApplicable. AddTags lowercases what it
        /// adds, but AddStatModification adds the stat name as given.
        /// </summary>
        public List<string> tags = new List<string>();
        /// <summary>
        /// Applied in list order by Process before OnProcess runs.
        /// </summary>
        public List<StatModification> modifications = new List<StatModification>();

        public List<Prerequisite> prerequisites = new List<Prerequisite>();

        /// <summary>
        /// Null until a builder such as AddFloatyText or SetImportance creates it lazily. While it
        /// is null, Process applies modifications but records and reports nothing.
        /// </summary>
        public HistoricalRecord historicalRecord;

        public SimEvent()
        {
        }

        /// <summary>
        /// Copies references, not contents: the tags, modifications and prerequisites lists and the
        /// record are the same objects as the source's. Adding a tag to either event therefore
        /// shows up on both.
        /// </summary>
        public SimEvent(SimEvent source)
        {
            this.name = source.name;
            this.tags = source.tags;
            this.historicalRecord = source.historicalRecord;
            this.modifications = source.modifications;
            this.prerequisites = source.prerequisites;
        }

        /// <summary>
        /// The checks run in order and stop at the first failure: tags first, then every
        /// prerequisite, then the subclass hook. For example, a ThresholdEvent whose tags pass but
        /// whose prerequisite wants gold &gt;= 5 on an entity with 3 fails before its thresholds
        /// are read.
        /// </summary>
        public bool IsApplicable(ISimulatable entity)
        {
            var requiredTags = entity.GetRequiredTags();
            if (!this.tags.ContainsAll(requiredTags))
            {
                return false;
            }

            // All() over an empty prerequisites list yields true, so an event with no
            // prerequisites passes this step.
            if (!this.prerequisites.All(x => x.IsMet(entity)))
            {
                return false;
            }

            if (!this.IsApplicableInternal(entity))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hook for subclasses; the base event adds no condition beyond tags and prerequisites.
        /// </summary>
        public virtual bool IsApplicableInternal(ISimulatable entity)
        {
            return true;
        }

        /// <summary>
        /// Maps a time scale to a tag string. Any enum value not listed, including one added later,
        /// falls back to "anytime".
        /// </summary>
        public string GetTimeFrameTag(SimTimeScale timeScale)
        {
            switch (timeScale)
            {
                case SimTimeScale.Generations:
                    return "generational";
                case SimTimeScale.Years:
                    return "yearly";
                case SimTimeScale.Months:
                    return "monthly";
                case SimTimeScale.Days:
                    return "daily";
                case SimTimeScale.Hours:
                    return "hourly";
                default:
                    return "anytime";
            }
        }

        /// <summary>
        /// Order matters: stat changes land before OnProcess, so the hook sees the updated values.
        /// The record check comes after the hook, so a record that OnProcess creates (as the town
        /// subclasses do through AddQuickSummary) is still reported.
        /// </summary>
        public void Process(ISimulatable entity, WorldDate date)
        {
            foreach (var modification in this.modifications)
            {
                modification.Apply(entity);
            }

            this.OnProcess(entity, date);

            if (this.historicalRecord != null)
            {
                // The floaty text is substituted into a local for reporting only; the template
                // stored on the record is left as it was.
                var floatyText = historicalRecord.floatyTextSummary;
                floatyText = TextGen.Instance.Replace(floatyText, historicalRecord.altFloatyTextSummary, entity, this);
                // The same record object is reused each time this event is processed, so entity
                // and date are overwritten with the latest call's values.
                historicalRecord.entity = entity;
                historicalRecord.date = date;
                // The event itself, not a copy, goes into the game history and the entity's
                // history, so later changes to this instance are visible there.
                Game.Instance.history.Add(this);
                entity.RecordInHistory(this);
                Simulation.Instance.Report(floatyText, entity, this.historicalRecord.importance);
            }
        }

        public virtual void OnProcess(ISimulatable entity, WorldDate date)
        {
        }

        /// <summary>
        /// Dispatches through the virtual method below, so each subclass picks its own
        /// CalendarEvent type; a null event throws here because the method is called on it.
        /// </summary>
        public static implicit operator CalendarEvent(SimEvent ev)
        {
            return ev.ConvertToCalendarEventImplicitly();
        }

        protected virtual CalendarEvent ConvertToCalendarEventImplicitly()
        {
            return new CalendarEventPast(this);
        }

        public override string ToString()
        {
            if (this.name.IsEmpty())
            {
                return "Empty Event";
            }

            return $"Event: {this.name}";
        }

        /// <summary>
        /// Plain factory: only the name is set, with no tags, modifications or record.
        /// </summary>
        public static SimEvent Create(string name)
        {
            return new SimEvent { name = name };
        }

        public static SimEvent CreateInterstitual(string name)
        {
            // Returns an InterstitualEvent tagged "random", not the SimEvent that Create built.
            return Create(name).MakeRandom();
        }

        public SimEvent MakeRandom()
        {
            // The new event is built from this one, so with a SimEvent-style copy it shares this
            // event's lists; the "random" tag then lands in a shared list as well.
            var interstitalEvent = new InterstitualEvent(this);
            interstitalEvent.AddTags("random");
            return interstitalEvent;
        }

        /// <summary>
        /// The death and zone tags and the floaty text go on the new event; a record that existed
        /// before the call is shared with this event, so its floaty text changes as well.
        /// </summary>
        private SimEvent MakeDeathEvent(bool diedInsideTown)
        {
            // The zone choice becomes one of two tags, so the two public wrappers differ only in
            // that tag.
            var zone = diedInsideTown ? "inside-town" : "outside-town";

            var deathEvent = new DeathEvent(this);
            deathEvent.AddTags("death");
            deathEvent.AddTags(zone);
            deathEvent.AddFloatyText("[name] died.");
            return deathEvent;
        }

        public SimEvent MakeDeathEventInsideTown()
        {
            return this.MakeDeathEvent(true);
        }

        public SimEvent MakeDeathEventOutsideTown()
        {
            return this.MakeDeathEvent(false);
        }

        /// <summary>
        /// Returns a new HistAction; this event is left as it was. When the source is a
        /// ThresholdEvent, error 760 is logged but the conversion still goes ahead.
        /// </summary>
        public SimEvent MakeAction()
        {
            var action = new HistAction(this);
            if (this is ThresholdEvent)
            {
                global::Defiance.DLogger.Error(760, $"Converted {this.name} from a threshold event to a cost event, losing the threshold data.", global::Defiance.ErrorSeverity.Error, global::Defiance.ProcessTag.TextGeneration);
            }

            return action;
        }

        /// <summary>
        /// Every tag is lowercased before it is added, and duplicates are not filtered. Example:
        /// AddTags("Death", "Inside-Town") appends "death" and "inside-town".
        /// </summary>
        public SimEvent AddTags(string tag, params string[] tags)
        {
            var strings = new List<string> { tag };
            strings.AddRange(tags);
            this.tags.AddRange(strings.Select(x => x.ToLower()));
            return this;
        }

        /// <summary>
        /// The stat name also becomes a tag as given, without lowercasing, so the event matches
        /// entities that require that stat's tag.
        /// </summary>
        public SimEvent AddStatModification(string stat, int value)
        {
            this.modifications.Add(new StatModification { stat = stat, value = value });
            this.tags.Add(stat);
            return this;
        }

        public SimEvent AddBlackboardStatModification(string stat, int value)
        {
            this.modifications.Add(new BlackboardStatModification { stat = stat, value = value });
            this.tags.Add(stat);
            return this;
        }

        /// <summary>
        /// Resets set the stat to 0 when applied. Unlike the modification builders, they add no
        /// tag.
        /// </summary>
        public SimEvent AddStatReset(string stat)
        {
            this.modifications.Add(new StatReset { stat = stat, value = 0 });
            return this;
        }

        public SimEvent AddBlackboardStatReset(string stat)
        {
            this.modifications.Add(new BlackboardStatReset { stat = stat, value = 0 });
            return this;
        }

        /// <summary>
        /// The cost goes on a new HistAction, not on this event, and the caller must use the return
        /// value. Error 761 is logged when a ThresholdEvent is converted.
        /// </summary>
        public SimEvent AddCost(string stat, int value)
        {
            var actEvent = new HistAction(this);
            if (this is ThresholdEvent)
            {
                global::Defiance.DLogger.Error(761, $"Converted {this.name} from a threshold event to a cost event, losing the threshold data.", global::Defiance.ErrorSeverity.Error, global::Defiance.ProcessTag.TextGeneration);
            }

            actEvent.costs.Add(new StatCost { stat = stat, value = value });
            return actEvent;
        }

        /// <summary>
        /// Same as AddCost, with a blackboard cost and error code 762.
        /// </summary>
        public SimEvent AddBlackboardStatCost(string stat, int value)
        {
            var actEvent = new HistAction(this);
            if (this is ThresholdEvent)
            {
                global::Defiance.DLogger.Error(762, $"Converted {this.name} from a threshold event to a cost event, losing the threshold data.", global::Defiance.ErrorSeverity.Error, global::Defiance.ProcessTag.TextGeneration);
            }

            actEvent.costs.Add(new BlackboardStatCost { stat = stat, value = value });
            return actEvent;
        }

        /// <summary>
        /// Returns a new ThresholdEvent holding the threshold. When the source is a HistAction,
        /// error 763 is logged and the conversion still happens.
        /// </summary>
        public SimEvent AddThreshold(string stat, int value)
        {
            var thresholdEvent = new ThresholdEvent(this);
            if (this is HistAction)
            {
                global::Defiance.DLogger.Error(763, $"Converted {this.name} from a cost event to a threshold event, losing the cost data.", global::Defiance.ErrorSeverity.Error, global::Defiance.ProcessTag.TextGeneration);
            }

            thresholdEvent.thresholds.Add(new Threshold { stat = stat, value = value });
            return thresholdEvent;
        }

        /// <summary>
        /// Blackboard version of AddThreshold; the error code is 764.
        /// </summary>
        public SimEvent AddBlackboardThreshold(string stat, int value)
        {
            var thresholdEvent = new ThresholdEvent(this);
            if (this is HistAction)
            {
                global::Defiance.DLogger.Error(764, $"Converted {this.name} from a cost event to a threshold event, losing the cost data.", global::Defiance.ErrorSeverity.Error, global::Defiance.ProcessTag.TextGeneration);
            }

            thresholdEvent.thresholds.Add(new BlackboardThreshold { stat = stat, value = value });
            return thresholdEvent;
        }

        /// <summary>
        /// Prerequisite is met when the stat is at least value. It stays on this event, unlike
        /// costs and thresholds.
        /// </summary>
        public SimEvent AddPrerequisite(string stat, int value)
        {
            this.prerequisites.Add(new Prerequisite { stat = stat, value = value });
            return this;
        }

        public SimEvent AddBlackboardPrerequisite(string stat, int value)
        {
            this.prerequisites.Add(new BlackboardPrerequisite { stat = stat, value = value });
            return this;
        }

        /// <summary>
        /// Sets all three texts at once; each call creates the record on first need.
        /// </summary>
        public SimEvent AddHistoricalEvent(string floatyText, string quickSummary, string fullSummary)
        {
            this.AddFloatyText(floatyText);
            this.AddQuickSummary(quickSummary);
            this.AddFullSummary(fullSummary);
            return this;
        }

        /// <summary>
        /// Creates the record on first use; later calls overwrite only the floaty text and keep the
        /// other fields.
        /// </summary>
        public SimEvent AddFloatyText(string summary)
        {
            if (this.historicalRecord == null)
            {
                this.historicalRecord = new HistoricalRecord();
            }

            this.historicalRecord.floatyTextSummary = summary;
            return this;
        }

        public SimEvent AddQuickSummary(string summary)
        {
            if (this.historicalRecord == null)
            {
                this.historicalRecord = new HistoricalRecord();
            }

            this.historicalRecord.quickSummary = summary;
            return this;
        }

        public SimEvent AddFullSummary(string summary)
        {
            if (this.historicalRecord == null)
            {
                this.historicalRecord = new HistoricalRecord();
            }

            this.historicalRecord.fullSummary = summary;
            return this;
        }

        public SimEvent SetName(string name)
        {
            this.name = name;
            return this;
        }

        /// <summary>
        /// Process overwrites this date with the processing date when the event runs.
        /// </summary>
        public SimEvent SetDate(WorldDate date)
        {
            if (this.historicalRecord == null)
            {
                this.historicalRecord = new HistoricalRecord();
            }

            this.historicalRecord.date = date;
            return this;
        }

        public SimEvent SetImportance(int importance)
        {
            if (this.historicalRecord == null)
            {
                this.historicalRecord = new HistoricalRecord();
            }

            this.historicalRecord.importance = importance;
            return this;
        }

        /// <summary>
        /// A fresh one-element list is built on each access, so changing it does not affect the
        /// event.
        /// </summary>
        public List<string> ContextTags => new List<string> { "event" };

        /// <summary>
        /// Prefers an event already in game history. When the history gives no result, it picks
        /// from the hardcoded events the simulation generates on demand.
        /// </summary>
        public static ITextGenContext GetRandom()
        {
            var result = Game.Instance.history.ChooseOne<SimEvent>();
            if (result == null)
            {
                result = Simulation.Instance.GeneratedHardcodedEventsJIT().ChooseOne<SimEvent>();
            }

            return result;
        }

        /// <summary>
        /// Returns the existing row id when this object was already saved in the current pass, so
        /// shared events are written once. The row is saved before SetBaseSimEventRow recurses into
        /// the historical record.
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new SimEventDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseSimEventRow(this);
            return row.id;
        }

        /// <summary>
        /// Runs after Extract: the record is resolved from the stored id here, because Extract
        /// copies only the name and the lists.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            var simEventRow = row as SimEventDataRow;
            this.historicalRecord = GameSaveSystem.GetById(simEventRow.historicalRecord) as HistoricalRecord;
        }

        public class SimEventDataRow : BaseDataRow
        {
            public SimEventDataRow()
            {
                // Each new row takes the next save id at construction, so ids follow the order
                // rows are created.
                this.id = GameSaveSystem.GetNextId();
                // The type name is stored so the loader can tell which row class, and thus which
                // event type, to rebuild.
                this.rowType = typeof(SimEventDataRow).ToString();
            }

            /// <summary>
            /// Save id of the historical record row; 0 is written when the event has no record.
            /// </summary>
            public ulong historicalRecord;
            public string name;
            public List<string> tags = new List<string>();
            public List<StatModification> modifications = new List<StatModification>();

            public List<Prerequisite> prerequisites = new List<Prerequisite>();

            public override ISaveable Extract()
            {
                // The base row always rebuilds a plain SimEvent; subclass rows override Extract to
                // rebuild their own type.
                var simEvent = new SimEvent();
                SetBaseSimEvent(simEvent);
                return simEvent;
            }

            /// <summary>
            /// Lists are passed by reference, so the event and the row share them after loading.
            /// </summary>
            public virtual void SetBaseSimEvent(SimEvent simEvent)
            {
                simEvent.name = this.name;
                simEvent.tags = this.tags;
                simEvent.modifications = this.modifications;
                simEvent.prerequisites = this.prerequisites;
            }

            public virtual void SetBaseSimEventRow(SimEvent simEvent)
            {
                this.name = simEvent.name;
                this.tags = simEvent.tags;
                this.modifications = simEvent.modifications;
                this.prerequisites = simEvent.prerequisites;
                // Saving the event also saves its record and stores the returned id.
                historicalRecord = simEvent.historicalRecord?.CreateDataRow() ?? 0;
            }
        }
    }

    public class StatOperation
    {
        /// <summary>
        /// Key used to read and write the entity's object data or blackboard entry.
        /// </summary>
        public string stat = "";

        public int value;
    }

    public class StatModification : StatOperation
    {
        /// <summary>
        /// Adds value to the stat, so a negative value lowers it. Example: a stat of 5 with value
        /// -2 becomes 3.
        /// </summary>
        public virtual void Apply(ISimulatable entity)
        {
            var property = entity.GetObjectData<int>(this.stat);
            entity.SetObjectData(this.stat, property + this.value);
        }
    }

    public class StatReset : StatModification
    {
        public override void Apply(ISimulatable entity)
        {
            // Sets the stat to value instead of adding; AddStatReset always uses 0.
            entity.SetObjectData(this.stat, this.value);
        }
    }

    public class StatCost : StatModification
    {
        /// <summary>
        /// True when the stat is at least value. Example: a stat of 5 with a cost of 5 passes, and
        /// one of 6 fails. Apply is inherited and adds value to the stat.
        /// </summary>
        public virtual bool CanApply(ISimulatable entity)
        {
            var property = entity.GetObjectData<int>(this.stat);
            return property >= this.value;
        }
    }

    public class Threshold : StatOperation
    {
        /// <summary>
        /// Same at-least test as Prerequisite; ThresholdEvent requires every threshold to pass.
        /// </summary>
        public virtual bool HasHitThreshold(ISimulatable entity)
        {
            var property = entity.GetObjectData<int>(this.stat);
            return property >= value;
        }
    }

    public class Prerequisite : StatOperation
    {
        public virtual bool IsMet(ISimulatable entity)
        {
            var property = entity.GetObjectData<int>(this.stat);
            return property >= value;
        }
    }

    // Blackboard Modifications

    public class BlackboardStatModification : StatModification
    {
        public override void Apply(ISimulatable entity)
        {
            // A missing key starts at value, so the result equals adding to zero. Example: no
            // entry plus 3 gives 3, and an entry of 2 plus 3 gives 5.
            if (entity.StatBlackboard.ContainsKey(this.stat))
            {
                entity.StatBlackboard[this.stat] += this.value;
            }
            else
            {
                entity.StatBlackboard[this.stat] = this.value;
            }
        }
    }

    public class BlackboardStatReset : StatReset
    {
        public override void Apply(ISimulatable entity)
        {
            // Creates or overwrites the blackboard entry without reading it first.
            entity.StatBlackboard[this.stat] = this.value;
        }
    }

    public class BlackboardStatCost : StatCost
    {
        public override bool CanApply(ISimulatable entity)
        {
            // A missing blackboard entry counts as unaffordable, even for a cost of 0 or less.
            if (!entity.StatBlackboard.ContainsKey(this.stat))
            {
                return false;
            }

            return entity.StatBlackboard[this.stat] >= this.value;
        }

        /// <summary>
        /// Same adding rule as BlackboardStatModification: a missing key starts at value.
        /// </summary>
        public override void Apply(ISimulatable entity)
        {
            if (entity.StatBlackboard.ContainsKey(this.stat))
            {
                entity.StatBlackboard[this.stat] += this.value;
            }
            else
            {
                entity.StatBlackboard[this.stat] = this.value;
            }
        }
    }

    public class BlackboardThreshold : Threshold
    {
        public override bool HasHitThreshold(ISimulatable entity)
        {
            // A missing blackboard entry means the threshold has not been hit, whatever its value.
            if (!entity.StatBlackboard.ContainsKey(this.stat))
            {
                return false;
            }

            return entity.StatBlackboard[this.stat] >= value;
        }
    }

    public class BlackboardPrerequisite : Prerequisite
    {
        public override bool IsMet(ISimulatable entity)
        {
            // A missing blackboard entry fails the prerequisite even when value is 0 or negative.
            if (!entity.StatBlackboard.ContainsKey(this.stat))
            {
                return false;
            }

            return entity.StatBlackboard[this.stat] >= value;
        }
    }

    // SimEvent

    public class ThresholdEvent : SimEvent
    {
        /// <summary>
        /// Parameterless constructor used only by DataRow.Extract; the copy constructor is the one
        /// the builders use.
        /// </summary>
        [ForSerializationOnly]
        private ThresholdEvent()
        {
        }

        public ThresholdEvent(SimEvent source) : base(source)
        {
        }

        /// <summary>
        /// Every threshold must pass for the event to be applicable; an empty list passes, because
        /// All() on no items yields true.
        /// </summary>
        public List<Threshold> thresholds = new List<Threshold>();

        public override bool IsApplicableInternal(ISimulatable entity)
        {
            return this.thresholds.All(x => x.HasHitThreshold(entity));
        }

        /// <summary>
        /// Same save pattern as the base class, but it writes a DataRow so that loading rebuilds a
        /// ThresholdEvent.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseSimEventRow(this);
            return row.id;
        }

        public class DataRow : SimEventDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Rebuilds the base fields only, through SetBaseSimEvent; the thresholds list starts
            /// empty.
            /// </summary>
            public override ISaveable Extract()
            {
                var thresholdEvent = new ThresholdEvent();
                SetBaseSimEvent(thresholdEvent);
                return thresholdEvent;
            }
        }
    }
}
