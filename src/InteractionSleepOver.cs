/*
 * Lets the player ask to stay the night in a building with beds, resolved by a Persuasion skill
 * check on an event card. ProcessInternal sets the difficulty and hands off to the card, which
 * later calls CompleteSleepOver with the roll. That method applies a relationship modifier, shows
 * the outcome and records the interaction. On success it also marks the NPC's household home for
 * the night and puts the player to sleep.
 */
using Defiance;

namespace Archmage
{
    public class InteractionSleepOver : InteractionNPC
    {
        public InteractionSleepOver()
        {
            menuToAppearIn.Add("REQUEST");
            title = "Sleep Over";
            description = "Ask to stay the night.";
            command = "TALK_SLEEPOVER";
            completionCommand = "TALK";
            relationshipMin = 75;
            relationshipMax = 100000;
            canFail = true;
            skill = Stat.Persuasion;
            repeatCheck = true;
            repeatOnceADay = true;
            duration = 1;
            // Repeat checks look up memories by verb, and this verb is the same one the meal
            // request records under.
            verb = MemoryType.AskMeal;
        }

        protected override bool SpecialRequirementsMet(Character npc)
        {
            // The NPC is not checked here, only the player's location.
            if (!(Game.Instance.player.currentLocation is Building))
            {
                return false;
            }

            if ((Game.Instance.player.currentLocation as Building).hasBeds == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override string RepeatFail(Scene s, Character npc)
        {
            return utility.Choose(new string[] { "Asked and answered.", "Don't push your luck.", "Did you not hear me the first time?" });
        }

        public override string FailResponse()
        {
            return utility.Choose(new string[]
            {
                "Not tonight.",
                "I'm sorry, I just don't think it is a good idea.",
                "Don't push your luck.",
                "The inn may have a room available.",
            });
        }
        public override string SuccessResponse()
        {
            return utility.Choose(new string[]
            {
                "Sure, no problem.",
                "There is plenty of room, you are more than welcome to stay.",
                "Great idea.",
                "Happy to have you.",
            });
        }

        protected override void ProcessInternal()
        {
            // Example: a d6 result of 4 gives difficulty 20. The value is stored on the instance
            // so CompleteSleepOver checks against the same number.
            difficulty = 16 + utility.d6();

            // The result arrives later through the callback, after the base Process has already
            // spent the talk time, so tmpNpc must still refer to this NPC then.
            EventCardManager.CardSkillCheck(skill, difficulty, CompleteSleepOver);
        }

        protected override string Modifier(Character npc)
        {
            // is the invite well received
            int relModifier = CalculateModifier(npc);
            return $"\n\t{Tag.GoodBadNumber(relModifier)} modifier for Relationship";
        }

        private int CalculateModifier(Character npc)
        {
            // Truncating cast: strength 120 gives a modifier of 2, and 40 gives 0.
            return (int)(npc.relationships[Game.Instance.player].strength / 50);
        }

        public void CompleteSleepOver(int roll)
        {
            int modifier = CalculateModifier(tmpNpc);
            SkillTestResult result = Game.Instance.player.SkillCheck(skill, difficulty, modifier, roll);
            string progressText = "";
            string conversationText = "";
            string combatActionText = "Sleep Over";
            string actionLog = skill.ToString();
            string actionResult = "Success!";
            int wellbeingGainListener = 0;
            int relationship = 0;

            // Fail and Success are tested separately; if neither is set, the reply stays empty and
            // the relationship change is 0.
            if (result.Fail)
            {
                actionResult = "Fail";
                combatActionText += " failed";
                conversationText = FailResponse();
                relationship = failRelationshipMax;
            }

            if (result.Success)
            {
                actionResult = "Success!";
                conversationText = SuccessResponse();
                relationship = successRelationship;
                wellbeingGainListener = this.wellbeingGainListener;

                // Requires the NPC's household fact to hold a home; that home is flagged for the
                // overnight stay.
                FactExtensions.Get<Household>(tmpNpc, Facts.household).home.stayTheNight = true;

                Game.Instance.player.Sleep(40, 3, 8);
            }

            conversationText += $"\n{Tag.Relationship(relationship)}.";
            if (wellbeingGainListener != 0)
            {
                conversationText += $" Wellbeing {Tag.GoodBadNumber(wellbeingGainListener)}";
            }

            SystemConversation.SetPrimaryConversationText(conversationText);

            // Recorded on both outcomes, under the action text, so a failure reads "Sleep Over
            // failed".
            tmpNpc.Interact(verb, combatActionText, Game.Instance.player, relationship, true, wellbeingGainListener);

            EventCardManager.CardResult(actionResult, actionLog, progressText, result);
        }
    }
}
