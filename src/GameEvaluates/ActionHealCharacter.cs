/*
 * Script action that heals a character's healable buffs through the character's buff collection.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Archmage.GameEvaluates
{
    public class ActionHealCharacter : ActionBase
    {
        public ActionHealCharacter()
        {
            contract.label = "Heal Character";
            contract.description = "Heals all healable buffs on the character.";

            contract.AddText("Heal ");
            contract.AddRequirement<Character>("Character");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var curCharacter = await Extract<Character>(args, 0, triggerContext);
            
            // The 0 is a fixed argument to HealAllHealableBuffs. Scripts cannot change it, because
            // the contract declares only the character.
            curCharacter.buffs.HealAllHealableBuffs(0);
        }

        public override string GetTypeName()
        {
            return "HealCharacter";
        }
    }
}
