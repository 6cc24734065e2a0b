/*
 * Lets a casual friend or closer teach the player their highest skill once. The option is offered
 * only when that skill meets the teaching threshold and beats the player's raw value by more than
 * the required margin. Processing marks the NPC as having taught, raises the skill by an amount
 * picked from 1, 1, 2 and 3, nudges Humility up and reports the gain.
 */
using System.Linq;
using Defiance;

namespace Archmage
{
    public class InteractionTeachSkill : InteractionNPC
    {
        public InteractionTeachSkill()
        {
            menuToAppearIn.Add("REQUEST");
            title = "Teach me a Skill";
            description = "This person will attempt to teach you their strongest skill, ";
            command = "TALK_TEACHSKILL";
            completionCommand = "TALK";
            relationshipMin = Relationship.CasualFriendMin();
            relationshipMax = 100000;
            repeatOnceEver = true;
            duration = 4;
            verb = MemoryType.TeachSkill;
        }

        protected override string GetTitle()
        {
            // Reads the current NPC, since tmpNpc is only set once Process runs; First throws if
            // the NPC has no skills.
            var skill = Game.Instance.CurrentNPC.SkillsByHighestValue().First();
            return "Teach me " + skill.Key.ToString();
        }
        protected override string SpecialDescription()
        {
            var skill = tmpNpc.SkillsByHighestValue().First();

            // Sets successOther as a side effect, so the success text follows whichever NPC tmpNpc
            // holds when the description is built.
            successOther = Tag.Skill(skill.Key.ToSpacedString(' '), true) + " improves by +1 - +3";

            return Tag.Skill(skill.Key.ToSpacedString(' '), true);
        }

        protected override bool SpecialRequirementsMet(Character npc)
        {
            if (npc == null)
            {
                return false;
            }

            // they can't teach you if they've already taught you once
            if ((bool)FactExtensions.Has<bool>(npc, Facts.taughtPlayerSkill).AndIs(true))
            {
                return false;
            }

            var n = npc.SkillsByHighestValue().First();

            // check if the npc is skill enough to teach you
            if (n.Value < Constants.NPCSkillTeachRequirement)
            {
                return false;
            }

            // check if the skort is great enough that learning from them has minimal risk
            if (n.Value <= Game.Instance.player.GetRawStatValue(n.Key) + Constants.TeacherBetterRequirement)
            {
                return false;
            }

            return true;
        }

        protected override void ProcessInternal()
        {
            // Set before the skill change; SpecialRequirementsMet reads this fact to enforce the
            // once-only rule.
            FactExtensions.Set<bool>(tmpNpc, Facts.taughtPlayerSkill, true);
            int change = utility.ChooseWeighted(new int[] { 1, 1, 2, 3 });
            Stat s = tmpNpc.SkillsByHighestValue().First().Key;

            Game.Instance.player.AdjustStat(s, change);
            Game.Instance.player.soul.Affect(Ethic.Humility, SoulEffect.SmallIncrease);

            Game.Instance.Notice($"Learned {s.ToString()} {ExtensionMethodInt.ToStringPlusMinus(change)}", false);
            SystemConversation.SetPrimaryConversationText($"Sure.  Here's a little something I {utility.Choose("picked up", "learned", "find fascinating", "discovered")} about {s.ToString()}.");

        }
    }
}
