/*
 * Defines the flirty trait: Init sets its display name and trait type and sets it against
 * TraitReserved.
 */
using Archmage.Bard.Shared;

using System.Collections.Generic;

namespace Archmage
{
    public class TraitFlirty : Trait
    {
        protected override void Init()
        {
            name = "flirty";
            this.myTraitType = TraitType.TraitFlirty;

            // TraitReserved names this trait in both of its lists as well, so the opposition runs
            // both ways.
            this.traitsConflicting.Add(typeof(TraitReserved));
            this.traitsIncompatible.Add(typeof(TraitReserved));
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
