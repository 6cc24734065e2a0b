/*
 * Provides a script value function that takes one grid spot and returns, as a Vector3, the world
 * position at which the combat scene's grid controller places it. The constructor builds the
 * contract shown to script authors: a label, a description, a sentence around the single required
 * GridSpot, and the delivered type. GetValue reads argument 0 through Extract and goes through
 * SceneCombat.instance, so it works only while a combat scene has set that instance.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

using Archmage.Combat;
using Archmage.DataStructure;

namespace Archmage
{
    /// <summary>
    /// Script value function that yields where a grid spot is shown in the world.
    /// </summary>
    public class ValueFunctionAestheticGetBattleSpotPosition : ValueFunctionBase
    {
        public ValueFunctionAestheticGetBattleSpotPosition()
        {
            contract.label = "Get Battle Spot Position";
            contract.description = "Gets the world position of the Battle Spot.";
            contract.AddText("Get the world position of ");
            contract.AddRequirement<GridSpot>("Battle Spot");
            contract.AddText(".");
            contract.deliverType = typeof(Vector3);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            GridSpot battleSpot = await Extract<GridSpot>(vars, 0, context);
            return SceneCombat.instance.uiGridController.GetGridWorldPosition(battleSpot.position);
        }


        public override string GetTypeName() => "AestheticGetBattleSpotPosition";
    }
}
