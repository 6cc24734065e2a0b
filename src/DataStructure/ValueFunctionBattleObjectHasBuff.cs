/*
 * Provides an evaluate value that checks whether a battle object carries a buff with a given id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.Combat;

namespace Archmage.DataStructure
{
    public class ValueFunctionBattleObjectHasBuff : ValueFunctionBase
    {
        public ValueFunctionBattleObjectHasBuff() : base()
        {
            contract.label = "BattleObject Has Buff";
            contract.description = "Returns true if the given BattleObject has an instance of the given buff guid.";
            contract.AddText("Does ");
            contract.AddRequirement<BattleObject>("BattleObject");
            contract.AddText(" contain buff with guid ");
            // This second requirement has no label; GetValue reads it as the buff guid at index 1.
            contract.AddRequirement<string>();
            contract.AddText("?");

            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var battleObject = await Extract<BattleObject>(vars, 0, context);
            var guid = await Extract<string>(vars, 1, context);

            // A missing object or id gives false instead of an error, and so does an object
            // without a BuffComponent.
            if (battleObject == null || guid == null) return false;

            var buffs = battleObject.Get<BuffComponent>();
            if (buffs == null) return false;
            
            // Any instance returned by GetBuffByID counts as having the buff.
            return buffs.GetBuffByID(guid) != null;
        }

        public override string GetTypeName()
        {
            return "BattleObjectHasBuff";
        }
    }
}
