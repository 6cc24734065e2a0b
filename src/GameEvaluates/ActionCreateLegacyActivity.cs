/*
 * Script action that adds a legacy activity to the player from a template guid and a list of
 * integers of any length. The contract declares the guid and the count, and Execute reads that
 * many values from the argument slots that follow them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
namespace Archmage.GameEvaluates
{
    public class ActionCreateLegacyActivity : ActionBase
    {
        public ActionCreateLegacyActivity()
        {
            contract.label = "Create Player Legacy Activity";

            contract.AddText("Create legacy activity with guid ");
            contract.AddRequirement<string>("Guid");

            contract.AddText(" with ");
            contract.AddRequirement<int>("Count");
            contract.AddText("values: ");
        }

        public override string GetTypeName()
        {
            return "CreatePlayerLegacyActivity";
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var templateGuid = await Extract<string>(args, 0, triggerContext);

            // Values start right after the guid (slot 0) and the count (slot 1). With a Count of 3
            // the loop reads slots 2, 3 and 4, and a count of 0 or less gives an empty list.
            int index = 2;
            var valueCountValue = await Extract<int>(args, 1, triggerContext, 0);
            int valueCount = valueCountValue;
            var values = new List<int>();

            for (int i = 0; i < valueCount; i++)
            {
                int val = await Extract<int>(args, index, triggerContext, 0);
                values.Add(val);
                index += 1;
            }

            Game.AddLegacyActivityToPlayer(templateGuid, values);
        }
    }
}
