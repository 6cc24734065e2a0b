/*
 * Defines a Boolean value function that tells whether a Character's inventory can take at least
 * one of an Item. GetValue reads the character from slot 0 and the item from slot 1, asserts that
 * both are non-null, then asks the inventory how many of the item could be added.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;
using Defiance;

namespace Archmage
{

    public class ValueFunctionCharacterInventoryHasRoomForItem : ValueFunctionBase
    {

        public ValueFunctionCharacterInventoryHasRoomForItem()
        {
            contract.label = "Does Character's Inventory Have Room For Item?";
            contract.description = "Returns true if the given character's inventory has space for the given item.";
            contract.AddText("Does ");
            contract.AddRequirement<Character>("Character");
            contract.AddText("'s inventory have space for ");
            contract.AddRequirement<Item>("Item");
            contract.AddText(" to be added to it?");
            contract.deliverType = typeof(System.Boolean);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            var character = await Extract<Character>(vars, 0, context, null);
            var item = await Extract<Item>(vars, 1, context, null);

            DLogger.Assert(character != null, () => { return "Expected `character` to be non-null, but found null. Check the data."; });
            DLogger.Assert(item != null, () => { return "Expected `item` to be non-null, but found null. Check the data."; });
            
            // Any count above zero counts as room: a result of 0 gives false, while 1 and 5 both
            // give true.
            return character.inventory.GetMaxItemsCouldBeAdded(item) > 0;
        }

        public override string GetTypeName()
        {
            return "CharacterInventoryHasRoomForItem";
        }
    }
}
