/*
 * Places an image over a single grid cell. The image string and the grid spot are evaluated, the
 * spot's 2D position becomes a Vector3Int, and the combat scene highlights that cell with the
 * image.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage
{
    public class ActionUIGridSpotImage : ActionBase
    {
        public ActionUIGridSpotImage()
        {
            contract.label = "Show Image Over Grid Spot";
            contract.description = "Shows the given image on the grid spot.";
            contract.AddText("Show ");
            contract.AddRequirement<string>("Image");
            contract.AddText(" on ");
            contract.AddRequirement<Vector2Int>("Grid Spot");
            contract.AddText(".");
        }


        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            string image = await Extract<string>(args, 0, triggerContext);
            GridSpot position = await Extract<GridSpot>(args, 1, triggerContext);
            // If the spot evaluates to null, the action does nothing and does not report it.
            if(position == null)
            {
                return;
            }

            // Example: a spot at (3, 5) becomes (3, 5, 0), since z stays 0.
            Vector3Int pos = new Vector3Int(position.position.x, position.position.y);
            SceneCombat.instance.HighlightGridPosition(pos, image);
        }


        public override string GetTypeName() => "UIGridSpotImage";
    }
}
