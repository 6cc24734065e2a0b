using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

using Archmage.Combat;
using Archmage.DataStructure;

namespace Archmage
{
    /// <summary>
    /// Script value function that yields where a battle object's visuals are in the world.
    /// </summary>
    public class ValueFunctionAestheticGetBattleObjectPosition : ValueFunctionBase
    {
        public ValueFunctionAestheticGetBattleObjectPosition()
        {
            contract.label = "Get Battle Object Position";
            contract.description = "Gets the world position of the Battle Object's visuals.";
            contract.AddText("Get the world position of ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText(".");
            contract.deliverType = typeof(Vector3);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            BattleObject battleObject = await Extract<BattleObject>(vars, 0, context);
            GraphicBattleObject graphicBattleObject = GraphicBattleObjectManager.GetGraphicBattleObject(battleObject);
            // The visuals' position can differ from the object's grid spot while they move.
            return graphicBattleObject.transform.position;
        }


        public override string GetTypeName() => "AestheticGetBattleObjectPosition";
    }
}
