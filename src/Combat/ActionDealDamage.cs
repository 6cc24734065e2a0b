/*
 * Two script actions that deal damage to a battle object. Both extract the amount, damage type,
 * target and source, build a Damage labelled "attacked", let it calculate its final value against
 * the context, and then pass it to the target's HealthComponent. The tagged variant also reads a
 * tag and makes it the active record tag only while the damage is received. A target without a
 * HealthComponent takes no damage and nothing is logged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.Combat;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
    public class
        ActionDealDamage : ActionBase {
        /// <summary>
        /// Requirement order fixes the argument indices Execute reads: amount 0, type 1, target 2,
        /// source 3.
        /// </summary>
        public ActionDealDamage() {
            contract.label = "Deal Damage to a Battle Object";
            contract.description = "Deals damage to a Battle Object by a given amount.";
            contract.AddText("Deal ");
            contract.AddRequirement<int>("Amount");
            contract.AddText(" ");
            contract.AddRequirement<DamageType>("Type");
            contract.AddText(" damage to ");
            contract.AddRequirement<BattleObject>("BattleObject");
            contract.AddText("from");
            contract.AddRequirement<IDamageSource>("Damage Source");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context context) {
            int damageAmount = await Extract(args, 0, context, 0);
            // Arcane is the fallback given to Extract when no damage type is supplied.
            DamageType damageType =
                await Extract(args, 1, context, DamageType.Arcane);
            BattleObject? target = await Extract(args, 2, context, (BattleObject?)null);
            IDamageSource? source = await Extract(args, 3, context, (IDamageSource?)null);

            if (target == null) {
                DLogger.Error("No battleObject provided to DealDamage.", ErrorSeverity.High, ProcessTag.Combat);
                return;
            }
            // A missing source is logged but does not stop the hit; the Damage is still built with
            // a null source.
            if (source == null) {
                DLogger.Error($"No source provided to DealDamage. Context: {context}", ErrorSeverity.High);
            }

            // CalculateDamage runs before ReceiveDamage, so the health component receives the
            // modified amount rather than the raw one.
            Damage damage = new(damageAmount, damageType, target, source, context, "attacked");

            //Modify the damage
            await damage.CalculateDamage(context);

            //Apply the damage
            HealthComponent? health = target.Get<HealthComponent>();
            if (health != null) {
                await health.ReceiveDamage(damage, context);
            }
        }

        public override string GetTypeName() => "DealDamage";
    }

    public class
        ActionDealDamageTagged : ActionBase {
        /// <summary>
        /// Same contract as ActionDealDamage, with a trailing Tag requirement read from index 4.
        /// </summary>
        public ActionDealDamageTagged() {
            contract.label = "Deal Damage to a Battle Object";
            contract.description = "Deals damage to a Battle Object by a given amount.";
            contract.AddText("Deal ");
            contract.AddRequirement<int>("Amount");
            contract.AddText(" ");
            contract.AddRequirement<DamageType>("Type");
            contract.AddText(" damage to ");
            contract.AddRequirement<BattleObject>("BattleObject");
            contract.AddText("from");
            contract.AddRequirement<IDamageSource>("Damage Source");
            contract.AddText(" tagged as ");
            contract.AddRequirement<string>("Tag");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context context) {
            int damageAmount = await Extract(args, 0, context, 0);
            DamageType damageType =
                await Extract(args, 1, context, DamageType.Arcane);
            BattleObject? target = await Extract(args, 2, context, (BattleObject?)null);
            IDamageSource source = await Extract(args, 3, context, (IDamageSource?)null);
            string tag = await Extract(args, 4, context, (string?)null);

            // Unlike the untagged action, a null source is neither checked nor logged here.
            if (target == null) {
                DLogger.Error("No battleObject provided to DealDamage.", ErrorSeverity.High, ProcessTag.Combat);
                return;
            }

            Damage damage = new(damageAmount, damageType, target, source, context, "attacked");

            //Modify the damage
            await damage.CalculateDamage(context);

            // The tag is recorded after the damage is calculated, so only records produced while
            // the damage is received carry it. The previous tag is restored afterwards.
            await BattleRecordExtensions.RecordTag(context, tag);
            HealthComponent? health = target.Get<HealthComponent>();
            if (health != null) {
                await health.ReceiveDamage(damage, context);
            }
            await BattleRecordExtensions.RevertToPreviousTag(context);
        }

        public override string GetTypeName() => "DealDamageTagged";
    }
}
