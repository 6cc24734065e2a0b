/*
 * Offers a good friend's gift at the start of a conversation, at most once per month of game
 * hours. Building the success reply is what grants the item: it takes the first large reward,
 * claims it and posts a notice. The text and the gain therefore come from one call.
 */
using Defiance;

namespace Archmage
{
    public class InteractionRecieveGift : InteractionNPC
    {
        public InteractionRecieveGift()
        {
            menuToAppearIn.Add("START");
            title = "<style=yellow>Receive Gift</style>";
            description = "Your friend has a present for you.";
            command = "TALK_RECEIVEGIFT";
            completionCommand = "START";
            relationshipMin = Relationship.GoodFriendMin();
            relationshipMax = 100000;
            successRelationship = 0;
            wellbeingGainSpeaker = 0;
            repeatCheck = true;
            repeatEvery = WorldDate.hoursPerMonth;
            duration = 1;
            verb = MemoryType.ReceiveGift;
            successOther = "Receive an item.";
        }

        /// <summary>
        /// Running CheckRepeat here hides the option until the monthly interval has passed, instead
        /// of listing it and refusing on selection.
        /// </summary>
        protected override bool SpecialRequirementsMet(Character npc)
        {
            // if there isn't an NPC around, don't show this
            if (npc == null)
            {
                return false;
            }

            return CheckRepeat(npc);
        }
        public override string SuccessResponse()
        {
            // Only the first reward of the generated list is given.
            Reward r = TreasureMaster.GetLargeReward(utility.random)[0];
            string item = r.item.genericTerm;
            string conversationText = $"I {utility.Choose("found", "bought", "came across", "was given", "discovered", "won")} this {Tag.HighlightYellow(item)} " + utility.Choose(new string[]
            {
                "but I have no use for it",
                "but I already have one",
                "but I can't use it",
                "but I'll never use it",
                "and I thought you could use it",
                "and I thought you'd get more value out of it than me",
                "and I immediatley thought of you",
                "and I'd like to give it to you",
            }) + "." + "  " + utility.Choose(new string[]
            {
                "I hope it helps.",
                "I hope in some small way I helped.",
                "Enjoy!",
                "Perhaps this will brighten your day.",
            });

            // Claimed while building the text, so each call to SuccessResponse grants another
            // item.
            r.Claim();

            Game.Instance.Notice("Gained a " + r.item.GetName(), "ItemFound");
            return conversationText;
        }
    }
}
