/*
 * Script action that replaces the primary conversation text through SystemConversation, using the
 * string from its one requirement slot.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
namespace Archmage.GameEvaluates
{
    public class ActionSetPrimaryConversationText : ActionBase
    {
        public ActionSetPrimaryConversationText()
        {
            contract.label = "Set Primary Conversation Text";
            contract.description = "Sets the text for the current conversation with the current NPC that the player is conversing with.";

            contract.AddText("Set Primary Conversation Text to the given ");
            contract.AddRequirement<string>("Text");
            contract.AddText(".");
        }
        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            string conversation = await Extract<string>(args, 0, triggerContext);
            // When IsContent returns false, the existing text is left as it is. Only strings it
            // accepts reach SetPrimaryConversationText.
            if (conversation.IsContent())
            {
                SystemConversation.SetPrimaryConversationText(conversation);
            }
        }

        public override string GetTypeName()
        {
            return "SetPrimaryConversationText";
        }
    }
}
