/*
 * Defines the battle record types that describe single combat occurrences: buff changes, movement,
 * collisions, damage, resource changes, and the starts of phases, rounds and turns. Most records
 * keep their subject in target along with a few payload fields. Each exposes two async passes:
 * Dispatch raises the gameplay event, and DispatchUX raises the matching UX event or drives the
 * combat scene directly. Buff records share the buff field and its display name through
 * BuffRelatedRecord, and several implement IBattleLoggable to give a one-line log entry.
 * SortByTargetPositions orders records by their targets' grid sort order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    /// <summary>
    /// Data-only record of a blackboard value change; delta is stored as given next to both amounts
    /// rather than derived from them here.
    /// </summary>
    public class BlackboardValueAdjusted : BattleRecord
    {
        public string name;
        public int originalAmount;
        public int resultingAmount;
        public int delta;
    }

    /// <summary>
    /// Record for a buff that ran out on its own; unlike BuffRemovedRecord, its events receive only
    /// the buff and not the target.
    /// </summary>
    public class BuffExpireRecord : BuffRelatedRecord, IBattleLoggable
    {
        public BuffExpireRecord(BattleBuff buff, BattleObject target)
        {
            this.buff = buff;
            this.target = target;
        }

        public async override Task Dispatch()
        {
            await EventCombatBuffExpire.Dispatch(buff);
        }

        public async override Task DispatchUX()
        {
            await EventCombatBuffExpireUX.Dispatch(buff);
        }

        /// <summary>
        /// Invisible buff templates yield an empty string instead of a line, so hidden buffs leave
        /// no log text; visible ones read like indent + "Target lost Shield (expired)."
        /// </summary>
        public string GetLog(string indent)
        {
            if(buff.myTemplate.isVisible == false)
            {
                return "";
            }

            return indent + TargetName + " lost " + BuffName + " (expired).";
        }

        /// <summary>
        /// Debug text built from raw object names and the record's tag, unlike GetLog, which uses
        /// the log display names.
        /// </summary>
        public override string ToString()
        {
            return "Buff " + buff.name + " has expired on " + target.name + " (\"" + tag + "\")";
        }
    }

    /// <summary>
    /// Shared base for buff records: holds the buff and resolves its display name through
    /// BattleLog, so every buff log line names it the same way.
    /// </summary>
    public class BuffRelatedRecord : BattleRecord
    {
        public BattleBuff buff;

        public string BuffName { get { return BattleLog.GetName(buff); } }
    }

    /// <summary>
    /// Record for a buff taken off a target; its events receive both the target and the buff.
    /// </summary>
    public class BuffRemovedRecord : BuffRelatedRecord, IBattleLoggable
    {
        public BuffRemovedRecord(BattleBuff buff, BattleObject target)
        {
            this.buff = buff;
            this.target = target;
        }

        public async override Task Dispatch()
        {
            await EventCombatBuffRemoved.Dispatch(target, buff);
        }

        public async override Task DispatchUX()
        {
            await EventCombatBuffRemovedUX.Dispatch(target, buff);
        }

        public string GetLog(string indent)
        {
            if(buff.myTemplate.isVisible == false)
            {
                return "";
            }

            return indent + TargetName + " lost " + BuffName + ".";
        }

        public override string ToString()
        {
            return "Buff " + buff.name + " was removed from " + target.name + " (\"" + tag + "\")";
        }
    }

    /// <summary>
    /// Data-only record of a spell use, with the chosen spots and power level; it adds no dispatch
    /// behavior of its own.
    /// </summary>
    public class CastRecord : BattleRecord //when an action is used
    {
        public Spell spell;
        public List<GridSpot> targetedSpots;
        public float powerLevel;
    }

    /// <summary>
    /// Record for an object that struck something at gridSpot; ReceiveCollisionRecord is the
    /// counterpart raised through the receive-collision events.
    /// </summary>
    public class CauseCollisionRecord : BattleRecord
    {
        public GridSpot gridSpot;

        public CauseCollisionRecord(BattleObject battleObject, GridSpot gridSpot)
        {
            this.target = battleObject;
            this.gridSpot = gridSpot;
        }

        public async override Task Dispatch()
        {
            await EventBattleObjectCauseCollision.Dispatch(target, gridSpot);
        }

        public async override Task DispatchUX()
        {
            await EventBattleObjectCauseCollisionUX.Dispatch(target, gridSpot);
        }

        public override string ToString()
        {
            return $"Battle object {target.name} received a collision from {gridSpot} (\"{tag}\")";
        }
    }

    /// <summary>
    /// Record for an object hitting the grid boundary; only the object is passed to both events.
    /// </summary>
    public class CollideWithEdgeRecord : BattleRecord
    {
        public CollideWithEdgeRecord(BattleObject battleObject)
        {
            this.target = battleObject;
        }

        public async override Task Dispatch()
        {
            await EventBattleObjectCollideWithEdge.Dispatch(target);
        }

        public async override Task DispatchUX()
        {
            await EventBattleObjectCollideWithEdgeUX.Dispatch(target);
        }

        public override string ToString()
        {
            return "Battle object " + target.name + " collided with the BattleGrid edge (\"" + tag + "\")";
        }
    }

    /// <summary>
    /// Record whose only effect is a text banner in the combat scene; it has no gameplay effect.
    /// </summary>
    public class CombatBannerRecord : DamageRecord
    {
        private string text;
        private float duration;

        /// <summary>
        /// A duration of 0, the default, tells DispatchUX to use the standard 2.25 banner time.
        /// </summary>
        public CombatBannerRecord(string text, float duration = 0f)
        {
            this.text = text;
            this.duration = duration;
        }

        /// <summary>
        /// Left empty so nothing is raised in the gameplay pass; the banner is purely
        /// presentational.
        /// </summary>
        public async override Task Dispatch()
        {
            //does nothing
        }

        public async override Task DispatchUX()
        {
            // Exact comparison against the default: any other value, negatives included, goes
            // straight to ShowBanner. Example: new CombatBannerRecord("Victory") shows for 2.25,
            // while a duration of 4 shows for 4.
            if (duration == 0f)
            {
                await SceneCombat.instance.ShowBanner(text, 2.25f);
            }
            else
            {
                await SceneCombat.instance.ShowBanner(text, duration);
            }
        }

        /// <summary>
        /// Matches only this exact type, so even though it derives from DamageRecord,
        /// IsOfType(typeof(DamageRecord)) returns false for a banner.
        /// </summary>
        public override bool IsOfType(Type type)
        {
            return type == typeof(CombatBannerRecord);
        }
    }

    /// <summary>
    /// Record marking that a buff on a target went through its processing step; only the buff is
    /// passed to the events.
    /// </summary>
    public class CombatBuffProcessedRecord : BuffRelatedRecord
    {
        public CombatBuffProcessedRecord(BattleBuff buff, BattleObject target)
        {
            this.buff = buff;
            this.target = target;
        }

        public async override Task Dispatch()
        {
            await EventCombatBuffProcessed.Dispatch(buff);
        }

        public async override Task DispatchUX()
        {
            await EventCombatBuffProcessedUX.Dispatch(buff);
        }

        public override string ToString()
        {
            return "Buff " + buff.name + " on " + target.name + " was processed. (\"" + tag + "\")";
        }
    }

    /// <summary>
    /// Marker type with no fields or overrides; its type alone carries the meaning.
    /// </summary>
    public class CompanionDied : BattleRecord
    {
    }

    /// <summary>
    /// Base for damage-related records. IsOfType compares the exact type, and subclasses that do
    /// not override it (TookDamage, MissRecord) inherit this version, so they answer true for
    /// typeof(DamageRecord) and false for their own type.
    /// </summary>
    public class DamageRecord : BattleRecord
    {
        public override bool IsOfType(Type type)
        {
            return type == typeof(DamageRecord);
        }
    }

    /// <summary>
    /// Record for a buff losing stacks; the log text is fixed at one stack, and only the buff goes
    /// to the events.
    /// </summary>
    public class DecreaseBuffStacksRecord : BuffRelatedRecord, IBattleLoggable
    {
        public DecreaseBuffStacksRecord(BattleBuff buff, BattleObject target)
        {
            this.buff = buff;
            this.target = target;
        }

        public async override Task Dispatch()
        {
            await EventCombatBuffStacksDecreased.Dispatch(buff);
        }

        public async override Task DispatchUX()
        {
            await EventCombatBuffStacksDecreasedUX.Dispatch(buff);
        }

        public string GetLog(string indent)
        {
            if(buff.myTemplate.isVisible == false)
            {
                return "";
            }

            return indent + TargetName + " lost 1 stack of " + BuffName + ".";
        }

        public override string ToString()
        {
            return "Removed stacks from buff " + buff.name + " on " + target.name + " (\"" + tag + "\")";
        }
    }

    /// <summary>
    /// Record that opens the enemy phase; the gameplay event gets the battle, and the UX pass runs
    /// a fixed sequence.
    /// </summary>
    public class EnemyPhaseStartedRecord : BattleRecord
    {
        private Battle battle;

        public EnemyPhaseStartedRecord(Battle battle)
        {
            this.battle = battle;
        }

        public async override Task Dispatch()
        {
            await EventBattleEnemyPhaseStarted.Dispatch(battle);
        }

        /// <summary>
        /// Order matters here: the banner is awaited for its full 1.25, then a further 250 ms pause
        /// passes (Task.Delay takes milliseconds) before UX listeners hear that the phase started,
        /// so their effects follow the banner instead of overlapping it.
        /// </summary>
        public async override Task DispatchUX()
        {
            await SceneCombat.instance.ShowBanner("Enemies' Turn", 1.25f);
            await Task.Delay(250);
            await EventBattleEnemyPhaseStartedUX.Dispatch(battle);
        }
    }
    
    /// <summary>
    /// Record for an object arriving on a grid spot; the target and spot go to both events.
    /// </summary>
    public class EnterSpotRecord : BattleRecord
    {
        public GridSpot gridSpot;

        public EnterSpotRecord(BattleObject battleObject, GridSpot gridSpot)
        {
            this.target = battleObject;
            this.gridSpot = gridSpot;
        }

        public async override Task Dispatch()
        {
            await EventBattleObjectEnterSpot.Dispatch(target, gridSpot);
        }

        public async override Task DispatchUX()
        {
            await EventBattleObjectEnterSpotUX.Dispatch(target, gridSpot);
        }
    }

    /// <summary>
    /// Record opening the environment phase; unlike the enemy and player phases, it shows no banner
    /// and only forwards the battle.
    /// </summary>
    public class EnvironmentPhaseStartedRecord : BattleRecord
    {
        private Battle battle;

        public EnvironmentPhaseStartedRecord(Battle battle)
        {
            this.battle = battle;
        }

        public async override Task Dispatch()
        {
            await EventBattleEnvironmentPhaseStarted.Dispatch(battle);
        }

        public async override Task DispatchUX()
        {
            await EventBattleEnvironmentPhaseStartedUX.Dispatch(battle);
        }
    }

    /// <summary>
    /// Data-only record of a move that did not happen, holding the object and the spots it was
    /// moving between.
    /// </summary>
    public class FailedToMoveBattleObjectRecord : BattleRecord
    {
        public BattleObject battleObject;
        public GridSpot oldSpot;
        public GridSpot newSpot;

        //also see MoveBattleObjectRecord
    }

    public class ForcedMovementRecord : BattleRecord //for when the motion is caused by something like a passive area effect, rather than a conscious decision by a battle object.
    {
        public GridSpot gridSpot;

        public ForcedMovementRecord(BattleObject battleObject, GridSpot gridSpot)
        {
            this.target = battleObject;
            this.gridSpot = gridSpot;
        }

        /// <summary>
        /// Shares the move events with MovementRecord; the "Pushed" reason string is what separates
        /// it from a chosen "Decision" move.
        /// </summary>
        public async override Task Dispatch()
        {
            await EventBattleObjectMove.Dispatch(target, gridSpot, "Pushed");
        }

        public async override Task DispatchUX()
        {
            await EventBattleObjectMoveUX.Dispatch(target, gridSpot, "Pushed");
        }

        public override string ToString()
        {
            return $"Moved battle object {target.name} to {gridSpot} (\"{tag}\")";
        }
    }

    /// <summary>
    /// Record of action points gained; the record itself is handed to the target's AP bar, so the
    /// bar gets the gain together with the value before it and the maximum.
    /// </summary>
    public class GainedAP : BattleRecord
    {
        public int ap;
        public int originalAP, maxAP;

        public GainedAP(int ap, int originalAP, int maxAP, BattleObject target)
        {
            this.ap = ap;
            this.originalAP = originalAP;
            this.maxAP = maxAP;
            this.target = target;
        }

        /// <summary>
        /// Only the UX pass is overridden here; the gameplay pass keeps BattleRecord's behavior.
        /// </summary>
        public async override Task DispatchUX()
        {
            target.UpdateAPBar(this);
        }
    }

    /// <summary>
    /// Ara counterpart of GainedAP: the whole record goes to the target's Ara bar.
    /// </summary>
    public class GainedAra : BattleRecord
    {
        public int ara;
        public int originalAra;
        public int maxAra;

        public GainedAra(int ara, int originalAra, int maxAra, BattleObject target)
        {
            this.ara = ara;
            this.originalAra = originalAra;
            this.maxAra = maxAra;
            this.target = target;
        }

        public async override Task DispatchUX()
        {
            target.UpdateAraBar(this);
        }
    }

    public class GainedResistanceRecord : BattleRecord
    {

    }

    /// <summary>
    /// Record for a buff gaining stacks; like the decrease record, its log line names a single
    /// stack and only the buff goes to the events.
    /// </summary>
    public class IncreaseBuffStacksRecord : BuffRelatedRecord, IBattleLoggable
    {
        public IncreaseBuffStacksRecord(BattleBuff buff, BattleObject target)
        {
            this.buff = buff;
            this.target = target;
        }

        public async override Task Dispatch()
        {
            await EventCombatBuffStacksIncreased.Dispatch(buff);
        }

        public async override Task DispatchUX()
        {
            await EventCombatBuffStacksIncreasedUX.Dispatch(buff);
        }

        public string GetLog(string indent)
        {
            if(buff.myTemplate.isVisible == false)
            {
                return "";
            }

            return indent + TargetName + " gained 1 stack of " + BuffName + ".";
        }

        public override string ToString()
        {
            return "Added stacks to buff " + buff.name + " on " + target.name + " (\"" + tag + "\")";
        }
    }

    /// <summary>
    /// Data-only record naming the object given an extra turn.
    /// </summary>
    public class InjectedBonusTurn : BattleRecord
    {
        public BattleObject battleObject;
    }

    /// <summary>
    /// A miss as a payload-free damage record; through DamageRecord's exact-type IsOfType, it
    /// answers true only for typeof(DamageRecord).
    /// </summary>
    public class MissRecord : DamageRecord
    {
    }

    public class MoveBattleObjectRecord : BattleRecord //for when the motion is a consious decision by a battle object (they moved willingly)
    {
        public BattleObject battleObject;
        public GridSpot oldSpot;
        public GridSpot newSpot;
    }

    /// <summary>
    /// Record for a chosen move. It is an AbilityPerformed and carries the route taken, but only
    /// the target and destination spot reach the events, tagged "Decision".
    /// </summary>
    public class MovementRecord : AbilityPerformed
    {
        public GridSpot gridSpot;
        public BattleGrid.Route route;

        public MovementRecord(BattleObject battleObject, GridSpot gridSpot, BattleGrid.Route route)
        {
            this.target = battleObject;
            this.gridSpot = gridSpot;
            this.route = route;
        }

        public async override Task Dispatch()
        {
            await EventBattleObjectMove.Dispatch(target, gridSpot, "Decision");
        }

        public async override Task DispatchUX()
        {
            await EventBattleObjectMoveUX.Dispatch(target, gridSpot, "Decision");
        }
    }

    /// <summary>
    /// Record for a battle object's turn starting; with no constructor, target is assigned by
    /// whoever creates it and is what both events receive.
    /// </summary>
    public class NewTurnStartedRecord : BattleRecord
    {
        public async override Task Dispatch()
        {
            await EventBattleNewTurnStarted.Dispatch(target);
        }

        public async override Task DispatchUX()
        {
            await EventBattleNewTurnStartedUX.Dispatch(target);
        }
    }

    public class PlayerDied : BattleRecord
    {
    }

    /// <summary>
    /// Adds no behavior; it dispatches exactly like NewTurnStartedRecord and differs only in type.
    /// </summary>
    public class PlayerNewTurnStarted : NewTurnStartedRecord
    {

    }

    /// <summary>
    /// Record opening the player phase; the banner shows the battle's turnsTaken, e.g. "Player Turn
    /// 3" when turnsTaken is 3.
    /// </summary>
    public class PlayerPhaseStartedRecord : BattleRecord
    {
        private Battle battle;

        public PlayerPhaseStartedRecord(Battle battle)
        {
            this.battle = battle;
        }

        public async override Task Dispatch()
        {
            await EventBattlePlayerPhaseStarted.Dispatch(battle);
        }

        public async override Task DispatchUX()
        {
            // ShowBanner is not awaited here, unlike in the enemy phase, so the sidebar update and
            // the UX event go ahead without waiting for the banner to finish.
            SceneCombat.instance.ShowBanner("Player Turn " + battle.turnsTaken, 2.25f);
            SceneCombat.instance.UpdateSidebarButtonInteractability();
            await EventBattlePlayerPhaseStartedUX.Dispatch(battle);
        }
    }

    /// <summary>
    /// Record for an object that was collided with at gridSpot; CauseCollisionRecord covers the
    /// other side.
    /// </summary>
    public class ReceiveCollisionRecord : BattleRecord
    {
        public GridSpot gridSpot;

        public ReceiveCollisionRecord(BattleObject battleObject, GridSpot gridSpot)
        {
            this.target = battleObject;
            this.gridSpot = gridSpot;
        }

        public async override Task Dispatch()
        {
            await EventBattleObjectReceiveCollision.Dispatch(target, gridSpot);
        }

        public async override Task DispatchUX()
        {
            await EventBattleObjectReceiveCollisionUX.Dispatch(target, gridSpot);
        }

        public override string ToString()
        {
            return $"Battle object {target.name} collided with an object at {gridSpot} (\"{tag}\")";
        }
    }

    /// <summary>
    /// Log-only buff record: it has no constructor and no dispatch overrides, so buff and target
    /// are set by its creator, and its log line matches BuffRemovedRecord's.
    /// </summary>
    public class RemoveBuffRecord : BuffRelatedRecord, IBattleLoggable
    {
        public string GetLog(string indent)
        {
            if(buff.myTemplate.isVisible == false)
            {
                return "";
            }

            return indent + TargetName + " lost " + BuffName + ".";
        }
    }

    /// <summary>
    /// Record opening a new round; it only forwards the battle to both round-started events.
    /// </summary>
    public class RoundStartedRecord : BattleRecord
    {
        private Battle battle;

        public RoundStartedRecord(Battle battle)
        {
            this.battle = battle;
        }

        public async override Task Dispatch()
        {
            await EventBattleNewRoundStarted.Dispatch(battle);
        }

        public async override Task DispatchUX()
        {
            await EventBattleNewRoundStartedUX.Dispatch(battle);
        }
    }

    /// <summary>
    /// Empty overrides make a skipped turn dispatch nothing in either pass while it still counts as
    /// an AbilityPerformed.
    /// </summary>
    public class SkippedTurn : AbilityPerformed
    {
        public async override Task Dispatch()
        {
        }

        public async override Task DispatchUX()
        {
        }
    }

    /// <summary>
    /// IComparer that orders records by their targets' grid sort order, placing targetless records
    /// first.
    /// </summary>
    public class SortByTargetPositions : IComparer<BattleRecord>
    {
        public int Compare(BattleRecord x, BattleRecord y)
        {
            // Applies only when both records have targets; a target without a PositionComponent
            // counts as sort order 0. Example: orders 3 and 1 return a positive value, placing x
            // after y; equal orders fall through and end at 0.
            if (x.target != null && y.target != null)
            {
                int xObjOrder = x.target.Get<PositionComponent>()?.GetSortOrder() ?? 0;
                int yObjOrder = y.target.Get<PositionComponent>()?.GetSortOrder() ?? 0;
                if (xObjOrder != yObjOrder) return xObjOrder.CompareTo(yObjOrder);
            }

            // Records without a target sort before records that have one, and two targetless
            // records compare equal.
            if (x.target != null && y.target == null) return 1; //x is higher
            if (x.target == null && y.target != null) return -1;

            return 0;
        }
    }

    /// <summary>
    /// Record for an object placed on the battlefield; it uses its own battleObject and spot
    /// fields, set by its creator, rather than target.
    /// </summary>
    public class SpawnBattleObjectRecord : BattleRecord
    {
        public BattleObject battleObject;
        public GridSpot spot;

        public async override Task Dispatch()
        {
            await EventBattleObjectAddedToBattlefield.Dispatch(battleObject, spot);
        }

        /// <summary>
        /// The UX event is awaited first, so its listeners finish before AddGridBattleObject is
        /// called for the object.
        /// </summary>
        public async override Task DispatchUX()
        {
            await EventBattleObjectAddedToBattlefieldUX.Dispatch(battleObject, spot);
            await SceneCombat.instance.AddGridBattleObject(battleObject);
        }
    }

    /// <summary>
    /// Record of damage landing on a target, holding HP and protection before and after, plus their
    /// maxima; its log text comes from the Damage itself.
    /// </summary>
    public class TookDamage : DamageRecord, IBattleLoggable
    {
        public Damage damage;

        public int originalProtection;
        public int resultingProtection;
        public int maxProtection;

        public int originalHP;
        public int resultingHP;
        public int maxHP;

        public TookDamage(Damage damage, BattleObject target, int originalHP, int resultingHP, int maxHP, int originalProtection, int resultingProtection, int maxProtection)
        {
            this.damage = damage;
            this.target = target;
            this.originalHP = originalHP;
            this.resultingHP = resultingHP;
            this.maxHP = maxHP;
            this.originalProtection = originalProtection;
            this.resultingProtection = resultingProtection;
            this.maxProtection = maxProtection;
        }

        public async override Task Dispatch()
        {
            await EventTookDamage.Dispatch(target, damage);
        }

        /// <summary>
        /// The health component receives this record and fires its events first, and the UX event
        /// follows. Get&lt;HealthComponent&gt;() is used without a null check, so the target is
        /// expected to have one.
        /// </summary>
        public async override Task DispatchUX()
        {
            target.Get<HealthComponent>().FireEventsFor(this);
            await EventTookDamageUX.Dispatch(target, damage);
        }

        public string GetLog(string indent)
        {
            return damage.GetLog(indent);
        }

        /// <summary>
        /// Debug summary built on the final damage amount; the spot is added only when the target
        /// has a PositionComponent. Example: 7 final damage on a positioned target gives TookDamage
        /// - 7 to &lt;spot&gt; ("&lt;tag&gt;").
        /// </summary>
        public override string ToString()
        {
            int dealt = damage.GetFinalDamageAmount();

            string output = $"TookDamage - {dealt} ";
            PositionComponent targetPosition = target.Get<PositionComponent>();

            if (targetPosition != null)
            {
                output += $"to {targetPosition.currentSpot} ";
            }
            output += "(\"" + tag + "\")";

            return output;
        }
    }

    /// <summary>
    /// Record for a battle object's turn ending; target, assigned by the creator, goes to both
    /// events.
    /// </summary>
    public class TurnEndedRecord : BattleRecord
    {
        public async override Task Dispatch()
        {
            await EventBattleTurnEnded.Dispatch(target);
        }

        public async override Task DispatchUX()
        {
            await EventBattleTurnEndedUX.Dispatch(target);
        }
    }

    /// <summary>
    /// Spending counterpart of GainedAP; UpdateAPBar is given this record in the same way.
    /// </summary>
    public class UsedAP : BattleRecord
    {
        public int ap;
        public int originalAP, maxAP;

        public UsedAP(int ap, int originalAP, int maxAP, BattleObject target)
        {
            this.ap = ap;
            this.originalAP = originalAP;
            this.maxAP = maxAP;
            this.target = target;
        }

        public async override Task DispatchUX()
        {
            target.UpdateAPBar(this);
        }
    }

    /// <summary>
    /// Spending counterpart of GainedAra, handed to UpdateAraBar in the same way.
    /// </summary>
    public class UsedAra : BattleRecord
    {
        public int ara;
        public int originalAra;
        public int maxAra;

        public UsedAra(int ara, int originalAra, int maxAra, BattleObject target)
        {
            this.ara = ara;
            this.originalAra = originalAra;
            this.maxAra = maxAra;
            this.target = target;
        }

        public async override Task DispatchUX()
        {
            target.UpdateAraBar(this);
        }
    }

}
