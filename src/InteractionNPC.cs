/*
 * Provides the shared behaviour for interactions aimed at an NPC. Menu building decides visibility
 * from the menu name, the relationship range and SpecialRequirementsMet. It decides enablement
 * from talk time, stamina and the not-implemented flag. When chosen, Process checks the repeat
 * rules, stores the NPC and payload in tmpNpc and tmpPayload, runs ProcessInternal and then spends
 * the talk time. Subclasses override ProcessInternal or only the response texts, and read tmpNpc.
 */
using Defiance;
using static Defiance.utility;

namespace Archmage
{
    public abstract class InteractionNPC : Interaction
    {
        public InteractionNPC()
        {
            // Both the top-level and submenu entries route through Process, so every subclass gets
            // the repeat check and talk-time cost unless it adds its own menu entry.
            menuMethod = Process;
            submenuMethod = Process;
        }

        public override void GenerateMenuCommand(Scene s, Character npc)
        {
            bool result = true;
            if (duration > 0 && npc != null)
            {
                // Example: duration 3 with 2 talk time left adds the entry disabled rather than
                // hiding it.
                result = (FactExtensions.Get<int>(npc, Facts.timeForPlayer) >= duration);
            }
            if (staminaCost > Game.Instance.player.Stamina)
            {
                result = false;
            }
            if (notImplemented)
            {
                result = false;
            }

            if (npc != null)
            {
                // tmpPayload is whatever the last Process stored, so the entry carries the
                // previous payload.
                Menu.MenuAdd(GetTitle(), ToolTip(npc), command, menuMethod, result, tmpPayload);
            }

        }

        public override bool ShowInMenu(string commandString, Character npc)
        {
            if (!menuToAppearIn.Contains(commandString))
            {
                return false;
            }
            // With no NPC the relationship range is not checked, and only SpecialRequirementsMet
            // decides.
            if (npc != null && !npc.relationships[Game.Instance.player].strength.Between(relationshipMin, relationshipMax))
            {
                return false;
            }

            return SpecialRequirementsMet(npc);
        }

        public override void Process(object payload)
        {
            Character npc = Game.Instance.CurrentNPC;
            Scene s = HUDController.Instance.currentScene;

            // check of they are willing to discuss topic
            if (CheckRepeat(npc) == false)
            {
                string failResponse = RepeatFail(s, npc);

                if (repeatIsFail == true)
                {
                    // the failure relationship max may be a lot, they think you are lame and stop putting up with you
                    npc.Interact(verb, "Failed " + GetTitle(), Game.Instance.player, failRelationshipMax);
                    failResponse += "\n" + Tag.Relationship(failRelationshipMax);
                }

                SystemConversation.SetPrimaryConversationText(failResponse);
                npc.UseTalkTime(duration);
                return;
            }

            // These must be set before ProcessInternal, which reads them; they stay set
            // afterwards, so callbacks that run later still see this NPC.
            tmpNpc = npc;
            tmpPayload = payload;
            ProcessInternal();

            npc.UseTalkTime(duration);
        }

        protected override void ProcessInternal()
        {
            string conversationText;
            int relationship = successRelationship;
            conversationText = $"\"{SuccessResponse()}\"";

            if (relationship !=0)
            {
                conversationText += $"\n{Tag.Relationship(relationship)}.";
            }
            if (wellbeingGainListener != 0)
            {
                conversationText += $"  Their Wellbeing {Tag.GoodBadNumber(wellbeingGainListener)}";
                tmpNpc.Wellbeing += wellbeingGainListener;
            }
            if (wellbeingGainSpeaker != 0)
            {
                conversationText += $"  Your Wellbeing {Tag.GoodBadNumber(wellbeingGainSpeaker)}";
                Game.Instance.player.Wellbeing += wellbeingGainSpeaker;
            }

            if (recordInteraction == true)
            {
                tmpNpc.Interact(verb, GetTitle(), Game.Instance.player, relationship);
            }

            // An empty SuccessResponse leaves just the two quote marks, and then no text is shown,
            // though wellbeing and the interaction record still apply.
            if (conversationText != "\"\"")
            {
                SystemConversation.SetPrimaryConversationText(conversationText);
            }
        }

        public virtual bool CheckRepeat(Character npc)
        {
            if (repeatCheck == false)
            {
                return true;
            }

            // Only the memory returned for this verb and the player is checked; with none, the
            // action is allowed.
            Memory m = npc.brain.RetrieveWhoBy(verb, Game.Instance.player);

            if (m == null)
            {
                return true;
            }
            // The once-a-day rule takes precedence, so repeatEvery is ignored when both are set.
            if (repeatOnceADay == true)
            {
                if (m.date.IsSameDate(Game.Instance.Now))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            if (repeatEvery > 0)
            {
                // Example: repeatEvery 24 with the last memory 30 partial hours old allows the
                // repeat; at 20 hours it is refused.
                if ((Game.Instance.Now - m.date).InPartialHours >= repeatEvery)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
        public virtual string RepeatFail(Scene s, Character npc)
        {
            return utility.Choose("Uh, you already said that.", "Are you going to not listen to me again?!", "Please, not again.");
        }
    }
}
