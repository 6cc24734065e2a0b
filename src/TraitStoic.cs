/*
 * Defines the stoic trait: Init sets its display name and trait type and sets it against
 * TraitPlayful.
 */
using Archmage.Bard.Shared;

using System.Collections.Generic;

namespace Archmage
{
    public class TraitStoic : Trait
    {
        protected override void Init()
        {
            name = "stoic";
            this.myTraitType = TraitType.TraitStoic;

            // TraitPlayful lists this trait in both of its sets as well, keeping the pairing
            // symmetric in both directions.
            this.traitsConflicting.Add(typeof(TraitPlayful));
            this.traitsIncompatible.Add(typeof(TraitPlayful));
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
