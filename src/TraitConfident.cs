/*
 * Defines the confident trait, which TraitPool keeps in its short bad list; Init names it and
 * pairs it against TraitHesitant.
 */
using System.Collections.Generic;

namespace Archmage
{
    public class TraitConfident : Trait
    {
        protected override void Init()
        {
            name = "confident";
            this.myTraitType = TraitType.TraitConfident;

            // TraitHesitant lists this trait in both of its sets too, so the clash holds from
            // either side.
            this.traitsConflicting.Add(typeof(TraitHesitant));
            this.traitsIncompatible.Add(typeof(TraitHesitant));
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
