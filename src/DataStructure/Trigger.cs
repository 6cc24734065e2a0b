/*
 * Holds one trigger parsed from JSON: the events that can fire it, the boolean conditions that
 * must all hold, and the actions to run. Triggers built by the constructor act as templates. AddTo
 * copies one, binds the copy to an owner context, hooks it into each event's connectedTriggers and
 * registers it with TriggerManager as active. When an event occurs, AreEventRequirementsMet looks
 * for a matching listened event and AreConditionsMet gates the actions. OverwriteLogicOf swaps a
 * live copy's logic for a template's while keeping its owner and user variables, and Dispose
 * unhooks a trigger from its events.
 */
using System;
using Defiance;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Debug = Defiance.DLogger;

namespace Archmage.DataStructure
{
    public class Trigger
    {
        /// <summary>
        /// Identity that TriggerManager uses to register and look up templates, and to match active
        /// copies to their templates on refresh.
        /// </summary>
        public string guid;
        // By default, triggers of the same EventType are ordered linearly
        // Setting this to true will (try to) bypass that functionality
        public bool ignoreSequencing;
        
        /// <summary>
        /// Null on templates and set only on copies made by AddTo; TriggerToExecute checks it to
        /// skip actions once the owner is disposed.
        /// </summary>
        public Context ownerContext;

        public List<EventEvaluate> events = new List<EventEvaluate>();
        public List<EvaluateValue> conditions = new List<EvaluateValue>();
        public List<ActionEvaluate> actions = new List<ActionEvaluate>();
        
        public List<UserVariable> userVariables = new List<UserVariable>();
        
        
        /// <summary>
        /// Used only by AddTo, which fills every field through an object initializer.
        /// </summary>
        private Trigger() { }

        /// <summary>
        /// The JSON must hold events and actions, since a missing key makes ToObject run on null
        /// and throw; conditions may be absent, and ignoreSequencing defaults to false.
        /// </summary>
        public Trigger(JObject jObject)
        {
            guid = (string)jObject["guid"];
            ignoreSequencing = jObject["ignoreSequencing"]?.ToObject<bool>() ?? false;

            
            var eventsList = jObject["events"].ToObject<List<JObject>>();
            ParseEvents(eventsList);

            // parse this trigger's conditions
            var conditionsList = jObject["conditions"]?.ToObject<List<JObject>>();
            if (conditionsList != null)
                ParseConditions(conditionsList);

            // parse this trigger's actions
            
            var actionsList = jObject["actions"].ToObject<List<JObject>>();
            
            ParseActions(actionsList);
        }

        private void ParseEvents(List<JObject> jObject)
        {
            foreach (var evalJObject in jObject)
            {
                // The parser receives this trigger as well as the JSON. The first entry that is
                // not an EventEvaluate aborts the whole constructor, with earlier events already
                // added.
                var eval = EvaluateParser.ParseEval(evalJObject, this) as EventEvaluate;
                if (eval != null)
                {
                    events.Add(eval);
                }
                else
                {
                    throw new Exception(
                        $"Could not parse evaluate json to EventEvaluate. Json: {evalJObject}");
                }
            }
        }

        private void ParseConditions(List<JObject> jObject)
        {
            foreach (var evalJObject in jObject)
            {
                var eval = EvaluateParser.ParseEval(evalJObject, this) as EvaluateValue;
                if (eval != null)
                {
                    conditions.Add(eval);
                }
                else
                {
                    throw new Exception(
                        $"Could not parse evaluate json to EvaluateValue. Json: {evalJObject}");
                }
            }
        }

        private void ParseActions(List<JObject> jObject)
        {
            foreach (var evalJObject in jObject)
            {
                var eval = EvaluateParser.ParseEval(evalJObject, this) as ActionEvaluate;
                if (eval != null)
                {
                    actions.Add(eval);
                }
                else
                {
                    throw new Exception(
                        $"Could not parse evaluate json to ActionEvaluate. Json: {evalJObject}");
                }
            }
        }

        /// <summary>
        /// Returns true as soon as one event entry refers to eventToCompare, is listened to from
        /// sourceContext relative to ownerContext, and has its requirements met by eventContext.
        /// Entries for other events are skipped, and no match gives false.
        /// </summary>
        public async Task<bool> AreEventRequirementsMet(EventBase eventToCompare, Context sourceContext,
            Context eventContext)
        {
            foreach (var eventType in events)
            {
                if (eventType.funcRef != eventToCompare) continue;

                if (await eventType.IsListenedTo(sourceContext, ownerContext) == false) continue;

                if (await eventType.AreRequirementsMet(eventContext))
                    return true;
            }

            return false;
        }

