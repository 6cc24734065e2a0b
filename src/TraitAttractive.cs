/*
 * Defines the attractive trait: Init sets its display name and trait type and pairs it against
 * TraitUnique.
 */
using Archmage.Bard.Shared;

using System.Collections.Generic;

namespace Archmage
{
    public class TraitAttractive : Trait
    {
        protected override void Init()
        {
            name = "attractive";
            this.myTraitType = TraitType.TraitAttractive;

            // TraitUnique names this trait in both of its lists too, so neither trait can be
            // paired with the other from either side.
            this.traitsConflicting.Add(typeof(TraitUnique));
            this.traitsIncompatible.Add(typeof(TraitUnique));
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
