/*
 * Scripted action that starts a screen shake for a number of seconds at a given strength. Strength
 * is optional and falls back to 1; duration falls back to 0.
 */
using Archmage.DataStructure;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.UnityEvaluates
{
    public class ActionScreenShake : ActionBase
    {
        public ActionScreenShake()
        {
            contract.label = "Run Screen Shake";
            contract.description = "Run screen shake.";
            contract.AddText("Shake the screen for ");
            contract.AddRequirement<float>("Seconds");
            contract.AddText(" seconds at ");
            contract.AddRequirement<float>("Strength", supportsDefault: true);
            contract.AddText(" strength.");
        }

        public async override Task Execute(List<Evaluate> args, Context triggerContext)
        {
            float seconds = await Extract(args, 0, triggerContext, (float)0);
            float strength = await Extract(args, 1, triggerContext, (float)1);

            // Shake is not awaited, so Execute returns at once and any following actions run while
            // the shake plays.
            ScreenShake.Shake(seconds, strength);
        }

        public override string GetTypeName() => "ScreenShake";
    }
}
