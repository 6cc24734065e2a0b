/*
 * Shows a text banner in battle from one string argument. CombatBanner.Create is awaited, so a
 * script running this action waits until the banner's task completes before its next step.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Archmage.DataStructure;
using Archmage.Combat.UI;
using Defiance;

namespace Archmage
{
    public class ActionShowBattleBanner : ActionBase
    {
        public ActionShowBattleBanner()
        {
            contract.label = "Show Battle Banner";
            contract.description = "Shows a banner of text in battle.";
            contract.AddText("Show battle banner with message: \"");
            contract.AddRequirement<string>("Message");
            contract.AddText("\"");
        }


        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            string bannerText = await Extract<string>(args, 0, triggerContext);
            // Every banner gets null as the first argument and the fixed 2.5f as the last.
            await CombatBanner.Create(null, bannerText, 2.5f);
        }


        public override string GetTypeName() => "ShowBattleBanner";
    }
}
