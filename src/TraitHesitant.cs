/*
 * Defines the hesitant trait: Init sets its display name and trait type and pairs it against
 * TraitConfident.
 */
using Archmage.Bard.Shared;

using System.Collections.Generic;

namespace Archmage
{
    public class TraitHesitant : Trait
    {
        protected override void Init()
        {
            name = "hesitant";
            this.myTraitType = TraitType.TraitHesitant;

            // TraitConfident lists this trait in both of its sets too, so the pairing holds from
            // either side.
            this.traitsConflicting.Add(typeof(TraitConfident));
            this.traitsIncompatible.Add(typeof(TraitConfident));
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
