/*
 * Script action that raises the item-purchased notification for an item and a gold amount,
 * credited to the game's current NPC.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Archmage.GameEvaluates
{
    public class ActionFireItemPurchasedEvent : ActionBase
    {
        public ActionFireItemPurchasedEvent()
        {
            contract.label = "Fires Purchasing Item Event";
            contract.description = "Fires the event for purchasing an item.";

            contract.AddText("Purchased ");
            contract.AddRequirement<Item>("Item");
            contract.AddText(" for ");
            contract.AddRequirement<int>("Gold");
            contract.AddText(" gold.");
        }
        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var item = await Extract<Item>(args, 0, triggerContext);
            var goldValue = await Extract<int>(args, 1, triggerContext);

            // The NPC is not an argument. It comes from Game.Instance.CurrentNPC, so this action
            // depends on a current NPC being set when it runs.
            Building.ItemPurchasedExternalInvoke(Game.Instance.CurrentNPC, item, goldValue);
        }

        public override string GetTypeName()
        {
            return "FireItemPurchasedEvent";
        }
    }
}
