/*
 * Script action that removes a specific buff object from a character. It reads the buff from slot
 * 0 and the character from slot 1, logs an error and stops if either is null, and otherwise calls
 * RemoveBuff.
 */
using Archmage.DataStructure;
using Defiance;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class ActionRemoveWorldBuff : ActionBase
    {
        public ActionRemoveWorldBuff()
        {
            contract.label = "Remove World Buff";
            contract.description = "Removes a world buff from the given character";

            contract.AddText("Remove buff ");
            contract.AddRequirement<Buff>("buff");
            contract.AddText(" to ");
            contract.AddRequirement<Character>("Character");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            // Unlike the add action, which takes a template ID, this takes the Buff instance
            // itself, so scripts must supply an existing buff.
            var buff = await Extract<Buff>(args, 0, triggerContext);          
            var character = await Extract<Character>(args, 1, triggerContext);

            if (buff == null)
            {
                DLogger.Error("Buff was null");
                return;
            }

            if (character == null)
            {
                DLogger.Error("Tried to remove a buff from a null character.");
                return;
            }
         
            character.RemoveBuff(buff);
        }

        public override string GetTypeName()
        {
            return "RemoveWorldBuff";
        }
    }
}
