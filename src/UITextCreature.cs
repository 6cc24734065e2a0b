/*
 * Builds text for a creature. GetName returns the plain name. The tooltip shows the title,
 * birthday, and the constant and mounted buff summaries on separate lines. The shop text adds an
 * animal-handling requirement only when it is above zero, then the two buff summaries as
 * sentences.
 */
using Archmage.Creatures;
using Defiance;
using System.Text;

namespace Archmage
{
    public static class UITextCreature
    {
        public static string GetName(this Creature creature)
        {
            return creature.name;
        }
        public static string GetTooltipText(this Creature creature)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Tag.Title(creature.name));
            sb.AppendFormat("\nBirthday: {0}", creature.birthDate.GetMonthAndDay());
            sb.AppendFormat("\n{0}",  creature.constantBuffManager.GetBriefDescription());
            sb.AppendFormat("\nWhen Mounted:\n{0}", creature.mountedBuffManager.GetBriefDescription());
            return sb.ToString();
        }

        public static string GetShopDescription(this Creature creature)
        {
            StringBuilder sb = new StringBuilder();
            int required = creature.GetAnimalTrainingSkillRequired();
            if (required > 0)
            {
                sb.AppendFormat(Tag.StatSkillRequirement(Stat.HandleAnimal, required));
            }
            // The leading spaces separate these sentences from the requirement text and from each
            // other.
            sb.AppendFormat(" Constant Benefits: {0}.", creature.constantBuffManager.GetBriefDescription());
            sb.AppendFormat(" Mounted Benefits: {0}.", creature.mountedBuffManager.GetBriefDescription());
            return sb.ToString();
        }
    }
}
