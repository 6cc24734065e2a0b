/*
 * Defines the selfless trait: Init sets its display name and trait type and sets it against
 * TraitAmbitious.
 */
using System.Collections.Generic;

namespace Archmage
{
    public class TraitSelfless : Trait
    {
        protected override void Init()
        {
            name = "selfless";
            this.myTraitType = TraitType.TraitSelfless;

            // TraitAmbitious lists this trait in both of its sets as well, so the opposition is
            // symmetric.
            this.traitsConflicting.Add(typeof(TraitAmbitious));
            this.traitsIncompatible.Add(typeof(TraitAmbitious));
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
