using System.Collections.Generic;
using System.Threading.Tasks;

using Archmage.Combat;
using Archmage.DataStructure;

namespace Archmage
{
    /// <summary>
    /// Script value function that yields the visuals shown for a battle object.
    /// </summary>
    public class ValueFunctionAestheticGetGraphicBattleObject : ValueFunctionBase
    {
        public ValueFunctionAestheticGetGraphicBattleObject()
        {
            contract.label = "Get Graphic Battle Object";
            contract.description = "Gets the visuals of the Battle Object.";
            contract.AddText("Get the visuals of ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText(".");
            contract.deliverType = typeof(GraphicBattleObject);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            BattleObject battleObject = await Extract<BattleObject>(vars, 0, context);
            // Null when no visuals were registered for the object.
            return GraphicBattleObjectManager.GetGraphicBattleObject(battleObject);
        }


        public override string GetTypeName() => "AestheticGetGraphicBattleObject";
    }
}
