/*
 * Lets a player with a relationship of 75 or more ask the NPC for food. Processing asks the NPC to
 * prepare a meal; with no food it shows a refusal and stops. Otherwise the player and NPC both eat
 * it, and the reply lists the relationship, wellbeing and nourishment gains before the shared meal
 * is recorded as an interaction.
 */
using Defiance;

namespace Archmage
{
    public class InteractionMeal : InteractionNPC
    {
        public InteractionMeal()
        {
            menuToAppearIn.Add("REQUEST");
            title = "Meal";
            description = "Ask for something to eat.";
            command = "TALK_MEAL";
            completionCommand = "REQUEST";
            relationshipMin = 75;
            relationshipMax = 100000;
            canFail = false;
            successRelationship = 5;
            duration = 3;
            verb = MemoryType.AskMeal;
        }

        public override string RepeatFail(Scene s, Character npc)
        {
            return utility.Choose("Sorry, not again.", "Don't push your luck.");
        }

        /// <summary>
        /// Despite canFail being false, this text is still shown when PrepareMeal returns no food.
        /// </summary>
        public override string FailResponse()
        {
            return utility.Choose(new string[]
            {
                "I'm sorry I don't have anything to eat.",
                "Sorry, I haven't enough.",
                "I would if I could, but I have no food.",
            });
        }
        public override string SuccessResponse()
        {
            return utility.Choose(new string[]
            {
                "My table is always open to friends.",
                "Great idea.  Let's eat!",
                "Happy to have you.",
            });
        }

        protected override void ProcessInternal()
        {
            int wellbeingGainListener = 0;
            int relationship = 5;
            Food f = tmpNpc.PrepareMeal();
            string conversationText;

            // Returning here skips the relationship change and the interaction record, though the
            // base Process still spends the 3 talk time.
            if (f == null)
            {
                conversationText = FailResponse();
                SystemConversation.SetPrimaryConversationText(conversationText);
                return;
            }

            Game.Instance.Eat(f);
            tmpNpc.NPCEat(f);

            // the wellbeing and nutrition gain is listed in the food and will be broadcast on completion of the meal
            conversationText = SuccessResponse();
            // Overwrites the initial 5 with the configured gain, which the constructor also sets
            // to 5.
            relationship = successRelationship;
            wellbeingGainListener = f.wellbeing;
            conversationText += Tag.Narrator($"  {tmpNpc.FirstName} serves {f.GetName()}.");
            if (relationship != 0)
            {
                conversationText += $"\n{Tag.Relationship(relationship, true)}.";
            }
            if (wellbeingGainListener != 0)
            {
                conversationText += $" Wellbeing {Tag.GoodBadNumber(wellbeingGainListener)}";
            }
            conversationText += $" Nourishment {Tag.GoodBadNumber(f.nourishment)}";

            SystemConversation.SetPrimaryConversationText(conversationText, true);

            // Records the meal with the same relationship and wellbeing figures shown in the text,
            // under the AskMeal verb.
            tmpNpc.Interact(verb, "Ate together", Game.Instance.player, relationship, true, wellbeingGainListener);
        }
    }
}