        public async Task<bool> AreConditionsMet(Context context)
        {
            foreach (var evaluateValue in conditions)
            {
                // Every condition must produce a bool. The first false stops evaluation, so later
                // conditions never run, and an empty list passes.
                bool result = (bool)await evaluateValue.GetEvaluatedValue(context);

                if (!result)
                    return false;
            }

            // Assuming no condition is false, this should typically just return true
            return true;
        }

        /// <summary>
        /// Only unhooks from events; RemoveActiveTrigger calls this first and then removes the
        /// trigger from TriggerManager's active list.
        /// </summary>
        public void Dispose()
        {
            foreach (var eventEval in events)
            {
                if (eventEval.funcRef != null)
                    eventEval.funcRef.connectedTriggers.Remove(this);
            }
        }

        private void ConnectToEvents()
        {
            foreach (var eventEval in events)
            {
                // An unresolved event is fatal; the message names the text or alias that failed to
                // resolve, preferring the event name when both are set.
                if (eventEval.funcRef == null)
                {
                    if (eventEval.chosenFunctionAsText != null)
                        throw Debug.DLog(new Exception("Could not find an event named \"" + eventEval.chosenFunctionAsText + "\". Did you forget to register it, misspell the name, or mean to reference an eventAlias instead?"));
                    if (eventEval.chosenFunctionAliasAsText != null)
                        throw Debug.DLog(new Exception("Could not find an event alias named \"" + eventEval.chosenFunctionAliasAsText + "\". Did you forget to register it, misspell the name, or mean to reference an event instead?"));
                    throw Debug.DLog(new Exception("No event or event alias name was associated with this trigger."));
                }
                
                eventEval.funcRef.connectedTriggers.Add(this);
            }
        }

        public void AddTo(Context targetOwnerContext)
        {
            // The lists are new, but the evaluates inside them are the template's own objects, so
            // copies share parsed logic while each gets its own owner and connections.
            var result = new Trigger
            {
                guid = guid,
                ignoreSequencing = ignoreSequencing,
                events = new List<EventEvaluate>(events),
                conditions = new List<EvaluateValue>(conditions),
                actions = new List<ActionEvaluate>(actions),
                userVariables = new List<UserVariable>(userVariables),
                ownerContext = targetOwnerContext
            };
            
            result.ConnectToEvents();

            TriggerManager.AddActiveTrigger(result);
        }

        public void OverwriteLogicOf(Trigger target)
        {
            // Unhooking first matters: ConnectToEvents below adds the target to the new events,
            // and without Dispose it would stay connected to the old ones too.
            target.Dispose();
            
            // Overwrite logic, but not uservariables
            target.guid = guid;
            target.ignoreSequencing = ignoreSequencing;
            target.events = new List<EventEvaluate>(events);
            target.conditions = new List<EvaluateValue>(conditions);
            target.actions = new List<ActionEvaluate>(actions);
            
            target.ConnectToEvents();
        }

        public JObject Serialize()
        {
            JObject triggerJson = new JObject();

            triggerJson.Add("guid", guid);
            // ignoreSequencing is written only when true, so a default trigger serializes without
            // that key.
            if (ignoreSequencing)
                triggerJson.Add("ignoreTriggerOrder", ignoreSequencing);

            var events = new List<JObject>();
            
            foreach(var eventEval in this.events)
            {
                events.Add(eventEval.Serialize());
            }
            
            triggerJson.Add("events", JToken.FromObject(events));

            var conditions = new List<JObject>();
            
            foreach(var condition in this.conditions)
            {
                conditions.Add(condition.Serialize());
            }
            
            triggerJson.Add("conditions", JToken.FromObject(conditions));
            
            var actions = new List<JObject>();
            
            foreach(var action in this.actions)
            {
                actions.Add(action.Serialize());
            }
            
            triggerJson.Add("actions", JToken.FromObject(actions));
            
            return triggerJson;
        }

        public override string ToString()
        {
            return $"{guid} (on {ownerContext}) (Events: {events.Count}) (Conditions: {conditions.Count}) (Actions: {actions.Count})";
        }
    }
}
