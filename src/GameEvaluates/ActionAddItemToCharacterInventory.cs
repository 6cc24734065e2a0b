/*
 * Script action that puts an item into a character's inventory. The constructor builds the
 * contract's sentence template with two requirements, and Execute reads the arguments in that same
 * order: slot 0 is the Item and slot 1 the Character.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Archmage.GameEvaluates
{
    public class ActionAddItemToCharacterInventory : ActionBase
    {
        public ActionAddItemToCharacterInventory()
        {
            contract.label = "Add Item to Character's Inventory";
            contract.description = "Adds the given item to the character's inventory.";

            contract.AddText("Add ");
            contract.AddRequirement<Item>("Item");
            contract.AddText(" to ");
            contract.AddRequirement<Character>("Character");
            contract.AddText(" inventory.");
        }
        /// <summary>
        /// Argument indices match the AddRequirement order above, and nothing checks for null
        /// before the inventory call.
        /// </summary>
        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var item = await Extract<Item>(args, 0, triggerContext);
            var character = await Extract<Character>(args, 1, triggerContext);
            character.inventory.Add(item);
        }

        public override string GetTypeName()
        {
            return "AddItemToCharacterInventory";
        }
    }
}
