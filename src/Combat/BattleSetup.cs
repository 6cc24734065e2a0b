/*
 * Fills the game's registries with the combat event, value-function, action and type-converter
 * types by calling each manager's generic Register once per type. Initialize is the only public
 * entry, and it runs four private groups in a fixed order: events first, then value functions,
 * then actions, then type converters. Each group touches only its own manager, and every
 * registration passes a type argument alone, with no instance or data. Hooking a new combat type
 * into a manager from here therefore takes one Register line in the matching group. This class
 * holds no state of its own; whatever registration produces lives in the managers.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using UnityEngine;

namespace Archmage.Combat
{
    public static class BattleSetup
    {
        /// <summary>
        /// This class keeps no flag between calls, so each call to Initialize repeats every
        /// registration below. How a repeated registration behaves is up to each manager's
        /// Register.
        /// </summary>
        public static void Initialize()
        {
            InitializeEvents();
            InitializeValueFunctions();
            InitializeActions();
            InitializeTypeConverters();
        }

        /// <summary>
        /// Event types are mostly registered as a pair on adjacent lines: the plain event, then a
        /// type with the same name plus a UX suffix.
        /// </summary>
        private static void InitializeEvents()
        {
            // EventBattleStarted has a UX twin, but the four item events after it are registered
            // without one.
            EventManager.Register<EventBattleStarted>();
            EventManager.Register<EventBattleStartedUX>();
            EventManager.Register<EventItemGenerated>();
            EventManager.Register<EventItemEquipped>();
            EventManager.Register<EventItemUnequipped>();
            EventManager.Register<EventUsedItem>();

            // This block covers battlefield entry and removal, damage and death, each as a pair.
            // EventDiedPost is a third death event with no UX twin, registered right after the
            // Died pair.
            EventManager.Register<EventBattleObjectAddedToBattlefield>();
            EventManager.Register<EventBattleObjectAddedToBattlefieldUX>();
            EventManager.Register<EventBattleObjectRemoved>();
            EventManager.Register<EventBattleObjectRemovedUX>();
            EventManager.Register<EventTookDamage>();
            EventManager.Register<EventTookDamageUX>();
            EventManager.Register<EventDied>();
            EventManager.Register<EventDiedUX>();
            EventManager.Register<EventDiedPost>();
            // These three player-action events are registered only in UX form; this method
            // registers no non-UX partner for them.
            EventManager.Register<PlayerActionStartedUX>();
            EventManager.Register<PlayerActionPrimaryCompletedUX>();
            EventManager.Register<PlayerActionCompletedUX>();
            EventManager.Register<EventBattleObjectMove>();
            EventManager.Register<EventBattleObjectMoveUX>();

            // Collisions come as cause and receive pairs, plus edge collisions and spot entry,
            // each with its UX twin.
            EventManager.Register<EventBattleObjectCauseCollision>();
            EventManager.Register<EventBattleObjectCauseCollisionUX>();
            EventManager.Register<EventBattleObjectReceiveCollision>();
            EventManager.Register<EventBattleObjectReceiveCollisionUX>();
            EventManager.Register<EventBattleObjectCollideWithEdge>();
            EventManager.Register<EventBattleObjectCollideWithEdgeUX>();
            EventManager.Register<EventBattleObjectEnterSpot>();
            EventManager.Register<EventBattleObjectEnterSpotUX>();
            // Round start and ability events, both paired with UX types.
            EventManager.Register<EventBattleNewRoundStarted>();
            EventManager.Register<EventBattleNewRoundStartedUX>();
            EventManager.Register<EventAbility>();
            EventManager.Register<EventAbilityUX>();
            // Five usage events in a row for spells, items and equipped items, all registered
            // without UX twins.
            EventManager.Register<EventSpellUsedOnSpot>();
            EventManager.Register<EventSpellUsedInBattle>();
            EventManager.Register<EventItemUsedOnSpot>();
            EventManager.Register<EventItemUsedInBattle>();
            EventManager.Register<EventEquippedItemUsedOnSpot>();
            // Turn start, turn end and the enemy, player and environment phase starts each come
            // with a UX twin.
            EventManager.Register<EventBattleNewTurnStarted>();
            EventManager.Register<EventBattleNewTurnStartedUX>();
            EventManager.Register<EventBattleTurnEnded>();
            EventManager.Register<EventBattleTurnEndedUX>();
            EventManager.Register<EventBattleEnemyPhaseStarted>();
            EventManager.Register<EventBattleEnemyPhaseStartedUX>();
            EventManager.Register<EventBattlePlayerPhaseStarted>();
            EventManager.Register<EventBattlePlayerPhaseStartedUX>();
            EventManager.Register<EventBattleEnvironmentPhaseStarted>();
            EventManager.Register<EventBattleEnvironmentPhaseStartedUX>();
            
            // The combat-buff lifecycle covers added, stacks increased, removed, expire and stacks
            // decreased, five pairs in all.
            EventManager.Register<EventCombatBuffAdded>();
            EventManager.Register<EventCombatBuffAddedUX>();
            EventManager.Register<EventCombatBuffStacksIncreased>();
            EventManager.Register<EventCombatBuffStacksIncreasedUX>();
            EventManager.Register<EventCombatBuffRemoved>();
            EventManager.Register<EventCombatBuffRemovedUX>();
            EventManager.Register<EventCombatBuffExpire>();
            EventManager.Register<EventCombatBuffExpireUX>();
            EventManager.Register<EventCombatBuffStacksDecreased>();
            EventManager.Register<EventCombatBuffStacksDecreasedUX>();

            // Buff processing has its own pair and is the last event registered.
            EventManager.Register<EventCombatBuffProcessed>();
            EventManager.Register<EventCombatBuffProcessedUX>();
        }

        /// <summary>
        /// Value-function types are grouped by theme. The groups are the My and Target getters,
        /// spot and grid helpers, stat readers, component and modifier builders, and tests.
        /// </summary>
        private static void InitializeValueFunctions()
        {
            // Seven types prefixed My, one per kind of object: battle, spell, ability, battle
            // object, buff, spot and caster.
            ValueFunctionManager.Register<ValueFunctionMyBattle>();
            ValueFunctionManager.Register<ValueFunctionMySpell>();
            ValueFunctionManager.Register<ValueFunctionMyAbility>();
            ValueFunctionManager.Register<ValueFunctionMyBattleObject>();
            ValueFunctionManager.Register<ValueFunctionMyBattleBuff>();
            ValueFunctionManager.Register<ValueFunctionMyBattleSpot>();
            ValueFunctionManager.Register<ValueFunctionMyCaster>();

            // The Target group covers every kind in the My group. It adds ability spot, spell
            // school, power level, damage, damage source, item, movement type and primary rival.
            ValueFunctionManager.Register<ValueFunctionTargetBattle>();
            ValueFunctionManager.Register<ValueFunctionTargetSpell>();
            ValueFunctionManager.Register<ValueFunctionTargetAbility>();
            ValueFunctionManager.Register<ValueFunctionTargetAbilitySpot>();
            ValueFunctionManager.Register<ValueFunctionTargetSpellSchool>();
            ValueFunctionManager.Register<ValueFunctionTargetPowerLevel>();
            ValueFunctionManager.Register<ValueFunctionTargetBattleSpot>();
            ValueFunctionManager.Register<ValueFunctionTargetBattleObject>();
            ValueFunctionManager.Register<ValueFunctionTargetBattleBuff>();
            ValueFunctionManager.Register<ValueFunctionTargetDamage>();
            ValueFunctionManager.Register<ValueFunctionTargetDamageSource>();
            ValueFunctionManager.Register<ValueFunctionTargetCaster>();
            ValueFunctionManager.Register<ValueFunctionTargetItem>();
            ValueFunctionManager.Register<ValueFunctionTargetMovementType>();
            ValueFunctionManager.Register<ValueFunctionTargetPrimaryRival>();

            // Spot and grid helpers: conversions between spots, objects and coordinates, the grid
            // size, and building or choosing lists of spots.
            ValueFunctionManager.Register<ValueFunctionGetClosestUnblockedSpotForPlayer>();
            ValueFunctionManager.Register<ValueFunctionGetBattleObjectAtSpot>();
            ValueFunctionManager.Register<ValueFunctionGetSpotFromBattleObject>();
            ValueFunctionManager.Register<ValueFunctionOtherBattleObjectAtSpot>();
            ValueFunctionManager.Register<ValueFunctionHasBattleObjectType>();
            ValueFunctionManager.Register<ValueFunctionIsSpotEmpty>();
            ValueFunctionManager.Register<ValueFunctionGetBattleSpotAtCoordinates>();
            ValueFunctionManager.Register<ValueFunctionGetBattleSpotOffsetFromBattleSpot>();
            ValueFunctionManager.Register<ValueFunctionGetBattleSpotX>();
            ValueFunctionManager.Register<ValueFunctionGetBattleSpotY>();
            ValueFunctionManager.Register<ValueFunctionGetBattleGridSize>();
            ValueFunctionManager.Register<ValueFunctionCreateBattleSpotList>();
            ValueFunctionManager.Register<ValueFunctionGetAllBattleSpots>();
            ValueFunctionManager.Register<ValueFunctionChooseMultipleSpotsFromList>();
            ValueFunctionManager.Register<ValueFunctionSelectSpots>();

            // Spell power level and spell targets.
            ValueFunctionManager.Register<ValueFunctionGetSpellPowerLevel>();
            ValueFunctionManager.Register<ValueFunctionGetSpellTargets>();

            //Stats
            ValueFunctionManager.Register<ValueFunctionGetBattleObjectMaxHealth>();
            ValueFunctionManager.Register<ValueFunctionBattleObjectHealth>();
            
            // Assorted battle queries about neighbouring objects, damage totals and estimates,
            // characters, enemies and race.
            ValueFunctionManager.Register<ValueFunctionGetAdjacentBattleObjects>();
            ValueFunctionManager.Register<ValueFunctionGetTotalTargetDamageOf>();
            ValueFunctionManager.Register<ValueFunctionGetCastboxDamageEstimate>();
            ValueFunctionManager.Register<ValueFunctionGetCastboxDamageRangeEstimate>();
            ValueFunctionManager.Register<ValueFunctionGetBattleObjectCharacter>();
            ValueFunctionManager.Register<ValueFunctionGetAllEnemies>();
            ValueFunctionManager.Register<ValueFunctionIsOfRace>();

            // Builders for battle-object components, including two resistance variants of the
            // health component, followed by readers for buffs on a battle object.
            ValueFunctionManager.Register<ValueFunctionCreateHealthComponent>();
            ValueFunctionManager.Register<ValueFunctionCreateHealthComponentResistances>();
            ValueFunctionManager.Register<ValueFunctionCreateHealthComponentResistanceList>();
            ValueFunctionManager.Register<ValueFunctionCreateBuffComponent>();
            ValueFunctionManager.Register<ValueFunctionCreateMovementComponent>();
            ValueFunctionManager.Register<ValueFunctionCreateBlockingComponent>();
            ValueFunctionManager.Register<ValueFunctionCreateActionComponent>();
            ValueFunctionManager.Register<ValueFunctionGetCombatBuffFromBattleObject>();
            ValueFunctionManager.Register<ValueFunctionGetBattleBuffsFromBattleObject>();
            ValueFunctionManager.Register<ValueFunctionGetCombatBuffStacks>();
            ValueFunctionManager.Register<ValueFunctionGetCombatBuffIcon>();
            
            // Modifier builders, each with a list variant, plus the buff-source getter. The
            // weighted stat modifier list is registered apart, after GetBuffSource.
            ValueFunctionManager.Register<ValueFunctionCreateBuffDamageModifier>();
            ValueFunctionManager.Register<ValueFunctionCreateBuffDamageModifierList>();
            ValueFunctionManager.Register<ValueFunctionCreateStatModifier>();
            ValueFunctionManager.Register<ValueFunctionCreateWeightedStatModifier>();
            ValueFunctionManager.Register<ValueFunctionCreateStatModifierList>();
            ValueFunctionManager.Register<ValueFunctionGetBuffSource>();

            ValueFunctionManager.Register<ValueFunctionCreateWeightedStatModifierList>();
            ValueFunctionManager.Register<ValueFunctionBattleStrand>();
            
            // Comparisons and tests on schools, damage effect types, buffs, enemies, instance
            // identity, weapons, charge attacks, rows and damage sources.
            ValueFunctionManager.Register<ValueFunctionIsSchoolEqualToSchool>();
            ValueFunctionManager.Register<ValueFunctionDamageIncludesEffectType>();
            ValueFunctionManager.Register<ValueFunctionDamageIncludesEffectTypes>();
            ValueFunctionManager.Register<ValueFunctionBattleObjectHasBuff>();
            ValueFunctionManager.Register<ValueFunctionIsEnemy>();
            ValueFunctionManager.Register<ValueFunctionAreBattleObjectInstancesEqual>();
            ValueFunctionManager.Register<ValueFunctionIsWeapon>();
            ValueFunctionManager.Register<ValueFunctionCanPerformChargeAttack>();
            ValueFunctionManager.Register<ValueFunctionIsInFrontRow>();
            ValueFunctionManager.Register<ValueFunctionDamageSourceIsBattleObject>();
            // Template getters for spells, combat buffs and battle objects.
            ValueFunctionManager.Register<ValueFunctionGetSpellTemplate>();
            ValueFunctionManager.Register<ValueFunctionGetCombatBuffTemplate>();
            ValueFunctionManager.Register<ValueFunctionGetBattleObjectTemplate>();

            ValueFunctionManager.Register<ValueFunctionTempGetBattleSelectedSpell>();
        }

        /// <summary>
        /// Action types, grouped by what they change: placement, health and resources, damage,
        /// tagging, casting, buffs and experience.
        /// </summary>
        private static void InitializeActions()
        {
            // Move, spawn and remove act on whether and where a battle object is on the field.
            ActionManager.Register<ActionMoveBattleObject>();
            ActionManager.Register<ActionSpawnBattleObject>();
            ActionManager.Register<ActionRemoveBattleObject>();
            // Health and AP each have both a Set and an Adjust action, while Ara has only Adjust.
            // A separate refill action for player Ara follows further down.
            ActionManager.Register<ActionSetBattleObjectHealth>();
            ActionManager.Register<ActionAdjustBattleObjectHealth>();
            ActionManager.Register<ActionSetBattleObjectAP>();
            ActionManager.Register<ActionSetBattleObjectAdvancedDataDisplay>();
            ActionManager.Register<ActionAdjustBattleObjectAP>();
            ActionManager.Register<ActionAdjustBattleObjectAra>();
            // Damage, protection and interruption. DealDamage has a Tagged variant that belongs
            // with the StartTagging and StopTagging actions below.
            ActionManager.Register<ActionDealDamage>();
            ActionManager.Register<ActionDealDamageTagged>();
            ActionManager.Register<ActionRestoreProtection>();
            ActionManager.Register<ActionInterrupt>();
            ActionManager.Register<ActionMoveRefillPlayerAra>();
            ActionManager.Register<ActionStartTagging>();
            ActionManager.Register<ActionStopTagging>();
            // Spell use is split into battle and world actions, while items have only the battle
            // one.
            ActionManager.Register<ActionUseSpellInBattle>();
            ActionManager.Register<ActionUseSpellInWorld>();
            ActionManager.Register<ActionUseItemInBattle>();
            // Buff actions cover adding, adding stacks, removing a buff or one stack, dispelling
            // buffs or debuffs, a tagged add, and processing a buff or its duration.
            ActionManager.Register<ActionAddBuff>();
            ActionManager.Register<ActionAddBuffStacks>();
            ActionManager.Register<ActionRemoveBuff>();
            ActionManager.Register<ActionRemoveBuffStack>();
            ActionManager.Register<ActionDispelBuffs>();
            ActionManager.Register<ActionDispelDebuffs>();
            ActionManager.Register<ActionAddBuffTagged>();
            ActionManager.Register<ActionProcessBuff>();
            ActionManager.Register<ActionProcessBuffDuration>();
            // Display of a player action, then experience.
            ActionManager.Register<ActionDisplayPlayerAction>();
            // Spell-school experience has an attempt action and a delayed-apply action, while stat
            // experience has a single action.
            ActionManager.Register<ActionAttemptGainSpellSchoolExp>();
            ActionManager.Register<ActionApplyDelayedSpellSchoolExp>();
            ActionManager.Register<ActionGainStatExp>();
        }

        /// <summary>
        /// Type converters are grouped under the headings below.
        /// </summary>
        private static void InitializeTypeConverters()
        {
            //Input models to TypeChainParameters
            TypeConverterManager.Register<SpellToTemplateWithEvaluates>();
            TypeConverterManager.Register<EnemyAbilityToTemplateWithEvaluates>();
            TypeConverterManager.Register<BattleBuffToTemplateWithEvaluates>();
            TypeConverterManager.Register<BattleObjectToTemplateWithEvaluates>();
            TypeConverterManager.Register<StringToBattleObjectTemplate>();

            //Objects to TypeChainParameters
            TypeConverterManager.Register<CharacterToBattleObject>();
            // Conversion between Character and BattleObject is registered in both directions.
            TypeConverterManager.Register<BattleObjectToCharacter>(); 
            TypeConverterManager.Register<CharacterToIDamageSource>();
            // Five converters turn a battle, spell, ability, buff or battle object into a Context.
            TypeConverterManager.Register<BattleToContext>();
            TypeConverterManager.Register<SpellToContext>();
            TypeConverterManager.Register<AbilityToContext>();
            TypeConverterManager.Register<BattleBuffToContext>();
            TypeConverterManager.Register<BattleObjectToContext>();

            // Converts a string to an ability target type, and a single spot to a list of spots.
            TypeConverterManager.Register<StringToAbilityTargetType>();
            TypeConverterManager.Register<BattleSpotToListBattleSpot>();
        }
    }
}
