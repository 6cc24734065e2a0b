/*
 * Script action that builds a buff from a template ID and attaches it to a character. Execute
 * reads the ID and the character in contract order and creates the buff. It logs an error and
 * stops if the buff could not be built or the character is null.
 */
using Archmage.DataStructure;
using Defiance;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class ActionAddWorldBuff : ActionBase
    {
        public ActionAddWorldBuff()
        {
            contract.label = "Add World Buff";
            contract.description = "Adds a world buff to the given character";

            contract.AddText("Add buff with ID ");
            contract.AddRequirement<string>("BuffTemplateID");
            contract.AddText(" to ");
            contract.AddRequirement<Character>("Character");
            contract.AddText(".");
        }

        /// <summary>
        /// The buff is created before the character is checked, so a null character still causes a
        /// buff object to be built and then dropped.
        /// </summary>
        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            string buffId = await Extract<string>(args, 0, triggerContext);
            var character = await Extract<Character>(args, 1, triggerContext);

            Buff buff = Buff.CreateFromTemplateId(buffId);
            if (buff == null)
            {
                DLogger.Error("Unable to make a buff with template ID "+buffId);
                return;
            }

            if (character == null)
            {
                DLogger.Error("Tried to add a buff to a null character.");
                return;
            }

            character.AddBuff(buff);
        }

        public override string GetTypeName()
        {
            return "AddWorldBuff";
        }
    }
}
