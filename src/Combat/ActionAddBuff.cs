/*
 * Script action that adds one stack of a buff, named by ID, to a battle object. The constructor
 * builds the contract shown to designers: fixed text pieces interleaved with three requirements,
 * whose order fixes the argument indices that Execute reads. At run time the buff ID, target and
 * damage source are extracted. A target without a BuffComponent is logged as a high-severity error
 * and skipped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
    public class ActionAddBuff : ActionBase {
        public ActionAddBuff() {

            contract.label = "Add Buff to Battle Object";
            contract.AddText("Add ");
            contract.AddRequirement<string>("Combat Buff");
            contract.AddText(" to ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText(" from ");
            contract.AddRequirement<IDamageSource>("Damage Source", -1, -1, true);
            contract.AddText(".");
        }

        public override string GetTypeName() => "AddBuff";


        public override async Task Execute(List<Evaluate> args, Context context) {
            string buffId = await Extract(args, 0, context, null as string);
            BattleObject? battleObject = await Extract(args, 1, context, null as BattleObject);
            IDamageSource? source = await Extract(args, 2, context, null as IDamageSource);

            // A missing target ends the action silently, without logging anything.
            if (battleObject == null) {
                return;
            }

            BuffComponent? buffComponent = battleObject.Get<BuffComponent>();
            
            if (buffComponent == null) {
                DLogger.Error("BattleObject " + battleObject.name + " does not have a BuffComponent", ErrorSeverity.High);
                return;
            }
            
            await buffComponent.AddBuffByID(buffId, 1, source);
        }
    }
}
