/*
 * Defines the unique trait: Init sets its display name and trait type and pairs it against
 * TraitAttractive.
 */
using System.Collections.Generic;

namespace Archmage
{
    public class TraitUnique : Trait
    {
        protected override void Init()
        {
            name = "unique";            
            this.myTraitType = TraitType.TraitUnique;

            // TraitAttractive adds this trait to both of its lists too, so the clash holds
            // whichever trait is checked.
            this.traitsConflicting.Add(typeof(TraitAttractive));
            this.traitsIncompatible.Add(typeof(TraitAttractive));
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
