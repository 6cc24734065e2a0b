/*
 * Registers the Unity-specific value functions, actions and type converters with their managers so
 * scripts can refer to them. Initialize is the entry point and runs four groups in a fixed order:
 * events, value functions, actions, then converters. The events group registers nothing.
 */
using Archmage.DataStructure;
using Archmage.Services;
using Archmage.TypeConversion;

namespace Archmage.UnityEvaluates
{
    public static class UnityEvaluateSetup
    {
        /// <summary>
        /// Each type is registered by its class. Calling this a second time registers every type
        /// again, and how a repeat is handled is up to the managers.
        /// </summary>
        public static void Initialize()
        {
            InitializeEvents();
            InitializeValueFunctions();
            InitializeActions();
            InitializeTypeConverters();
        }

        static void InitializeEvents()
        {
        }

        static void InitializeValueFunctions()
        {
            // Value functions produce values for requirements. They include builders for Vector2,
            // Vector3 and Vector2Int and for lists of those types and of Components, accessors for
            // single vector components, and the camera position.
            ValueFunctionManager.Register<ValueFunctionTargetTransform>();
            ValueFunctionManager.Register<ValueFunctionGetCameraPosition>();
            ValueFunctionManager.Register<ValueFunctionCreateVector3>();
            ValueFunctionManager.Register<ValueFunctionCreateVector3List>();
            ValueFunctionManager.Register<ValueFunctionGetVector3X>();
            ValueFunctionManager.Register<ValueFunctionGetVector3Y>();
            ValueFunctionManager.Register<ValueFunctionGetVector3Z>();
            ValueFunctionManager.Register<ValueFunctionCreateVector2>();
            ValueFunctionManager.Register<ValueFunctionCreateVector2List>();
            ValueFunctionManager.Register<ValueFunctionGetVector2X>();
            ValueFunctionManager.Register<ValueFunctionGetVector2Y>();
            ValueFunctionManager.Register<ValueFunctionCreateVector2Int>();
            ValueFunctionManager.Register<ValueFunctionCreateVector2IntList>();
            ValueFunctionManager.Register<ValueFunctionGetVector2IntX>();
            ValueFunctionManager.Register<ValueFunctionGetVector2IntY>();
            ValueFunctionManager.Register<ValueFunctionCreateComponentList>();
        }

        static void InitializeActions()
        {
            // Actions are the steps a script runs. Each class here fills its contract in its
            // constructor and reads its arguments back in the same order.
            ActionManager.Register<ActionCreateGameObject>();
            ActionManager.Register<ActionMoveGameObject>();
            ActionManager.Register<ActionDestroyGameObject>();
            ActionManager.Register<ActionPlaySound>();
            ActionManager.Register<ActionWait>();
            ActionManager.Register<ActionScreenShake>();
        }

        static void InitializeTypeConverters()
        {
            // Converters let a value of one type fill a requirement of another, such as a
            // GameObject where a Transform is asked for. Each of the four vector types gets two
            // conversions out: one that changes dimension and one that switches between float and
            // int.
            TypeConverterManager.Register<GameObjectToTransform>();
            TypeConverterManager.Register<ComponentToTransform>();
            TypeConverterManager.Register<TransformToGameObject>();
            TypeConverterManager.Register<Vector3ToVector2>();
            TypeConverterManager.Register<Vector3ToVector3Int>();
            TypeConverterManager.Register<Vector2ToVector3>();
            TypeConverterManager.Register<Vector2ToVector2Int>();
            TypeConverterManager.Register<Vector3IntToVector2Int>();
            TypeConverterManager.Register<Vector3IntToVector3>();
            TypeConverterManager.Register<Vector2IntToVector3Int>();
            TypeConverterManager.Register<Vector2IntToVector2>();
        }
    }
}
