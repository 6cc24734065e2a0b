/*
 * Offers a request that invites the current NPC along for an activity. Processing first records an
 * invite memory, then accepts only when a random roll is 1 and the NPC still has talk time for the
 * player. Acceptance makes the NPC follow the player and queues a card that leaves the building;
 * refusal zeroes the NPC's talk time. The difficulty table feeds a chance-of-accepting text, and
 * the relationship modifier is shared by that text and the menu's modifier line.
 */
using UnityEngine;

namespace Archmage
{
    using System.Collections.Generic;
    using Defiance;

    public class InteractionInviteActivity : InteractionNPC
    {
        /// <summary>
        /// Target numbers out of 20 per activity key; ToolTip indexes this dictionary directly, so
        /// an unknown key throws.
        /// </summary>
        private Dictionary<string, int> difficulties = new Dictionary<string, int>();

        public InteractionInviteActivity()
        {
            menuToAppearIn.Add("REQUEST");
            title = "Invite to Activity";
            description = "Invite them to join you for a specific activity.  Many activities are better with others, some require another person.\nPerson may not have time or interest in the activity.";
            command = "TALK_ACTIVITY";
            subcommandAppear = "TALK_ACTIVITY";
            subcommandExecute = "TALK_CHOSENACTIVITY";
            completionCommand = "TALK";
            relationshipMin = Relationship.IndifferentMin();
            relationshipMax = 100000;
            duration = 0;
            canFail = true;
            successRelationshipVaries = true;
            failureRelationshipVaries = true;
            verb = MemoryType.Invite;
            difficulties["drinks"] = 8;
            difficulties["meal"] = 12;
            difficulties["walk"] = 16;
            difficulties["fishing"] = 20;
            difficulties["hunting"] = 25;
            difficulties["crime"] = 35;
            difficulties["adventure"] = 40;
        }

        protected override void ProcessInternal()
        {
            string activity = tmpPayload as string;
            // The memory is stored before the roll, so a refused invite is still remembered.
            tmpNpc.brain.Remember(MemoryType.Invite, tmpNpc, "", Game.Instance.player, activity, 0, null);

            //first step is a roll to see if they accept
            if (utility.Random(1) == 1 && FactExtensions.Get<int>(Game.Instance.CurrentNPC, Facts.timeForPlayer) > 0)
            {
                Game.Instance.CurrentNPC.StartFollowing(Game.Instance.player);

                string conversationText = utility.Choose(new string[]
                {
                    "I would love to join you.",
                    "Great, I could use a change of scenery.",
                    "OK lets go!"
                });

                SystemConversation.SetPrimaryConversationText(conversationText);

                EventCardManager.QueueEventCard(new EventCardData("Leaving", "lockeddoor", $"{conversationText}", EventCardAction.CallPlayerAction, "LEAVEBUILDING"));

                return;
            }

            // Zeroing talk time blocks further timed interactions: the base menu disables any with
            // a duration above zero, and this invite's own roll needs time above zero.
            FactExtensions.Set<int>(Game.Instance.CurrentNPC, Facts.timeForPlayer, 0);
            var failConversationText = utility.Choose(new string[]
            {
                "Now's not a good time.",
                "I'm too busy to go anywhere.",
                "I think I will just stay here."
            });
            SystemConversation.SetPrimaryConversationText(failConversationText);
        }

        protected override string Modifier(Character npc)
        {
            // is the invite well received
            int relModifier = CalculateModifier(npc);
            return $"\n\t{Tag.GoodBadNumber(relModifier)} modifier for Relationship";
        }

        private int CalculateModifier(Character npc)
        {
            // Truncating cast: a strength of 45 gives 2, and -45 gives -2.
            return (int)(npc.relationships[Game.Instance.player].strength / 20);
        }

        /// <summary>
        /// Returns the percentage chance of the NPC accepting the request
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        private string ToolTip(string action)
        {
            string tip = "";

            // difficulty - relationship
            // chance out of 20
            float hardness = difficulties[action] - CalculateModifier(tmpNpc);

            // Clamping at 1 caps the chance at 95%.
            if (hardness < 1)
            {
                hardness = 1;
            }

            float percent = (1 - hardness / 20f) * 100;

            // A hard activity can push the value negative, for example "adventure" (40) with
            // modifier 0 gives -100, which this floors to 0.
            if (percent < 0.05f)
            {
                percent = 0;
            }


            tip += $"{percent}% chance of accepting";

            return tip;
        }
    }
}
