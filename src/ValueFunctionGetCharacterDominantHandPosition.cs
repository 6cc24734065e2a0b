/*
 * Defines a value function that takes a Character from slot 0 and returns a Vector3 for its
 * dominant hand as seen from the main camera, computed by GetCharacterDominantHandPositionFrom.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;
using Archmage.UI;
using UnityEngine;

namespace Archmage
{
    public class ValueFunctionGetCharacterDominantHandPosition : ValueFunctionBase {

        public ValueFunctionGetCharacterDominantHandPosition()
        {
            contract.label = "Get Character Dominant Hand Position";
            contract.description = "Returns the position of the dominant hand, based on a first-person camera.";
            contract.AddText("Get dominant hand position in camera for ");
            contract.AddRequirement<Character>("Character");
            contract.AddText(".");
            contract.deliverType = typeof(Vector3);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            var character = await Extract<Character>(vars, 0, context, null);
            // Camera.main is the first enabled camera tagged MainCamera, and it is null when no
            // such camera exists, so this needs one present when it runs.
            return Camera.main.GetCharacterDominantHandPositionFrom(character);
        }

        public override string GetTypeName()
        {
            return "GetCharacterDominantHandPosition";
        }
    }
}
