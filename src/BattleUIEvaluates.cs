/*
 * Registers the battle UI's script building blocks with their managers: three event types, five
 * value functions and twelve actions, each by generic type parameter. Initialize runs the three
 * groups in a fixed order (events, then value functions, then actions), and these calls are what
 * register these types.
 */
using Archmage.DataStructure;
using Archmage.Combat.UI;
using UnityEngine;

namespace Archmage
{
    public static class BattleUIEvaluates
    {
        /// <summary>
        /// Calling it twice would register every type a second time; how the managers treat that is
        /// up to them.
        /// </summary>
        public static void Initialize()
        {
            InitializeEvents();
            InitializeValueFunctions();
            InitializeActions();
        }


        static void InitializeEvents()
        {
            EventManager.Register<EventClickBattleSpot>();
            EventManager.Register<CursorEnteredBattleSpot>();
            EventManager.Register<CursorLeftBattleSpot>();
        }


        static void InitializeValueFunctions()
        {
            ValueFunctionManager.Register<ValueFunctionUIGridGraphic>();
            ValueFunctionManager.Register<ValueFunctionUIBattleObject>();
            ValueFunctionManager.Register<ValueFunctionAestheticGetBattleSpotPosition>();
            ValueFunctionManager.Register<ValueFunctionAestheticGetBattleObjectPosition>();
            ValueFunctionManager.Register<ValueFunctionAestheticGetGraphicBattleObject>();
        }


        static void InitializeActions()
        {
            // The ten battle object, banner, log and castbox actions come first; the two grid
            // image actions follow under UI.
            ActionManager.Register<ActionPlayBattleObjectAnimation>();
            ActionManager.Register<ActionPlayBattleObjectDamage>();
            ActionManager.Register<ActionPlayBattleObjectDeath>();
            ActionManager.Register<ActionPlayBattleObjectMove>();
            ActionManager.Register<ActionBattleObjectUpdateBuffs>();
            ActionManager.Register<ActionRemoveBattleObjectUX>();
            ActionManager.Register<ActionShowBattleBanner>();
            ActionManager.Register<ActionBattleLog>();
            ActionManager.Register<ActionOpenCastbox>();
            ActionManager.Register<ActionOpenItemCastbox>();
            
            // UI
            ActionManager.Register<ActionUIGridSpotImage>();
            ActionManager.Register<ActionUIGridClearSpotImages>();
        }
    }
}
