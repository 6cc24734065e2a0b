/*
 * Lets a struggling player share their troubles with a casual friend or closer, once per game day.
 * The option appears only with an NPC present and the player despondent or worse, or grieving.
 * Processing runs the shared base success path, which adds 5 to the player's wellbeing, then uses
 * up the NPC's remaining talk time.
 */
using Defiance;

namespace Archmage
{
    public class InteractionUnburden : InteractionNPC
    {
        public InteractionUnburden()
        {
            menuToAppearIn.Add("TALK");
            title = "Unburden";
            description = "Share your problems and challenges with a sympathetic ear.";
            command = "TALK_UNBURDEN";
            completionCommand = "TALK";
            relationshipMin = Relationship.CasualFriendMin();
            relationshipMax = 100000;
            successRelationship = 0;
            wellbeingGainSpeaker = 5;
            repeatCheck = true;
            repeatOnceADay = true;
            duration = 1;
            verb = MemoryType.Unburden;
        }

        protected override bool SpecialRequirementsMet(Character npc)
        {
            if (npc == null)
            {
                return false;
            }

            // Wellbeing levels are ordered so that anything at Despondent or below qualifies.
            return (Game.Instance.player.GetWellbeingStatus() <= Wellbeing.Despondent || Game.Instance.player.IsBuffActive(BuffType.Grieving));
        }

        /// <summary>
        /// Shown when CheckRepeat finds an unburden memory from today.
        /// </summary>
        public override string RepeatFail(Scene s, Character npc)
        {
            return utility.Choose(new string[]
            {
                "Thank you, you've been enough help today.",
                "Thanks, I'll be ok.",
                "Thanks, I just need some time to think and process.",
            });
        }
        public override string SuccessResponse()
        {
            return utility.Choose(new string[]
            {
                "I hope that helps.",
                "I hope in some small way I helped.",
                "I know how you feel.  Always happy to listen.",
                "Thank you for coming to me, I hope you feel better.",
            });
        }

        /// <summary>
        /// Interrupts the normal processing because this action eats up the character's time.
        /// </summary>
        protected override void ProcessInternal()
        {
            base.ProcessInternal();
            // Zeroing talk time after the base step disables every other interaction with a
            // duration above zero for this NPC; the base Process still calls UseTalkTime
            // afterwards.
            FactExtensions.Set<int>(tmpNpc, Facts.timeForPlayer, 0);
        }
    }
}
