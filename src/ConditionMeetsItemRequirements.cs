/*
 * Combines one per-item inventory check for each entry of a RequirementItems list and is met only
 * when all pass.
 */
using Archmage.Bard.Shared;
using System.Collections.Generic;

#pragma warning disable 0649

namespace Archmage
{
    public class ConditionMeetsItemRequirements : QuestCondition
    {
        public List<ConditionMeetsItemRequirement> requirements;
        public ConditionMeetsItemRequirements(RequirementItems requirementItems)
        {
            requirements = new List<ConditionMeetsItemRequirement>();
            foreach (RequirementItem item in requirementItems.requirements)
            {
                requirements.Add(new ConditionMeetsItemRequirement(item.itemType, item.itemQty));
            }
        }

        public override bool IsMet(object self, Quest quest)
        {
            // Stops at the first unmet requirement; an empty list is met, and a requirement whose
            // type cannot be resolved also passes.
            foreach (var c in requirements)
            {
                if (!c.IsMet(self, quest))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
