/*
 * Keeps the list of active buffs on one battle object and manages their lifetime. Adding a buff
 * creates it through BattleBuffManager, or adds stacks when a buff with the same template guid is
 * already held. Consuming the last stack, dispelling or explicit removal takes a buff out of the
 * list. Every add, stack change and removal dispatches a combat record in the buff's own context
 * and then fires the matching callback. Stat totals and incoming or outgoing damage modifiers are
 * read from the templates of the held buffs. Init must run before any other call because it
 * creates the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class BuffComponent : BattleObjectComponent
    {
        public BuffComponentTemplate data;

        public BattleObject battleObject;
        /// <summary>
        /// Holds at most one buff per template guid as long as buffs enter only through
        /// AddBuffByID, because a repeated add stacks onto the existing buff.
        /// </summary>
        public List<BattleBuff> buffs;

        public Action<BattleBuff> OnAddBuff;
        public Action<BattleBuff> OnRemoveBuff;
        public Action<BattleBuff> OnUpdateBuffStacks;

        public async Task Init(BattleObject battleObject, Context context)
        {
            data = battleObject.template.GetBuffData();
            this.battleObject = battleObject;

            buffs = new List<BattleBuff>();
        }

        /// <summary>
        /// Sums the amount of every applicable stat modifier that targets the given stat, across
        /// all held buffs, evaluating each modifier in its own buff's context. With two buffs
        /// granting +2 and +3 to the same stat, the result is 5; it is 0 when no buff is held.
        /// </summary>
        public int CalculateTotalAmountFromBattleObjectStatModifiers(StatData stat, Context context)
        {
            int total = 0;
            foreach (BattleBuff buff in buffs)
            {
                foreach (StatModifier mod in buff.myTemplate.statModifiers(buff.context))
                {
                    bool isStat = mod.GetStat() == stat;
                    bool isApplicable = mod.IsApplicable(buff.context);

                    if (isStat && isApplicable) total += mod.GetAmount(buff.context);
                }
            }

            return total;
        }

        public (List<DamageComponent> damages, List<DamageComponent> percentages) GetDamageModifiers(
            bool incoming, Context context)
        {
            List<DamageComponent> sortedDamageModifiers = new List<DamageComponent>();
            List<DamageComponent> sortedPercentageModifiers = new List<DamageComponent>();

            foreach (BattleBuff battleBuff in buffs)
            {
                // Waits on the task's Result to merge the buff's context with the caller's before
                // the modifier templates are evaluated.
                Context buffsContext = Battle.CreateSplitContext(battleBuff.context, context, "Damage Modifiers").Result;
                IEnumerable<DamageModifierTemplate> modifierTemplates =
                    incoming
                        ? battleBuff.myTemplate.incomingDamageModifiers(buffsContext)
                        : battleBuff.myTemplate.outgoingDamageModifiers(buffsContext);
                foreach (DamageModifierTemplate template in modifierTemplates)
                {
                    DamageModifier modifier = DamageModifier.Create(template, battleBuff);
                    // Percentage modifiers are kept apart from flat ones, so the caller receives
                    // them as the second list of the tuple.
                    if (modifier is PercentageDamageModifier) sortedPercentageModifiers.Add(modifier);
                    else sortedDamageModifiers.Add(modifier);
                }
            }

            return (sortedDamageModifiers, sortedPercentageModifiers);
        }

        public BattleBuff GetBuffByID(string guid)
        {
            return buffs.FirstOrDefault(x => x.myTemplate.GetGuid() == guid);
        }

        /// <summary>
        /// Sums stacks over every buff whose buffTypeGuid matches, so it returns 0 when none match.
        /// </summary>
        public int GetBuffStackCount(string guid)
        {
            return buffs
                .Where(buff => buff.buffTypeGuid == guid)
                .Sum(buff => buff.stacks);
        }

        public int GetBuffCount()
        {
            return buffs.Count;
        }

        public async Task AddBuffByID(string buffId, int stacks = 1, IDamageSource source = null)
        {
            BuffTemplate template = BattleBuffManager.GetBattleBuffTemplate(buffId);

            if (template == null)
            {
                DLogger.Error("No buff could be found with guid: " + buffId, ProcessTag.CombatEngine);
                return;
            }

            BattleBuff buff = buffs.FirstOrDefault(x => x.myTemplate.GetGuid() == template.GetGuid());
            // A new buff is created only when none with this template guid is held; for example,
            // maxStacks 3 and 5 requested stacks start it at 3.
            if (buff == null)
            {
                buff = await BattleBuffManager.Create(template, battleObject.context, source);
                // A maxStacks of -1 means unlimited, as in AddBuffStacks.
                buff.stacks = template.maxStacks == -1 ? stacks : Math.Min(stacks, template.maxStacks);

                buffs.Add(buff);

                // The add record is dispatched after the buff is already in the list, so handlers
                // of that record find it through the lookups.
                AddBuffRecord record = new AddBuffRecord(buff, battleObject);
                await record.RecordAndDispatch(buff.context);

                OnAddBuff?.Invoke(buff);
            }
            else await AddBuffStacks(buff, stacks);
        }
        
        public async Task AddBuffStacks(BattleBuff buff, int stacks)
        {
            int maxStacks = buff.myTemplate.maxStacks;
            // Only the room left under maxStacks is added: with maxStacks 5, 3 stacks held and 4
            // requested, 2 are added for a total of 5. Adding stacks also resets the remaining
            // duration to the template duration, evaluated in the buff's context.
            int stacksToAdd = maxStacks == -1 ? stacks : Math.Min(stacks, maxStacks - buff.stacks);

            buff.stacks += stacksToAdd;
            buff.durationAmount = buff.myTemplate.duration.Get<int>(buff.context);

            IncreaseBuffStacksRecord record = new IncreaseBuffStacksRecord(buff, battleObject);
            await record.RecordAndDispatch(buff.context);

            OnUpdateBuffStacks?.Invoke(buff);
        }

        public async Task ConsumeBuffStackByID(string guid)
        {
            BuffTemplate template = BattleBuffManager.GetBattleBuffTemplate(guid);
            BattleBuff buff = buffs.FirstOrDefault(x => x.myTemplate.GetGuid() == template.GetGuid());

            if (buff == null) return;

            // The decrease record and callback fire before the zero check, so at 0 stacks
            // listeners see the update before the buff is removed.
            buff.stacks--;

            DecreaseBuffStacksRecord record = new DecreaseBuffStacksRecord(buff, battleObject);
            await record.RecordAndDispatch(buff.context);

            OnUpdateBuffStacks?.Invoke(buff);

            if (buff.stacks <= 0) await RemoveBuff(buff, $"{nameof(BattleObject)}.{nameof(ConsumeBuffStackByID)}");
        }

        public async Task RemoveBuff(BattleBuff buff, string contextLabel)
        {
            // The buff leaves the list first, then the record and callback fire, and only after
            // that is it passed to BattleBuffManager.Destroy, so listeners receive it before it is
            // destroyed.
            buffs.Remove(buff);

            BuffRemovedRecord record = new BuffRemovedRecord(buff, battleObject);
            await record.RecordAndDispatch(buff.context);

            OnRemoveBuff?.Invoke(buff);
            
            BattleBuffManager.Destroy(buff);
        }
        
        public async Task RemoveBuff(string guid)
        {
            BattleBuff buff = GetBuffByID(guid);
            if (buff != null) await RemoveBuff(buff, $"Remove Buff");
        }

        public async Task DispelBuffs()
        {
            // The filtered buffs are copied with ToList because RemoveBuff changes the buffs list,
            // and enumerating that list while removing from it would throw. Only dispellable buffs
            // of the buff type are taken; DispelDebuffs does the same for debuffs.
            List<BattleBuff> dispellableBuffs = buffs.Where(x => x.myTemplate.isDispellable 
                                                                 && x.myTemplate.isBuffOrDebuff == CombatBuffValue.TypeBuff).ToList();

            foreach (BattleBuff buff in dispellableBuffs)
            {
                await RemoveBuff(buff, $"{nameof(BuffComponent)}.{nameof(DispelBuffs)}");
            }
        }

        public async Task DispelDebuffs()
        {
            List<BattleBuff> dispellableBuffs = buffs.Where(x => x.myTemplate.isDispellable 
                                                                 && x.myTemplate.isBuffOrDebuff == CombatBuffValue.TypeDebuff).ToList();

            foreach (BattleBuff buff in dispellableBuffs)
            {
                await RemoveBuff(buff, $"{nameof(BuffComponent)}.{nameof(DispelDebuffs)}");
            }
        }

        /// <summary>
        /// The turn-end record is dispatched once when at least one buff is held.
        /// </summary>
        public async Task ProcessTurnEnd(TurnEndedRecord record, string contextDescription)
        {
            foreach (BattleBuff _ in buffs)
            {
                await record.Dispatch();
                break;
            }            
        }

        public override void Dispose()
        {
            // Destroys each buff and clears the list without dispatching removal records or firing
            // OnRemoveBuff, then drops the callbacks so subscribers are no longer referenced.
            foreach (BattleBuff buff in buffs)
            {
                BattleBuffManager.Destroy(buff);
            }
            buffs.Clear();

            data = null;
            battleObject = null;

            OnAddBuff = null;
            OnRemoveBuff = null;
            OnUpdateBuffStacks = null;
        }
    }

    [Serializable]
    public class BuffComponentTemplate
    {
    }
}
