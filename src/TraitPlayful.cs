/*
 * Defines the playful trait: Init sets its display name and trait type and pairs it against
 * TraitStoic.
 */
using System.Collections.Generic;

namespace Archmage
{
    public class TraitPlayful : Trait
    {
        protected override void Init()
        {
            name = "playful";
            this.myTraitType = TraitType.TraitPlayful;

            // TraitStoic lists this trait in both of its sets too, so the clash holds in both
            // directions.
            this.traitsConflicting.Add(typeof(TraitStoic));
            this.traitsIncompatible.Add(typeof(TraitStoic));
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
