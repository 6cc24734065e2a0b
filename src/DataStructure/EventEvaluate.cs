/*
 * Evaluate node that names an event, by name or by alias, and decides whether a trigger hears a
 * given firing. The JSON constructor reads the name, the alias and a listening scope, resolves the
 * event through EventManager and parses the arguments. The event's own requirement check receives
 * those arguments, while the scope is tested separately against the source and owner contexts
 * through a static table of predicates.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Archmage.DataStructure
{
    /// <summary>
    /// An event has triggered this. The event in question will:
    /// - Answer the question "what type of value function is this and what is the alias type"
    /// - Answer the question "is this value funciton requirement for an event met"
    /// </summary>
    public class EventEvaluate : Evaluate {
        public EventBase funcRef;
        public string listenOn;

        /// <summary>
        /// This maps each listenOn value to a predicate over the source context and the owner
        /// context; the three keys are filled once by the static constructor.
        /// </summary>
        private static Dictionary<string, Func<Context, Context, bool>> listeningTypes;

        static EventEvaluate() {
            listeningTypes = new Dictionary<string, Func<Context, Context, bool>>();
            listeningTypes.Add("Global", TestListeningToGlobal);
            listeningTypes.Add("Hierarchy", TestListeningToHierarchy);
            listeningTypes.Add("Instance", TestListeningToInstance);
        }

        private static bool TestListeningToGlobal(Context sourceContext, Context ownerContext) {
            return true;
        }

        /// <summary>
        /// With "Hierarchy", the event is heard only when the owner context is a child of the
        /// source context.
        /// </summary>
        private static bool TestListeningToHierarchy(Context sourceContext, Context ownerContext) {
            return ownerContext.IsChildOf(sourceContext);
        }

        /// <summary>
        /// With "Instance", the owner context must equal the source context as compared by ==.
        /// </summary>
        private static bool TestListeningToInstance(Context sourceContext, Context ownerContext) {
            return (sourceContext == ownerContext);
        }
        
        public EventEvaluate(Trigger trigger) : base(trigger) {
            
        }

        public EventEvaluate(JObject jObject, Trigger trigger) : base(jObject, trigger) {
            this.chosenFunctionAsText = (string) jObject["event"];
            this.chosenFunctionAliasAsText = (string) jObject["eventAlias"];
            // A missing "listenOn" defaults to "Hierarchy".
            this.listenOn = jObject.GetValue("listenOn")?.ToString() ?? "Hierarchy";
            ConnectToEvent();
            this.ParseArgs(jObject, trigger);
        }
        
        /// <summary>
        /// The name takes precedence over the alias. funcRef can still end up null when the lookup
        /// finds nothing, and the callers check for that.
        /// </summary>
        private void ConnectToEvent() {
            if (chosenFunctionAsText != null) {
                funcRef = EventManager.GetEvent(chosenFunctionAsText);
            }
            else if (chosenFunctionAliasAsText != null) {
                funcRef = EventManager.GetEventAlias(this.chosenFunctionAliasAsText);
            }
            else {
                throw DLogger.DLog(new System.Exception("No Event or Event Alias set for this EventEvaluate."));
            }

            chosenFunction = funcRef;
        }

        public async Task<bool> AreRequirementsMet(Context eventContext) {
            // The event is resolved lazily in case it was not connected at construction; if
            // neither a name nor an alias is set, ConnectToEvent throws here.
            if (funcRef == null) {
                ConnectToEvent();
            }

            if (funcRef == null) {
                if (chosenFunctionAsText != null) {
                    throw DLogger.DLog(new System.Exception($"No Event by name \"{this.chosenFunctionAsText}\" found."));
                }
                else if (chosenFunctionAliasAsText != null) {
                    throw DLogger.DLog(new System.Exception($"No Event Alias by name \"{this.chosenFunctionAliasAsText}\" found."));
                }
            }
            
            return await funcRef.AreRequirementsMet(this.args, eventContext).DLogMultithreadedExceptions();
        }
        
        public async Task<bool> IsListenedTo(Context sourceContext, Context ownerContext) {
            // A listenOn value other than the three registered keys makes the dictionary indexer
            // throw KeyNotFoundException.
            return listeningTypes[this.listenOn].Invoke(sourceContext, ownerContext);
        }
        
        public override async Task<Type> GetRefType(Context context) {
            return await funcRef.GetRealType(this.args, context);
        }
        
        public override void SerializeInternal(JObject jObject) {
            jObject.Add("event", this.funcRef.GetTypeName());
            // When the object was built from JSON, listenOn is never null, so the scope is always
            // written out.
            if (this.listenOn != null) {
                jObject.Add("listenOn", this.listenOn);
            }
        }

    }
}
