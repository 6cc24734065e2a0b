/*
 * Checks the player's inventory quantity of an item whose type is named in text and resolved by
 * reflection in the Archmage namespace.
 */
using Defiance;

#pragma warning disable 0649

namespace Archmage
{
    public class ConditionMeetsItemRequirement : QuestCondition
    {
        public string typeName;
        public int quantity;

        public ConditionMeetsItemRequirement(string typeName, int quantity)
        {
            this.typeName = typeName;
            this.quantity = quantity;
        }

        public System.Type GetTypeToGenerate()
        {
            // Type "Foo" resolves as "Archmage.Foo", looked up in the calling assembly and core
            // library.
            return System.Type.GetType("Archmage." + typeName);
        }

        public override bool IsMet(object self, Quest quest)
        {
            System.Type itemType = GetTypeToGenerate();
            if (itemType == null)
            {
                Defiance.DLogger.Error(945, "Unable to generate type for " + typeName, ErrorSeverity.Assert, Defiance.ProcessTag.NPC);
                // Unresolved types and failed instances are logged but count as met.
                return true;
            }

            // An instance is built only to read its id, so the type needs a parameterless
            // constructor.
            Item itemToFind = System.Activator.CreateInstance(itemType) as Item;
            if (itemToFind == null)
            {
                Defiance.DLogger.Error(946, string.Format("Unable to make item instance for type {0}", itemType), ErrorSeverity.Assert, Defiance.ProcessTag.NPC);
                return true;
            }
                        
            int qty = Game.Instance.player.inventory.GetQuantity(itemToFind.id);

            // Quantity zero means none may be held: with 2 held it fails.
            if (quantity == 0)
            {
                if (qty == 0)
                    return true;
                return false;
            }

            return qty >= quantity;
        }
    }
}
