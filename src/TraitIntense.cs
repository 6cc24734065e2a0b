/*
 * Defines the intense trait: Init sets its display name and trait type and sets it against
 * TraitEasygoing.
 */
using Archmage.Bard.Shared;

using System.Collections.Generic;

namespace Archmage
{
    public class TraitIntense : Trait
    {
        protected override void Init()
        {
            name = "intense";
            this.myTraitType = TraitType.TraitIntense;

            // TraitEasygoing adds this trait to both of its lists as well, so the opposition is
            // symmetric.
            this.traitsConflicting.Add(typeof(TraitEasygoing));
            this.traitsIncompatible.Add(typeof(TraitEasygoing));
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
