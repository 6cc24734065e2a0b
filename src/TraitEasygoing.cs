/*
 * Defines the easy going trait: Init sets its display name and trait type and pairs it against
 * TraitIntense.
 */
using Archmage.Bard.Shared;

using System.Collections.Generic;

namespace Archmage
{
    public class TraitEasygoing : Trait
    {
        protected override void Init()
        {
            name = "easy going";
            this.myTraitType = TraitType.TraitEasygoing;

            // TraitIntense adds this trait to both of its lists too, so the clash applies
            // whichever trait is checked.
            this.traitsConflicting.Add(typeof(TraitIntense));
            this.traitsIncompatible.Add(typeof(TraitIntense));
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
