/*
 * Defines the clever trait: Init sets its display name and trait type and sets it against
 * TraitSimple.
 */
using Archmage.Bard.Shared;

using System.Collections.Generic;

namespace Archmage
{
    public class TraitClever : Trait
    {
        protected override void Init()
        {
            name = "clever";
            this.myTraitType = TraitType.TraitClever;

            // TraitSimple adds this trait to both of its lists as well, so the opposition is
            // symmetric whichever trait is checked.
            this.traitsConflicting.Add(typeof(TraitSimple));
            this.traitsIncompatible.Add(typeof(TraitSimple));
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
