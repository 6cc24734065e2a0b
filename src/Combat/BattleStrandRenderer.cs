/*
 * Base for code that plays back the records of a battle strand as UX events in a chosen order.
 * Init must be awaited before Execute, since it loads the strand's records, the battle and a fresh
 * usedRecords list from the context. A subclass's Execute calls HandleEvents with predicates built
 * by WithTag, OfType, ThatAreUnused and the rest. The matching records are sorted and dispatched
 * with their paired records, and both are added to usedRecords so later passes can skip them
 * through ThatAreUnused. The static Type fields are ready-made arguments for OfType and
 * OfAnyOfThese.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public abstract class BattleStrandRenderer
    {
        protected static readonly Type usedAP = typeof(UsedAP);
        protected static readonly Type usedAra = typeof(UsedAra);
        protected Battle battle;
        protected Context context;
        
        protected List<BattleRecord> records;

        protected static readonly Type onDamaged = typeof(DamageRecord);
        protected static readonly Type onBuffAdded = typeof(AddBuffRecord);
        protected static readonly Type onBuffRemoved = typeof(RemoveBuffRecord);
        protected static readonly Type onBuffExpired = typeof(BuffExpireRecord);
        
        protected static readonly Type onBuffStacksIncreased = typeof(IncreaseBuffStacksRecord);
        protected static readonly Type onBuffStacksDecreased = typeof(DecreaseBuffStacksRecord);
        protected static readonly Type onDied = typeof(BattleObjectDied);
        protected static readonly Type onBattleObjectSpawned = typeof(SpawnBattleObjectRecord);
        protected static readonly Type onCombatBannerRecord = typeof(CombatBannerRecord);
        protected static readonly Type onAbilityPerformed = typeof(AbilityPerformed);

        protected enum Sort
        {
            ByTargetPosition,
        }
        
        protected enum Style
        {
            Simultaneous,
            Sequential,
        }

        public BattleStrandRenderer(Context context)
        {
            this.context = context;
        }

        public async Task Init()
        {
            var battleStrand = await context.Get<ValueFunctionBattleStrand, BattleStrand>();
            records = battleStrand.battleRecords;
            // A new list on each Init, so records marked used in one run are not carried into the
            // next.
            usedRecords = new List<EventRecord>();
            battle = await context.Get<ValueFunctionMyBattle, Battle>();
        }

        public abstract Task Execute();

        protected Func<BattleRecord, bool> WithTag(string bucket)
        {
            return record => record.tag == bucket;
        }

        protected Func<BattleRecord, bool> WithoutTags(params string[] buckets)
        {
            return record => record.tag.IsNotOneOf(buckets);
        }

        protected Func<BattleRecord, bool> OfType(Type type)
        {
            return record => record.IsOfType(type);
        }

        protected Func<BattleRecord, bool> NotOfType(Type type)
        {
            return record => !record.IsOfType(type);
        }

        protected Func<BattleRecord, bool> OfAnyOfThese(params Type[] types)
        {
            // Matches when the record is of at least one of the given types; with no types given
            // it matches nothing.
            return record => types.Any(type => record.IsOfType(type));
        }
        
        protected bool ToPlayer(BattleRecord record)
        {
            return record.target == battle.Player;
        }

        protected List<EventRecord> usedRecords;
        
        /// <summary>
        /// Filters only against what earlier HandleEvents calls have added to usedRecords.
        /// </summary>
        protected Func<BattleRecord, bool> ThatAreUnused()
        {
            return record => !usedRecords.Contains(record);
        }

        protected async Task HandleEvents(Style style, Sort sortType, params Func<BattleRecord, bool>[] conditions)
        {
            var recordsToRender = FilterRecords(conditions);
            var sorted = SortBy(sortType, recordsToRender);

            // Sequential awaits each record's dispatch and its paired dispatch before moving to
            // the next record.
            if (style == Style.Sequential)
            {
                foreach (var record in sorted)
                {
                    await record.DispatchUX();
                    await record.DispatchPairedUX();
                    // Paired records are marked used along with the record so a later
                    // ThatAreUnused filter skips them too.
                    usedRecords.Add(record);
                    usedRecords.AddRange(record.pairedRecords);
                }
            }
            else if (style == Style.Simultaneous)
            {
                // Simultaneous starts every dispatch without awaiting it, so all records play at
                // once and this method can return before they finish.
                foreach (var record in sorted)
                {
                    record.DispatchUX();
                    record.DispatchPairedUXImmediately();
                    usedRecords.Add(record);
                    usedRecords.AddRange(record.pairedRecords);
                }
            }
        }

        protected async Task HandleEvents(float delayInSeconds, Sort sortType, params Func<BattleRecord, bool>[] conditions)
        {
            var recordsToRender = FilterRecords(conditions);
            var sorted = SortBy(sortType, recordsToRender);

            foreach (var record in sorted)
            {
                // The delay comes before each record, the first one included: at 0.25 seconds,
                // three records dispatch at about 250, 500 and 750 ms. Dispatches are not awaited,
                // so they overlap.
                await Task.Delay((int)(delayInSeconds * 1000));
                record.DispatchUX();
                record.DispatchPairedUXImmediately();
                usedRecords.Add(record);
                usedRecords.AddRange(record.pairedRecords);
            }
        }

        /// <summary>
        /// The fixed-arity overloads exist because a params array must be the last parameter, which
        /// would leave no room for defaulted style and sort after it; they all forward to the
        /// params versions.
        /// </summary>
        protected async Task HandleEvents(
            Style style = Style.Sequential,
            Sort sort = Sort.ByTargetPosition)
        {
            // With no conditions every record matches, including ones already used.
            await HandleEvents(style, sort, new Func<BattleRecord, bool>[]{});
        }

        protected async Task HandleEvents(
            Func<BattleRecord, bool> condition1,
            Style style = Style.Sequential,
            Sort sort = Sort.ByTargetPosition)
        {
            await HandleEvents(style, sort, new []{
                condition1,
            });
        }

        protected async Task HandleEvents(
            Func<BattleRecord, bool> condition1,
            Func<BattleRecord, bool> condition2,
            Style style = Style.Sequential,
            Sort sort = Sort.ByTargetPosition)
        {
            await HandleEvents(style, sort, new []{
                condition1,
                condition2,
            });
        }

        protected async Task HandleEvents(
            Func<BattleRecord, bool> condition1,
            Func<BattleRecord, bool> condition2,
            Func<BattleRecord, bool> condition3,
            Style style = Style.Sequential,
            Sort sort = Sort.ByTargetPosition)
        {
            await HandleEvents(style, sort, new []{
                condition1,
                condition2,
                condition3,
            });
        }

        protected async Task HandleEvents(
            float delayInSeconds,
            Sort sort = Sort.ByTargetPosition)
        {
            await HandleEvents(delayInSeconds, sort, new Func<BattleRecord, bool>[]{});
        }

        protected async Task HandleEvents(
            Func<BattleRecord, bool> condition1,
            float delayInSeconds,
            Sort sort = Sort.ByTargetPosition)
        {
            await HandleEvents(delayInSeconds, sort, new []{
                condition1,
            });
        }

        protected async Task HandleEvents(
            Func<BattleRecord, bool> condition1,
            Func<BattleRecord, bool> condition2,
            float delayInSeconds,
            Sort sort = Sort.ByTargetPosition)
        {
            await HandleEvents(delayInSeconds, sort, new []{
                condition1,
                condition2,
            });
        }

        protected async Task HandleEvents(
            Func<BattleRecord, bool> condition1,
            Func<BattleRecord, bool> condition2,
            Func<BattleRecord, bool> condition3,
            float delayInSeconds,
            Sort sort = Sort.ByTargetPosition)
        {
            await HandleEvents(delayInSeconds, sort, new []{
                condition1,
                condition2,
                condition3,
            });
        }
        
        private List<BattleRecord> SortBy(Sort type, List<BattleRecord> recordsToSort)
        {
            // Any Sort value without its own case leaves the list in its filtered order.
            return type switch
            {
                Sort.ByTargetPosition => SortRecordsByTargetPosition(recordsToSort),
                _ => recordsToSort
            };
        }
        
        private List<BattleRecord> FilterRecords(params Func<BattleRecord, bool>[] conditions)
        {
            // A record is kept only if every condition holds; an empty condition list keeps all
            // records, in stored order.
            return records.Where(record => conditions.All(meetsCondition => meetsCondition(record))).ToList();
        }

        private static List<BattleRecord> SortRecordsByTargetPosition(
            List<BattleRecord> specifiedRecords)
        {
            // OfType drops null entries before ordering; the result is descending under the
            // SortByTargetPositions comparer.
            var temporaryList = specifiedRecords.OfType<BattleRecord>().OrderByDescending(x => x, new SortByTargetPositions());
            return temporaryList.ToList();
        }

        protected async Task CombatLog(Context context)
        {

            // A spell in the context takes priority: if one is found the item lookup is skipped,
            // and if neither is found nothing is logged.
            var spell = await context.Get<ValueFunctionMySpell, Spell>();

            if (spell != null)
            {
                BattleLogger.Log(spell, records);
                return;
            }
            
            var item = await context.Get<ValueFunctionMyItem, Item>();

            if (item != null)
            {
                BattleLogger.Log(item, records);
            }
        }
    }
}
