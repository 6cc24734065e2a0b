/*
 * Holds one live instance of a buff built from a BuffTemplate, with its own Context nested under
 * the owner's. Init must run first: it creates the context, registers the buff and template in it,
 * installs the template's triggers and evaluates the starting duration. ProcessBuff and
 * ProcessBuffDuration act only when their process type matches the template's duration type. The
 * countdown dispatches a BuffExpireRecord when it reaches zero, and Dispose releases the context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class BattleBuff : InstanceVariables, IDamageSource
    {
        public string name = "Buff";
        public string buffTypeGuid = "testBuffGuid";
        public int stacks = 1;
        public int durationAmount = 1;
        public BuffTemplate myTemplate;
        public Context context;

        public IDamageSource source;
        
        /// <summary>
        /// Answers the three keys this buff owns from its fields and passes every other key to the
        /// base lookup.
        /// </summary>
        public override async Task<object> GetInstanceVariable(string key)
        {
            switch (key)
            {
                case "stacks":
                    return stacks;
                case "duration":
                    return durationAmount;
                case "source":
                    return source;
                default:
                    return await base.GetInstanceVariable(key);
            }
        }

        /// <summary>
        /// Order matters here: the context must exist before the buff and template are set in it,
        /// and SetTemplate runs before the duration is read so the duration expression is evaluated
        /// with both registered. Stacks restart at 1 on each call.
        /// </summary>
        public async Task Init(BuffTemplate template, Context parentContext, IDamageSource source)
        {
            name = template.GetName();
            buffTypeGuid = template.GetGuid();
            stacks = 1;
            
            myTemplate = template;
            this.source = source;
            
            context = new Context(parentContext, "BattleBuff");

            await context.Set<ValueFunctionMyBattleBuff>(this);

            await SetTemplate(template);

            durationAmount = template.duration.Get<int>(context);
        }

        public async Task SetTemplate(BuffTemplate buffTemplate)
        {
            myTemplate = buffTemplate;
            await context.Set<ValueFunctionMyTemplate>(myTemplate);
            // Clearing the context's triggers first means a second SetTemplate call replaces the
            // old template's triggers instead of adding to them.
            TriggerManager.Dispose(context);
            TriggerManager.AddTriggersTo(myTemplate.triggers, context);
        }
        
        public bool IsApplicable(Context context, BattleObject target)
        {
            // Every target is accepted; neither argument is consulted.
            return true;
        }

        public async Task Expire(BattleObject target)
        {
            var record = new BuffExpireRecord(this, target);
            await record.RecordAndDispatch(context);
        }
        
        public void Dispose()
        {
            // A null context means Dispose already ran or Init never did; the error is logged and
            // the call otherwise does nothing.
            if(context == null)
            {
                DLogger.Error($"Buff's context is already disposed when going to dispose. Buff: {this}");
            }
            context?.Dispose();
            context = null;
        }

        public List<StatModifier> GetApplicableModifiers(Context context)
        {
            var modifiers = new List<StatModifier>();
            
            // Modifiers are evaluated against the caller's context, not the buff's own, and only
            // those reporting themselves applicable are kept.
            foreach (var modifier in myTemplate.statModifiers(context))
            {
                if(!modifier.IsApplicable(context)) continue;
                modifiers.Add(modifier);
            }

            return modifiers;
        }

        public List<StatModifier> GetResistances(Context context)
        {
            // Unlike GetApplicableModifiers, this keeps every resistance modifier without checking
            // IsApplicable.
            return myTemplate.statModifiers(context).Where(x => x.GetStat() is ResistanceStat).ToList();
        }

        public List<GridSpot> traversalSpots => myTemplate.GetTraversalSpots(context);
        public List<GridSpot> threatenedSpots => myTemplate.GetThreatenedSpots(context);

        public async Task ProcessBuff(BattleObject battleObject, string processType, Context context)
        {
            if(myTemplate.durationType != processType) return;
            
            var record = new CombatBuffProcessedRecord(this, battleObject);
            await record.RecordAndDispatch(context);
            await record.DispatchUX();
        }

        public async Task ProcessBuffDuration(BattleObject battleObject, string processType, Context context)
        {
            if(myTemplate.durationType != processType) return;

            // With a starting duration of 2, the first matching call leaves 1 and the second
            // reaches 0 and calls Expire.
            --durationAmount;
            if (durationAmount <= 0)
            {
                await Expire(battleObject);
            }
        }

        public string GetName()
        {
            return name;
        }

        public List<DamageComponent> GetBuffModifiers(Context context)
        {
            return new List<DamageComponent>();
        }

        public List<CritDamage> GetCritModifiers()
        {
            return new List<CritDamage>();
        }
    }
}
