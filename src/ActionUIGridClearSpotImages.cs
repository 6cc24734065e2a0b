/*
 * Clears every image placed over grid cells by calling UnhighlightGridCells on the combat scene
 * singleton.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage
{
    public class ActionUIGridClearSpotImages : ActionBase
    {
        /// <summary>
        /// The contract declares no requirements, so Execute reads none of its arguments.
        /// </summary>
        public ActionUIGridClearSpotImages()
        {
            contract.label = "Clear All Images Over Grid Spots";
            contract.description = "Clears images over all grid spots.";
        }


        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            SceneCombat.instance.UnhighlightGridCells();
        }


        public override string GetTypeName() => "UIGridClearSpotImages";
    }
}
