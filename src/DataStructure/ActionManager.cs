/*
 * A static registry of actions and action aliases, each kept twice: a list in registration order
 * for enumeration, and a dictionary keyed by GetTypeName for lookup by the names stored in
 * serialized steps. Registering a name again replaces the old entry in both, and Dispose empties
 * all four collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Archmage.DataStructure
{
    public static class ActionManager
    {
        private static List<ActionBase> availableActions = new List<ActionBase>();
        private static Dictionary<string, ActionBase> availableActionsById = new Dictionary<string, ActionBase>();
        private static List<ActionBase> availableActionAliases = new List<ActionBase>();
        private static Dictionary<string, ActionBase> availableActionAliasesById = new Dictionary<string, ActionBase>();

        public static void Register<T>() where T : ActionBase, new()
        {
            var action = new T();
            string typeName = action.GetTypeName();
            // On a repeated name the old instance is dropped from the list and the new one
            // appended at the end, so list order follows the latest registration of each name.
            availableActionsById.TryGetValue(typeName, out var existingAction);

            if (existingAction != null)
            {
                availableActions.Remove(existingAction);
            }

            availableActions.Add(action);
            availableActionsById[typeName] = action;
        }

        internal static void RegisterAlias(ActionAlias action)
        {
            string typeName = action.GetTypeName();
            availableActionAliasesById.TryGetValue(typeName, out var existingAction);

            if (existingAction != null)
            {
                availableActionAliases.Remove(existingAction);
            }

            availableActionAliases.Add(action);
            availableActionAliasesById[typeName] = action;
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing; ActionEvaluate turns that into its
        /// own error.
        /// </summary>
        public static ActionBase GetAction(string id)
        {
            availableActionsById.TryGetValue(id, out var value);
            return value;
        }

        public static ActionBase GetActionAlias(string id)
        {
            availableActionAliasesById.TryGetValue(id, out var value);
            return value;
        }

        /// <summary>
        /// Returns a copy, so callers can change the result without touching the registry; aliases
        /// are not included.
        /// </summary>
        public static List<ActionBase> GetAllActions()
        {
            return new List<ActionBase>(availableActions);
        }

        public static List<Evaluate> GetEvaluatesByType(Type type)
        {
            if (type == typeof(ActionEvaluate))
            {
                return availableActions.Cast<Evaluate>().ToList();
            }

            throw new NotImplementedException();
        }

        public static void Dispose()
        {
            availableActions.Clear();
            availableActionsById.Clear();
            availableActionAliases.Clear();
            availableActionAliasesById.Clear();
        }

        public static List<JObject> GetAllActionData()
        {
            var availableActions = new List<JObject>();

            // Qualified with the class name because the local list shadows the static field of the
            // same name.
            foreach (var actionBase in ActionManager.availableActions)
            {
                var jObject = actionBase.Serialize();
                availableActions.Add(jObject);
            }

            return availableActions;
        }
    }
}
