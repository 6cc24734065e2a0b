/*
 * Defines the reserved trait: Init sets its display name and trait type and pairs it against
 * TraitFlirty.
 */
using Archmage.Bard.Shared;

using System.Collections.Generic;

namespace Archmage
{
    public class TraitReserved : Trait
    {
        protected override void Init()
        {
            name = "reserved";
            this.myTraitType = TraitType.TraitReserved;

            // TraitFlirty names this trait in both of its lists too, so neither can be paired with
            // the other.
            this.traitsConflicting.Add(typeof(TraitFlirty));
            this.traitsIncompatible.Add(typeof(TraitFlirty));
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
