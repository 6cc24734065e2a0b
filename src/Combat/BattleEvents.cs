/*
 * Defines the combat events, each an EventBase subclass, mostly in pairs: a mechanic event and a
 * UX twin marked aesthetic in its label or description, with EventEquippedItemUsedOnSpot the only
 * one without a twin. Each constructor stores itself in its class's static instance field and
 * fills contract.label and contract.description. Each static Dispatch picks a source context from
 * one of its arguments, creates a fresh event context tagged with the class name, awaits one Set
 * per payload value keyed by a ValueFunction type, and then awaits DispatchEvent on the stored
 * instance. So each class must be constructed before its Dispatch is called, and twins are raised
 * only by separate Dispatch calls.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    /// <summary>
    /// Mechanic-side battle start event; its Dispatch and EventBattleStartedUX.Dispatch do not call
    /// each other, so a caller that wants both raised must call both, and the order between them is
    /// the caller's choice.
    /// </summary>
    public class EventBattleStarted : EventBase
    {
        /// <summary>
        /// Static slot shared by every EventBattleStarted; Dispatch is static and routes through
        /// it, so until a constructor has run it is null and Dispatch throws NullReferenceException
        /// at the DispatchEvent call, after the event context has already been built.
        /// </summary>
        static EventBattleStarted instance;

        public EventBattleStarted()
        {
            // Assigned on every construction, so a later instance replaces an earlier one and only
            // the last-built object receives dispatches.
            instance = this;
            // Contract text only describes the event; the string passed to CreateEventContext and
            // the GetTypeName value are set separately and need not match it.
            contract.label = "On Battle Start";
            contract.description = "Occurs when a battle begins. (Mechanic)";
        }

        /// <summary>
        /// Occurs when a battle begins.
        /// </summary>
        public static async Task Dispatch(Battle battle)
        {
            // Handlers get the battle's own context as the source, and reading it first means a
            // null battle fails here before anything else happens.
            Context sourceContext = battle.context;
            // A fresh event context per call, tagged with the class name written as a literal;
            // renaming the class leaves this string unchanged.
            Context eventContext = EventBase.CreateEventContext("EventBattleStarted");
            // Awaited before DispatchEvent so the battle is already stored under
            // ValueFunctionTargetBattle when handlers read the event context.
            await eventContext.Set<ValueFunctionTargetBattle>(battle);
            // Both contexts go to DispatchEvent; the Task returned by Dispatch completes only once
            // this await does.
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            // Fixed identifier for this event type, different from both the class name and the
            // label.
            return "OnBattleStart";
        }
    }

    /// <summary>
    /// Aesthetic counterpart of EventBattleStarted with the same payload and source context; only
    /// the static instance, event-context name, description and type name differ.
    /// </summary>
    public class EventBattleStartedUX : EventBase
    {
        /// <summary>
        /// A separate static slot from EventBattleStarted.instance, since each class declares its
        /// own; constructing one does not register the other.
        /// </summary>
        static EventBattleStartedUX instance;

        public EventBattleStartedUX()
        {
            instance = this;
            contract.label = "On Battle Start";
            contract.description = "Occurs when a battle begins. (Aesthetic)";
        }

        /// <summary>
        /// Occurs when a battle begins.
        /// </summary>
        public static async Task Dispatch(Battle battle)
        {
            // Same battle context as the mechanic event, so both twins dispatch from one source.
            Context sourceContext = battle.context;
            // Tagged with the UX class name, which keeps it distinct from the mechanic event's
            // context name.
            Context eventContext = EventBase.CreateEventContext("EventBattleStartedUX");
            await eventContext.Set<ValueFunctionTargetBattle>(battle);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            // Here the UX type name is the mechanic name plus a UX suffix; that does not hold for
            // every pair below.
            return "OnBattleStartUX";
        }
    }

    /// <summary>
    /// Player-phase event, raised per battle rather than per object, so the battle is the only
    /// value placed in the event context.
    /// </summary>
    public class EventBattlePlayerPhaseStarted : EventBase
    {
        static EventBattlePlayerPhaseStarted instance;

        public EventBattlePlayerPhaseStarted()
        {
            instance = this;
            contract.label = "On Player Phase";
            contract.description = "Occurs when it becomes the player's turn.";
        }

        /// <summary>
        /// Occurs when it becomes the player's turn.
        /// </summary>
        public static async Task Dispatch(Battle battle)
        {
            Context sourceContext = battle.context;
            Context eventContext = EventBase.CreateEventContext("EventBattlePlayerPhaseStarted");
            await eventContext.Set<ValueFunctionTargetBattle>(battle);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnPlayerPhase";
        }
    }

    public class EventBattlePlayerPhaseStartedUX : EventBase
    {
        static EventBattlePlayerPhaseStartedUX instance;

        public EventBattlePlayerPhaseStartedUX()
        {
            instance = this;
            // Unlike the mechanic class, the label itself carries (Aesthetic), while the
            // description is identical to its twin's.
            contract.label = "On Player Phase (Aesthetic)";
            contract.description = "Occurs when it becomes the player's turn.";
        }

        /// <summary>
        /// Occurs when it becomes the player's turn.
        /// </summary>
        public static async Task Dispatch(Battle battle)
        {
            // Reads the same battle context as the mechanic twin; dispatching both twins builds
            // two separate event contexts.
            Context sourceContext = battle.context;
            Context eventContext = EventBase.CreateEventContext("EventBattlePlayerPhaseStartedUX");
            await eventContext.Set<ValueFunctionTargetBattle>(battle);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnPlayerPhaseUX";
        }
    }

    /// <summary>
    /// Turn-end event raised per battle object rather than per battle; the object supplies both the
    /// source context and the single payload value.
    /// </summary>
    public class EventBattleTurnEnded : EventBase
    {
        static EventBattleTurnEnded instance;

        public EventBattleTurnEnded()
        {
            instance = this;
            contract.label = "On Battle Turn End";
            contract.description = "Occurs when a battle object's turn ends. (mechanics)";
        }

        /// <summary>
        /// Occurs when a battle object's turn ends.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject)
        {
            // Reading battleObject.context first means a null object fails before any event
            // context is made.
            Context sourceContext = battleObject.context;
            Context eventContext = EventBase.CreateEventContext("EventBattleTurnEnded");
            // Stored under ValueFunctionTargetBattleObject, the key shared by most object events
            // here except the edge-collision pair.
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            // Returns OnTurnEnd while the UX class returns OnBattleTurnEndUX, so the two type
            // names do not follow one base name plus a suffix.
            return "OnTurnEnd";
        }
    }

    /// <summary>
    /// Aesthetic twin of EventBattleTurnEnded; same payload and source, separate instance and
    /// names.
    /// </summary>
    public class EventBattleTurnEndedUX : EventBase
    {
        static EventBattleTurnEndedUX instance;

        public EventBattleTurnEndedUX()
        {
            instance = this;
            contract.label = "On Battle Turn End";
            contract.description = "Occurs when a battle object's turn ends. (aesthetics)";
        }

        /// <summary>
        /// Occurs when a battle object's turn ends.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject)
        {
            // Same object-owned source as the mechanic turn-end event.
            Context sourceContext = battleObject.context;
            Context eventContext = EventBase.CreateEventContext("EventBattleTurnEndedUX");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            // Note the word Battle here, absent from the mechanic twin's OnTurnEnd.
            return "OnBattleTurnEndUX";
        }
    }

    /// <summary>
    /// Enter-spot event carrying both the object and the spot it enters; the source context comes
    /// from the spot, not the object.
    /// </summary>
    public class EventBattleObjectEnterSpot : EventBase
    {
        static EventBattleObjectEnterSpot instance;

        public EventBattleObjectEnterSpot()
        {
            instance = this;
            contract.label = "On Battle Object Enter Spot";
            contract.description = "Occurs when a battle object moves to or is placed in a grid spot. (mechanics)";
        }

        /// <summary>
        /// Occurs when a battle object moves to or is placed in some grid spot.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, GridSpot spot)
        {
            // spot.ownerContext is read first, so a null spot fails here before any event context
            // is created.
            Context sourceContext = spot.ownerContext;
            Context eventContext = EventBase.CreateEventContext("EventBattleObjectEnterSpot");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            // Object and spot are stored under separate Target keys, each Set awaited in turn
            // before dispatch.
            await eventContext.Set<ValueFunctionTargetBattleSpot>(spot);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnBattleObjectEnterSpot";
        }
    }

    /// <summary>
    /// Aesthetic twin of EventBattleObjectEnterSpot with the same spot-owned source context and
    /// two-value payload.
    /// </summary>
    public class EventBattleObjectEnterSpotUX : EventBase
    {
        static EventBattleObjectEnterSpotUX instance;

        public EventBattleObjectEnterSpotUX()
        {
            instance = this;
            contract.label = "On Battle Object Enter Spot";
            contract.description = "Occurs when a battle object moves to or is placed in a grid spot. (aesthetics)";
        }

        /// <summary>
        /// Occurs when a battle object moves to or is placed in some grid spot.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, GridSpot spot)
        {
            // The UX twin also uses the spot's owner context, so both halves of the pair share a
            // source.
            Context sourceContext = spot.ownerContext;
            Context eventContext = EventBase.CreateEventContext("EventBattleObjectEnterSpotUX");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionTargetBattleSpot>(spot);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnBattleObjectEnterSpotUX";
        }
    }



    
    /// <summary>
    /// Edge-collision event; unlike most object events here it stores the object under
    /// ValueFunctionMyBattleObject rather than ValueFunctionTargetBattleObject.
    /// </summary>
    public class EventBattleObjectCollideWithEdge : EventBase
    {
        static EventBattleObjectCollideWithEdge instance;

        public EventBattleObjectCollideWithEdge()
        {
            instance = this;
            contract.label = "On Colliding With BattleGrid Edge (Mechanic)";
            contract.description = "Occurs whenever forced movement for a battle object would cause it to go off the edge.";
        }

        /// <summary>
        /// Occurs when a battle object collides with edge.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject)
        {
            Context sourceContext = battleObject.context;
            Context eventContext = EventBase.CreateEventContext("EventBattleObjectCollideWithEdge");
            // The My key, not the Target key used by the turn and move events.
            await eventContext.Set<ValueFunctionMyBattleObject>(battleObject);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnCollideWithEdge";
        }
    }

    /// <summary>
    /// Aesthetic twin of the edge-collision event, also keyed on ValueFunctionMyBattleObject.
    /// </summary>
    public class EventBattleObjectCollideWithEdgeUX : EventBase
    {
        static EventBattleObjectCollideWithEdgeUX instance;

        public EventBattleObjectCollideWithEdgeUX()
        {
            instance = this;
            contract.label = "On Colliding With BattleGrid Edge (Aesthetic)";
            contract.description = "Occurs whenever forced movement for a battle object would cause it to go off the edge.";
        }

        /// <summary>
        /// Occurs when a battle object collides with edge.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject)
        {
            Context sourceContext = battleObject.context;
            Context eventContext = EventBase.CreateEventContext("EventBattleObjectCollideWithEdgeUX");
            // Keyed the same way as the mechanic twin.
            await eventContext.Set<ValueFunctionMyBattleObject>(battleObject);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnCollideWithEdgeUX";
        }
    }


    /// <summary>
    /// Move event with three values: the object, its destination spot and a movementType string,
    /// with the object's context as source.
    /// </summary>
    public class EventBattleObjectMove : EventBase
    {
        static EventBattleObjectMove instance;

        public EventBattleObjectMove()
        {
            instance = this;
            contract.label = "On Battle Object Moving (Mechanic)";
            contract.description = "Occurs whenever a battle object moves to a position.";
        }

        /// <summary>
        /// Occurs whenever a battle object moves to a position.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, GridSpot battleSpot, string movementType)
        {

            // The moving object's own context is the source, unlike the enter-spot event, which
            // reads the spot's owner context.
            Context sourceContext = battleObject.context;
            Context eventContext = EventBase.CreateEventContext("EventBattleObjectMove");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionTargetBattleSpot>(battleSpot);
            // movementType is passed to Set as received; nothing here checks or restricts the
            // string.
            await eventContext.Set<ValueFunctionTargetMovementType>(movementType);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnBattleObjectMove";
        }
    }

    /// <summary>
    /// Aesthetic twin of EventBattleObjectMove with the same three-value payload.
    /// </summary>
    public class EventBattleObjectMoveUX : EventBase
    {
        static EventBattleObjectMoveUX instance;

        public EventBattleObjectMoveUX()
        {
            instance = this;
            contract.label = "On Battle Object Moving (Aesthetic)";
            contract.description = "Occurs whenever a battle object moves to a position.";
        }

        /// <summary>
        /// Occurs whenever a battle object moves to a position.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, GridSpot battleSpot, string movementType)
        {

            Context sourceContext = battleObject.context;
            Context eventContext = EventBase.CreateEventContext("EventBattleObjectMoveUX");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionTargetBattleSpot>(battleSpot);
            await eventContext.Set<ValueFunctionTargetMovementType>(movementType);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnBattleObjectMoveUX";
        }
    }


    /// <summary>
    /// Collision-received event; the source context and the Target object both come from the
    /// battleObject argument, and the spot goes under the Target spot key.
    /// </summary>
    public class EventBattleObjectReceiveCollision : EventBase
    {
        static EventBattleObjectReceiveCollision instance;

        public EventBattleObjectReceiveCollision()
        {
            instance = this;
            contract.label = "On Receiving Collision (Mechanic)";
            contract.description = "Occurs whenever a battle object collides with this object.";
        }

        /// <summary>
        /// Occurs whenever a battle object collides with this object.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, GridSpot battleSpot)
        {

            Context sourceContext = battleObject.context;
            Context eventContext = EventBase.CreateEventContext("EventBattleObjectReceiveCollision");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            // The spot goes under the Target spot key, as in the move and enter-spot events.
            await eventContext.Set<ValueFunctionTargetBattleSpot>(battleSpot);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnBattleObjectReceiveCollision";
        }
    }

    /// <summary>
    /// Aesthetic twin of EventBattleObjectReceiveCollision, same payload and source.
    /// </summary>
    public class EventBattleObjectReceiveCollisionUX : EventBase
    {
        static EventBattleObjectReceiveCollisionUX instance;

        public EventBattleObjectReceiveCollisionUX()
        {
            instance = this;
            contract.label = "On Receiving Collision (Aesthetic)";
            contract.description = "Occurs whenever a battle object collides with this object.";
        }

        /// <summary>
        /// Occurs whenever a battle object collides with this object.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, GridSpot battleSpot)
        {

            Context sourceContext = battleObject.context;
            Context eventContext = EventBase.CreateEventContext("EventBattleObjectReceiveCollisionUX");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionTargetBattleSpot>(battleSpot);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnBattleObjectReceiveCollisionUX";
        }
    }


    /// <summary>
    /// Removal event; unlike the events above, the source comes from GetOwnerContext() on the
    /// object rather than its context field.
    /// </summary>
    public class EventBattleObjectRemoved : EventBase
    {
        static EventBattleObjectRemoved instance;

        public EventBattleObjectRemoved()
        {
            instance = this;
            contract.label = "On BattleObject Removed (Mechanic)";
            contract.description = "Occurs whenever a battle object is removed.";
        }

        /// <summary>
        /// Occurs whenever a battle object is removed.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, GridSpot spot)
        {

            // GetOwnerContext() is called rather than reading context, so the source is whatever
            // owner that method reports for the object.
            Context sourceContext = battleObject.GetOwnerContext();
            Context eventContext = EventBase.CreateEventContext("EventBattleObjectRemoved");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnBattleObjectRemoved";
        }
    }

    /// <summary>
    /// Aesthetic removal event whose payload is wider than its mechanic twin's: the object under
    /// both the Target and My keys, plus the spot under ValueFunctionMyBattleSpot.
    /// </summary>
    public class EventBattleObjectRemovedUX : EventBase
    {
        static EventBattleObjectRemovedUX instance;

        public EventBattleObjectRemovedUX()
        {
            instance = this;
            contract.label = "On BattleObject Removed (Aesthetic)";
            contract.description = "Occurs whenever a battle object is removed.";
        }

        /// <summary>
        /// Occurs whenever a battle object is removed.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, GridSpot spot)
        {

            // Owner context, like the mechanic removal event.
            Context sourceContext = battleObject.GetOwnerContext();
            Context eventContext = EventBase.CreateEventContext("EventBattleObjectRemovedUX");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            // Same object stored a second time under the My key, so handlers may read it under
            // either key.
            await eventContext.Set<ValueFunctionMyBattleObject>(battleObject);
            // The spot goes under the My spot key, not ValueFunctionTargetBattleSpot as in the
            // enter-spot and move events.
            await eventContext.Set<ValueFunctionMyBattleSpot>(spot);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnBattleObjectRemovedUX";
        }
    }

    /// <summary>
    /// Post-death event; it takes the owner context as source like the removal events and stores
    /// both the object and the spot under Target keys.
    /// </summary>
    public class EventDiedPost : EventBase
    {
        static EventDiedPost instance;

        public EventDiedPost()
        {
            instance = this;
            contract.label = "On Died Post (Mechanic)";
            contract.description = "Occurs whenever a battle object dies, but after the rest of the spell.";
        }

        /// <summary>
        /// Occurs whenever a battle object dies, after the rest of the spell.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, GridSpot spot)
        {

            Context sourceContext = battleObject.GetOwnerContext();
            Context eventContext = EventBase.CreateEventContext("EventDiedPost");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            // Spot kept under the Target spot key, unlike the UX death and removal events, which
            // use the My spot key.
            await eventContext.Set<ValueFunctionTargetBattleSpot>(spot);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnDiedPost";
        }
    }

    /// <summary>
    /// Death event; it is independent of EventDiedPost, and which one runs first is set by whoever
    /// calls the two Dispatch methods.
    /// </summary>
    public class EventDied : EventBase
    {
        static EventDied instance;

        public EventDied()
        {
            instance = this;
            contract.label = "On Died (Mechanic)";
            contract.description = "Occurs whenever a battle object dies.";
        }

        /// <summary>
        /// Occurs whenever a battle object dies.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, GridSpot spot)
        {

            // Owner context, as with removal and post-death.
            Context sourceContext = battleObject.GetOwnerContext();
            Context eventContext = EventBase.CreateEventContext("EventDied");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnDied";
        }
    }

    /// <summary>
    /// Aesthetic death event laid out like EventBattleObjectRemovedUX: object under both Target and
    /// My keys, spot under the My spot key.
    /// </summary>
    public class EventDiedUX : EventBase
    {
        static EventDiedUX instance;

        public EventDiedUX()
        {
            instance = this;
            contract.label = "On Died (Aesthetic)";
            contract.description = "Occurs whenever a battle object dies.";
        }

        /// <summary>
        /// Occurs whenever a battle object dies.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, GridSpot spot)
        {

            // Owner context again, matching EventDied.
            Context sourceContext = battleObject.GetOwnerContext();
            Context eventContext = EventBase.CreateEventContext("EventDiedUX");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionMyBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionMyBattleSpot>(spot);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnDiedUX";
        }
    }

    /// <summary>
    /// Buff-processing event; like the other buff-only events it takes its source context from the
    /// buff itself rather than from any battle object.
    /// </summary>
    public class EventCombatBuffProcessed : EventBase
    {
        static EventCombatBuffProcessed instance;

        public EventCombatBuffProcessed()
        {
            instance = this;
            contract.label = "On Buff Processed (Mechanic)";
            contract.description = "Occurs at the beginning of a turn when buffs process.";
        }

        /// <summary>
        /// Occurs at the beginning of a turn when buffs process.
        /// </summary>
        public static async Task Dispatch(BattleBuff battleBuff)
        {

            // The buff's context is read first, so the buff must be non-null before the event
            // context is created.
            Context sourceContext = battleBuff.context;
            Context eventContext = EventBase.CreateEventContext("EventCombatBuffProcessed");
            // The buff is the single value stored, under ValueFunctionTargetBattleBuff.
            await eventContext.Set<ValueFunctionTargetBattleBuff>(battleBuff);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            // OnCombatBuffProcess drops the -ed of the class name; the UX name follows the same
            // stem.
            return "OnCombatBuffProcess";
        }
    }

    /// <summary>
    /// Aesthetic twin of the buff-processing event with the same buff-only payload.
    /// </summary>
    public class EventCombatBuffProcessedUX : EventBase
    {
        static EventCombatBuffProcessedUX instance;

        public EventCombatBuffProcessedUX()
        {
            instance = this;
            contract.label = "On Buff Processed (Aesthetic)";
            contract.description = "Occurs at the beginning of a turn when buffs process.";
        }

        /// <summary>
        /// Occurs at the beginning of a turn when buffs process.
        /// </summary>
        public static async Task Dispatch(BattleBuff battleBuff)
        {

            Context sourceContext = battleBuff.context;
            Context eventContext = EventBase.CreateEventContext("EventCombatBuffProcessedUX");
            await eventContext.Set<ValueFunctionTargetBattleBuff>(battleBuff);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnCombatBuffProcessUX";
        }
    }

    /// <summary>
    /// Stack-decrease event; Dispatch takes only the buff, so no count of removed stacks is passed
    /// or stored in the event context.
    /// </summary>
    public class EventCombatBuffStacksDecreased : EventBase
    {
        static EventCombatBuffStacksDecreased instance;

        public EventCombatBuffStacksDecreased()
        {
            instance = this;
            contract.label = "On Buff Stacks Decreased (Mechanic)";
            contract.description = "Occurs whenever stacks are removed from a buff.";
        }

        /// <summary>
        /// Occurs whenever stacks are removed from a buff.
        /// </summary>
        public static async Task Dispatch(BattleBuff battleBuff)
        {

            Context sourceContext = battleBuff.context;
            Context eventContext = EventBase.CreateEventContext("EventCombatBuffStacksDecreased");
            await eventContext.Set<ValueFunctionTargetBattleBuff>(battleBuff);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnCombatBuffStacksDecreased";
        }
    }

    /// <summary>
    /// Aesthetic twin of the stack-decrease event.
    /// </summary>
    public class EventCombatBuffStacksDecreasedUX : EventBase
    {
        static EventCombatBuffStacksDecreasedUX instance;

        public EventCombatBuffStacksDecreasedUX()
        {
            instance = this;
            contract.label = "On Buff Stacks Decreased (Aesthetic)";
            contract.description = "Occurs whenever stacks are removed from a buff.";
        }

        /// <summary>
        /// Occurs whenever stacks are removed from a buff.
        /// </summary>
        public static async Task Dispatch(BattleBuff battleBuff)
        {

            Context sourceContext = battleBuff.context;
            Context eventContext = EventBase.CreateEventContext("EventCombatBuffStacksDecreasedUX");
            await eventContext.Set<ValueFunctionTargetBattleBuff>(battleBuff);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnCombatBuffStacksDecreasedUX";
        }
    }

    /// <summary>
    /// Stack-increase event, mirroring the decrease event: buff as source and sole payload, with no
    /// stack count passed.
    /// </summary>
    public class EventCombatBuffStacksIncreased : EventBase
    {
        static EventCombatBuffStacksIncreased instance;

        public EventCombatBuffStacksIncreased()
        {
            instance = this;
            contract.label = "On Buff Stacks Increased (Mechanic)";
            contract.description = "Occurs whenever stacks are added to a buff.";
        }

        /// <summary>
        /// Occurs whenever stacks are added to a buff.
        /// </summary>
        public static async Task Dispatch(BattleBuff battleBuff)
        {

            Context sourceContext = battleBuff.context;
            Context eventContext = EventBase.CreateEventContext("EventCombatBuffStacksIncreased");
            await eventContext.Set<ValueFunctionTargetBattleBuff>(battleBuff);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnCombatBuffStacksIncreased";
        }
    }

    /// <summary>
    /// Aesthetic twin of the stack-increase event.
    /// </summary>
    public class EventCombatBuffStacksIncreasedUX : EventBase
    {
        static EventCombatBuffStacksIncreasedUX instance;

        public EventCombatBuffStacksIncreasedUX()
        {
            instance = this;
            contract.label = "On Buff Stacks Increased (Aesthetic)";
            contract.description = "Occurs whenever stacks are added to a buff.";
        }

        /// <summary>
        /// Occurs whenever stacks are added to a buff.
        /// </summary>
        public static async Task Dispatch(BattleBuff battleBuff)
        {

            Context sourceContext = battleBuff.context;
            Context eventContext = EventBase.CreateEventContext("EventCombatBuffStacksIncreasedUX");
            await eventContext.Set<ValueFunctionTargetBattleBuff>(battleBuff);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnCombatBuffStacksIncreasedUX";
        }
    }



    /// <summary>
    /// Buff-added event; unlike the buff-only events it takes the object as well and uses the
    /// object's context, not the buff's, as source.
    /// </summary>
    public class EventCombatBuffAdded : EventBase
    {
        static EventCombatBuffAdded instance;

        public EventCombatBuffAdded()
        {
            instance = this;
            contract.label = "On Buff Added (Mechanic)";
            contract.description = "Occurs whenever a buff is added to a battle object.";
        }

        /// <summary>
        /// Occurs whenever a buff is added to a battle object.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, BattleBuff battleBuff)
        {

            // Source is the receiving object's context, so it differs from the buff-only events
            // even for the same buff.
            Context sourceContext = battleObject.context;
            Context eventContext = EventBase.CreateEventContext("EventCombatBuffAdded");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionTargetBattleBuff>(battleBuff);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnCombatBuffAdded";
        }
    }
    
    /// <summary>
    /// Aesthetic twin of EventCombatBuffAdded with the same object-plus-buff payload.
    /// </summary>
    public class EventCombatBuffAddedUX : EventBase
    {
        static EventCombatBuffAddedUX instance;

        public EventCombatBuffAddedUX()
        {
            instance = this;
            contract.label = "On Buff Added (Aesthetic)";
            contract.description = "Occurs whenever a buff is added to a battle object.";
        }

        /// <summary>
        /// Occurs whenever a buff is added to a battle object.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, BattleBuff battleBuff)
        {

            Context sourceContext = battleObject.context;
            Context eventContext = EventBase.CreateEventContext("EventCombatBuffAddedUX");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionTargetBattleBuff>(battleBuff);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnCombatBuffAddedUX";
        }
    }

    /// <summary>
    /// Expiry event carrying only the buff, with the buff's context as source; removal has its own
    /// event pair that also passes the object.
    /// </summary>
    public class EventCombatBuffExpire : EventBase
    {
        static EventCombatBuffExpire instance;

        public EventCombatBuffExpire()
        {
            instance = this;
            contract.label = "On Combat Buff Expire";
            contract.description = "Occurs when a combat buff expires. (Mechanic)";
        }

        /// <summary>
        /// Occurs whenever a buff expires. This is NOT whenever a buff is removed, including when removing individual stacks.
        /// </summary>
        public static async Task Dispatch(BattleBuff battleBuff)
        {

            // Buff's own context, as with the other buff-only events.
            Context sourceContext = battleBuff.context;
            Context eventContext = EventBase.CreateEventContext("EventCombatBuffExpire");
            await eventContext.Set<ValueFunctionTargetBattleBuff>(battleBuff);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnCombatBuffExpire";
        }
    }

    

    /// <summary>
    /// Aesthetic twin of EventCombatBuffExpire; its label matches the mechanic one and only the
    /// description marks it.
    /// </summary>
    public class EventCombatBuffExpireUX : EventBase
    {
        static EventCombatBuffExpireUX instance;

        public EventCombatBuffExpireUX()
        {
            instance = this;
            contract.label = "On Combat Buff Expire";
            contract.description = "Occurs when a combat buff expires. (Aesthetic)";
        }

        /// <summary>
        /// Occurs whenever a buff expires. This is NOT whenever a buff is removed, including when removing individual stacks.
        /// </summary>
        public static async Task Dispatch(BattleBuff battleBuff)
        {

            Context sourceContext = battleBuff.context;
            Context eventContext = EventBase.CreateEventContext("EventCombatBuffExpireUX");
            await eventContext.Set<ValueFunctionTargetBattleBuff>(battleBuff);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnCombatBuffExpireUX";
        }
    }

    /// <summary>
    /// Removal event taking both object and buff, with the object's context as source, matching the
    /// buff-added pair's layout.
    /// </summary>
    public class EventCombatBuffRemoved : EventBase
    {
        static EventCombatBuffRemoved instance;

        public EventCombatBuffRemoved()
        {
            instance = this;
            contract.label = "On Combat Buff Removed";
            contract.description = "Occurs when a combat buff is removed by any method. (Mechanic)";
        }

        /// <summary>
        /// Occurs whenever a battle object has its buffs removed.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, BattleBuff battleBuff)
        {

            // The object's context, not the buff's, is the source for removal.
            Context sourceContext = battleObject.context;
            Context eventContext = EventBase.CreateEventContext("EventCombatBuffRemoved");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionTargetBattleBuff>(battleBuff);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnCombatBuffRemoved";
        }
    }



    /// <summary>
    /// Aesthetic twin of EventCombatBuffRemoved; same label, description differs.
    /// </summary>
    public class EventCombatBuffRemovedUX : EventBase
    {
        static EventCombatBuffRemovedUX instance;

        public EventCombatBuffRemovedUX()
        {
            instance = this;
            contract.label = "On Combat Buff Removed";
            contract.description = "Occurs when a combat buff is removed by any method. (Aesthetic)";
        }

        /// <summary>
        /// Occurs whenever a battle object has its buffs removed.
        /// </summary>
        public static async Task Dispatch(BattleObject battleObject, BattleBuff battleBuff)
        {

            Context sourceContext = battleObject.context;
            Context eventContext = EventBase.CreateEventContext("EventCombatBuffRemovedUX");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionTargetBattleBuff>(battleBuff);
            await instance.DispatchEvent(sourceContext, eventContext);

        }

        public override string GetTypeName()
        {
            return "OnCombatBuffRemovedUX";
        }
    }

    /// <summary>
    /// Item-use event with no UX twin; it is the only event here that stores an item and a caster,
    /// with the item's owner context as source.
    /// </summary>
    public class EventEquippedItemUsedOnSpot : EventBase
    {
        static EventEquippedItemUsedOnSpot instance;

        public EventEquippedItemUsedOnSpot()
        {
            instance = this;
            contract.label = "On Equipped Item Used On Spot";
            contract.description = "Occurs when an equipped item- like a weapon- is used on a spot on the battlefield. If the item is not equipped, it will use UseItemOnSpot instead.";
        }

        /// <summary>
        /// Takes the item, the BattleObject using it and the target spot; each is stored under its
        /// own Target key before dispatch.
        /// </summary>
        public static async Task Dispatch(Item item, BattleObject caster, GridSpot battleSpot)
        {
            // GetOwnerContext() on the item, so the source is the item's owner rather than the
            // caster's context.
            Context sourceContext = item.GetOwnerContext();
            Context eventContext = EventBase.CreateEventContext("EventEquippedItemUsedOnSpot");
            await eventContext.Set<ValueFunctionTargetItem>(item);
            // The caster goes under ValueFunctionTargetCaster rather than the battle-object key
            // other events use.
            await eventContext.Set<ValueFunctionTargetCaster>(caster);
            await eventContext.Set<ValueFunctionTargetBattleSpot>(battleSpot);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            // Type name without the On prefix used by the other events in this file.
            return "EquippedItemUsedOnSpot";
        }
    }
}
