/*
 * Registers the game's evaluate building blocks with four managers: events with EventManager,
 * value functions with ValueFunctionManager, actions with ActionManager and type converters with
 * TypeConverterManager. Initialize is the single public entry and runs the four private groups in
 * a fixed order. Each group is a flat list of generic Register calls that take the class as a type
 * argument. A new class is only picked up by this setup once a Register line for it is added to
 * the matching group.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;

namespace Archmage.GameEvaluates
{
    public static class GameEvaluateSetup
    {
        /// <summary>
        /// Runs events first, then value functions, actions and converters. Nothing here prevents a
        /// second call, which would repeat every Register call.
        /// </summary>
        public static void Initialize()
        {
            InitializeEvents();
            InitializeValueFunctions();
            InitializeActions();
            InitializeTypeConverters();
        }

        /// <summary>
        /// Ten event classes. The ones shown in this namespace set a static instance in their
        /// constructor and call through it from their static Dispatch, so that instance has to
        /// exist before any Dispatch runs.
        /// </summary>
        private static void InitializeEvents()
        {
            EventManager.Register<EventPassTime>();
            EventManager.Register<EventSceneSetupChanged>();
            EventManager.Register<EventSpellUsedInWorld>();
            EventManager.Register<EventWorldBuffExpire>();
            EventManager.Register<EventWorldBuffCycle>();
            EventManager.Register<EventCharacterBuffHealed>();
            EventManager.Register<EventCharacterBuffDispelled>();
            EventManager.Register<EventCharacterBuffRemoved>();
            EventManager.Register<EventCharacterSlept>();
            EventManager.Register<EventServiceUsed>();
        }

        /// <summary>
        /// The comment headings only group the entries; the calls register one by one in listed
        /// order. Event Targets entries read back what an event's Dispatch put in its context; for
        /// example, ValueFunctionTargetCharacter is the key EventCharacterSlept and
        /// EventServiceUsed fill.
        /// </summary>
        private static void InitializeValueFunctions()
        {
            // Base Evaluates
            ValueFunctionManager.Register<ValueFunctionMyGame>();
            ValueFunctionManager.Register<ValueFunctionMyCharacter>();
            ValueFunctionManager.Register<ValueFunctionMyInventory>();
            ValueFunctionManager.Register<ValueFunctionMyItem>();
            ValueFunctionManager.Register<ValueFunctionMyBuff>();
            ValueFunctionManager.Register<ValueFunctionMyService>();

            // Event Targets
            ValueFunctionManager.Register<ValueFunctionTargetTimePassed>();
            ValueFunctionManager.Register<ValueFunctionTargetCharacter>();
            ValueFunctionManager.Register<ValueFunctionTargetServiceProvider>();
            ValueFunctionManager.Register<ValueFunctionTargetService>();
            // Prefixed with the Combat namespace because this file imports only DataStructure and
            // TypeConversion, so the name resolves through the enclosing Archmage namespace.
            ValueFunctionManager.Register<Combat.ValueFunctionTargetItem>();

            // Content Generation Tools (AKA: Story building tools)
            ValueFunctionManager.Register<ValueFunctionGetPlayer>();
            ValueFunctionManager.Register<ValueFunctionCharacterHasBuff>();
            ValueFunctionManager.Register<ValueFunctionGetCharacterLocation>();
            ValueFunctionManager.Register<ValueFunctionGetRelationshipState>();
            ValueFunctionManager.Register<ValueFunctionCharacterInventoryHasRoomForItem>();
            ValueFunctionManager.Register<ValueFunctionGetNPCResponseAfterServiceWasUsed>();

            // Character
            ValueFunctionManager.Register<ValueFunctionIsCharacterMale>();
            ValueFunctionManager.Register<ValueFunctionGetCharacterName>();
            ValueFunctionManager.Register<ValueFunctionGetCharacterLegacyScore>();
            ValueFunctionManager.Register<ValueFunctionGetCharacterId>();
            ValueFunctionManager.Register<ValueFunctionGetLocationRNG>();
            ValueFunctionManager.Register<ValueFunctionGetBuildingOwner>();
            ValueFunctionManager.Register<ValueFunctionGetBuildingGuests>();
            ValueFunctionManager.Register<ValueFunctionCurrentWorker>();
            ValueFunctionManager.Register<ValueFunctionGetStatManagerFromCharacter>();
            ValueFunctionManager.Register<ValueFunctionGetStatLevel>();
            ValueFunctionManager.Register<ValueFunctionGetCharacterDominantHandPosition>();

            // Buff
            ValueFunctionManager.Register<ValueFunctionCreateBuffStatAdjustment>();
            ValueFunctionManager.Register<ValueFunctionCreateBuffStatAdjustmentList>();
            ValueFunctionManager.Register<ValueFunctionGetBuffLifetimeInMinutes>();

            // Items
            ValueFunctionManager.Register<ValueFunctionGetItemIcon>();
            ValueFunctionManager.Register<ValueFunctionGetItemMenuDescription>();
            ValueFunctionManager.Register<ValueFunctionGetItemCost>();
            ValueFunctionManager.Register<ValueFunctionGetItemName>();
            ValueFunctionManager.Register<ValueFunctionGetItemClone>();

            // Time
            ValueFunctionManager.Register<ValueFunctionGetReadableTimeFromMinutes>();

            // Game
            ValueFunctionManager.Register<ValueFunctionGetGameState>();
        }

        /// <summary>
        /// Blank lines only cluster related actions; each Register call adds one action class in
        /// the listed order.
        /// </summary>
        private static void InitializeActions()
        {
            ActionManager.Register<ActionSleep>();

            ActionManager.Register<ActionAdjustWellbeing>();
            ActionManager.Register<ActionAdjustGold>();
            ActionManager.Register<ActionAdjustHP>();

            ActionManager.Register<ActionAdjustCharacterNourishment>();
            ActionManager.Register<ActionAdjustCharacterDeathDate>();
            ActionManager.Register<ActionAdjustRelationshipWith>();

            ActionManager.Register<ActionAddItemToCharacterInventory>();
            ActionManager.Register<ActionFireItemPurchasedEvent>();

            ActionManager.Register<ActionKillCharacter>();
            ActionManager.Register<ActionInjureCharacter>();
            ActionManager.Register<ActionHealCharacter>();

            ActionManager.Register<ActionSetPrimaryConversationText>();

            ActionManager.Register<ActionAestheticSpellProjectile>();

            ActionManager.Register<ActionOutputLog>();

            ActionManager.Register<ActionAddWorldBuff>();
            ActionManager.Register<ActionRemoveWorldBuff>();

            ActionManager.Register<ActionBreakItem>();

            ActionManager.Register<ActionCreateCameraOverlay>();

            ActionManager.Register<ActionPlayTransition>();

            ActionManager.Register<ActionPassTime>();

            ActionManager.Register<ActionCreateLegacyActivity>();
        }

        /// <summary>
        /// Each converter declares one typeIn-to-typeOut pair in its constructor and implements
        /// Convert. For example, GameToContext returns a Game's ownerContext, and
        /// StringToArchmageType turns "DrinkMead" into ArchmageType.DrinkMead.
        /// </summary>
        private static void InitializeTypeConverters()
        {
            TypeConverterManager.Register<GameToContext>();
            TypeConverterManager.Register<CharacterToContext>();
            TypeConverterManager.Register<InventoryToContext>();
            TypeConverterManager.Register<ItemToContext>();
            TypeConverterManager.Register<BuffToContext>();
            TypeConverterManager.Register<CharacterToStatsManager>();
            TypeConverterManager.Register<StringToArchmageType>();

            // Of these, the Item and Weapon converters shown here reach TemplateWithEvaluates by
            // returning a template field, newItemTemplate and weaponTemplate respectively.
            TypeConverterManager.Register<BuffToTemplateWithEvaluates>();
            TypeConverterManager.Register<WeaponToTemplateWithEvaluates>();
            TypeConverterManager.Register<ArmorToTemplateWithEvaluates>();
            TypeConverterManager.Register<ItemToTemplateWithEvaluates>();
        }
    }
}
