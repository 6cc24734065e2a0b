/*
 * Defines the virtuous trait: Init sets its display name and trait type and pairs it against
 * TraitCrafty.
 */
using System.Collections.Generic;

namespace Archmage
{
    public class TraitVirtuous : Trait
    {
        protected override void Init()
        {
            name = "virtuous";            
            this.myTraitType = TraitType.TraitVirtuous;

            // TraitCrafty names this trait in both of its lists as well, so the opposition runs
            // both ways.
            this.traitsConflicting.Add(typeof(TraitCrafty));
            this.traitsIncompatible.Add(typeof(TraitCrafty));
        }

        protected override List<ReactionBranch> GetReactionTree()
        {
            return new List<ReactionBranch>
            {
            };
        }

        protected override List<ReactionDialogueOption> GetDialogueOptionsForReactions()
        {
            return new List<ReactionDialogueOption>
            {
            };
        }
    }
}
