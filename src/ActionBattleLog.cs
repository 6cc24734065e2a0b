/*
 * Turns a battle script step into a battle log entry: its one string argument is evaluated against
 * the triggering context and broadcast on the BattleLog event, so whatever listens there shows the
 * text.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Archmage.DataStructure;
using Defiance;

namespace Archmage
{
    public class ActionBattleLog : ActionBase
    {
        public ActionBattleLog()
        {
            contract.label = "Battle Log";
            contract.description = "Adds the given text to the battle log.";
            contract.AddText("Battle Log: \"");
            contract.AddRequirement<string>("Message");
            contract.AddText("\"");
        }


        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            string logMessage = await Extract<string>(args, 0, triggerContext);
            // The action finishes as soon as the broadcast call returns.
            Messenger<string>.Broadcast(Events.BattleLog, logMessage);
        }


        public override string GetTypeName() => "BattleLog";
    }
}
