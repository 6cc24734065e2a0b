/*
 * Defines a Boolean value function that checks whether a Character holds a buff with a given guid.
 * The constructor sets the contract text and its two inputs, and GetValue reads them by position
 * and queries the character's buffs.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionCharacterHasBuff : ValueFunctionBase
    {

        public ValueFunctionCharacterHasBuff()
        {
            contract.label = "Character Has Buff";
            contract.description = "Returns true if the given Character has an instance of the given buff guid.";
            contract.AddText("Does ");
            contract.AddRequirement<Character>("Character");
            contract.AddText(" contain buff with guid ");
            // Unlike the Character input, this second requirement has no label.
            contract.AddRequirement<String>();
            contract.AddText("?");
            contract.deliverType = typeof(System.Boolean);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            var character = await Extract<Character>(vars, 0, context, null);
            var buffTemplate = await Extract<String>(vars, 1, context, null);

            // A null character throws NullReferenceException here, before any buff lookup.
            return character.buffs.HasBuffByGuid(buffTemplate);
        }

        public override string GetTypeName()
        {
            return "CharacterHasBuff";
        }
    }
}
