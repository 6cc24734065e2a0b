/*
 * Defines the crafty trait: Init sets its display name and trait type and sets it against
 * TraitVirtuous.
 */
using System.Collections.Generic;

namespace Archmage
{
    public class TraitCrafty : Trait
    {
        protected override void Init()
        {
            name = "crafty";
            this.myTraitType = TraitType.TraitCrafty;

            // TraitVirtuous puts this trait in both of its lists as well, keeping the opposition
            // symmetric.
            this.traitsConflicting.Add(typeof(TraitVirtuous));
            this.traitsIncompatible.Add(typeof(TraitVirtuous));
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
