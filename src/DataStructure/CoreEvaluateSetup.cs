/*
 * Fills the value function and action registries with the built-in steps through one Initialize
 * call. Each Register call creates an instance of the type and files it under the name it reports.
 * For actions, a repeated name replaces the earlier entry, so calling Initialize again refreshes
 * the actions rather than duplicating them. The order of the action calls is also the order in
 * which GetAllActions and GetAllActionData list them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Archmage.DataStructure
{
    public static class CoreEvaluateSetup
    {
        /// <summary>
        /// Value functions are registered before actions; ActionManager.Dispose empties the action
        /// side so that Initialize can fill it again.
        /// </summary>
        public static void Initialize()
        {
            InitializeEvents();
            InitializeValueFunctions();
            InitializeActions();
        }

        private static void InitializeEvents()
        {
        }

        private static void InitializeValueFunctions()
        {
            // The target entries come first. Context stores values in slots keyed by such types,
            // and the loop and thread actions use the loop index, loop item and context threads
            // slots.
            ValueFunctionManager.Register<ValueFunctionTargetArgs>();
            // ForLoop sets only the index, while ForEach sets both the index and the item, each in
            // one child context named "loop".
            ValueFunctionManager.Register<ValueFunctionTargetLoopIndex>();
            ValueFunctionManager.Register<ValueFunctionTargetLoopItem>();
            // This is the slot where RunActionsOnSeparateThread keeps its list of started tasks.
            ValueFunctionManager.Register<ValueFunctionTargetContextThreads>();
            ValueFunctionManager.Register<ValueFunctionTargetTemplate>();
            ValueFunctionManager.Register<ValueFunctionMyTemplate>();
            ValueFunctionManager.Register<ValueFunctionIsEqual>();
            ValueFunctionManager.Register<ValueFunctionIsAnyTrue>();
            ValueFunctionManager.Register<ValueFunctionAreAllTrue>();
            ValueFunctionManager.Register<ValueFunctionInstanceExists>();
            ValueFunctionManager.Register<ValueFunctionChance>();
            ValueFunctionManager.Register<ValueFunctionGetMin>();
            ValueFunctionManager.Register<ValueFunctionNotEqual>();
            ValueFunctionManager.Register<ValueFunctionGetIntPlusInt>();
            ValueFunctionManager.Register<ValueFunctionGetRandomIntWithinRange>();
            ValueFunctionManager.Register<ValueFunctionIsIntEqualToInt>();
            ValueFunctionManager.Register<ValueFunctionIsIntGreaterThanInt>();
            ValueFunctionManager.Register<ValueFunctionIsIntGreaterThanOrEqualToInt>();
            ValueFunctionManager.Register<ValueFunctionMultiplyInts>();
            ValueFunctionManager.Register<ValueFunctionAddInts>();
            ValueFunctionManager.Register<ValueFunctionGetFloatPlusFloat>();
            ValueFunctionManager.Register<ValueFunctionGetFloatDividedByFloat>();
            ValueFunctionManager.Register<ValueFunctionMultiplyFloats>();
            ValueFunctionManager.Register<ValueFunctionIsFloatGreaterThanFloat>();
            ValueFunctionManager.Register<ValueFunctionDoesFloatRoundToInt>();
            ValueFunctionManager.Register<ValueFunctionFloorFloatToInt>();
            ValueFunctionManager.Register<ValueFunctionCeiling>();
            ValueFunctionManager.Register<ValueFunctionGetRandomFloatWithinRange>();
            ValueFunctionManager.Register<ValueFunctionFormula>();
            ValueFunctionManager.Register<ValueFunctionToString>();
            ValueFunctionManager.Register<ValueFunctionConcatStrings>();
            ValueFunctionManager.Register<ValueFunctionStringFormat>();
            ValueFunctionManager.Register<ValueFunctionCreateStringFromStringList>();
            ValueFunctionManager.Register<ValueFunctionFilterList>();
            ValueFunctionManager.Register<ValueFunctionGetFromListIndex>();
            ValueFunctionManager.Register<ValueFunctionChooseFromList>();
            ValueFunctionManager.Register<ValueFunctionGetListLength>();
            ValueFunctionManager.Register<ValueFunctionDoesListContain>();
            ValueFunctionManager.Register<ValueFunctionAny>();
            ValueFunctionManager.Register<ValueFunctionNone>();
            ValueFunctionManager.Register<ValueFunctionCreateIntList>();
            ValueFunctionManager.Register<ValueFunctionCreateFloatList>();
            ValueFunctionManager.Register<ValueFunctionCreateStringList>();
            ValueFunctionManager.Register<ValueFunctionCreateRangeList>();
            ValueFunctionManager.Register<ValueFunctionCreateEvaluateValueList>();
            ValueFunctionManager.Register<ValueFunctionCreateRange>();
            ValueFunctionManager.Register<ValueFunctionGetRandomFloatFromRange>();
            ValueFunctionManager.Register<ValueFunctionGetRandomIntFromRange>();
            ValueFunctionManager.Register<ValueFunctionGetRangeMin>();
            ValueFunctionManager.Register<ValueFunctionGetRangeMax>();
            ValueFunctionManager.Register<ValueFunctionMinutesToDays>();
            ValueFunctionManager.Register<ValueFunctionDaysToMinutes>();
            ValueFunctionManager.Register<ValueFunctionGetLocalVariable>();
            ValueFunctionManager.Register<ValueFunctionGetUserVariable>();
            ValueFunctionManager.Register<ValueFunctionGetTemplateVariable>();
            ValueFunctionManager.Register<ValueFunctionGetInstanceVariable>();
            ValueFunctionManager.Register<ValueFunctionGetActionEvaluate>();
            ValueFunctionManager.Register<ValueFunctionSwitch>();
        }

        private static void InitializeActions()
        {
            // Each action is filed under its GetTypeName, such as ActionWaitRealtime as
            // "WaitRealtime" and ActionForEachLoop as "ForEach"; these are the names serialized
            // steps look up.
            ActionManager.Register<ActionWaitRealtime>();
            ActionManager.Register<ActionForLoop>();
            ActionManager.Register<ActionForEachLoop>();
            // RunActions awaits its actions in turn, while RunActionsOnSeparateThread, next,
            // starts them as a task and records it in the calling context.
            ActionManager.Register<ActionRunActions>();
            ActionManager.Register<ActionRunActionsOnSeparateThread>();
            ActionManager.Register<ActionRunStoredAction>();
            ActionManager.Register<ActionChanceToRun>();
            ActionManager.Register<ActionAwaitThread>();
            ActionManager.Register<ActionAwaitThreadList>();
            // SetLocalVariable writes into one context, while UpdateLocalVariable changes the
            // nearest existing holder and throws if none exists.
            ActionManager.Register<ActionSetLocalVariable>();
            ActionManager.Register<ActionUpdateLocalVariable>();
            // Registered as "SetUserVariableToAnyValue", not under its class name.
            ActionManager.Register<ActionSetUserVariable>();
            ActionManager.Register<ActionSetInstanceVariable>();
            ActionManager.Register<ActionAddTrigger>();
            // Switch picks the action paired with the first case value equal to its input.
            ActionManager.Register<ActionSwitch>();
            ActionManager.Register<ActionAddActionAlias>();
            ActionManager.Register<ActionAddEvaluateValueAlias>();
            ActionManager.Register<ActionAddToIntList>();
            // RemoveFromIntList changes the list it is given in place.
            ActionManager.Register<ActionRemoveFromIntList>();
        }
    }
}
