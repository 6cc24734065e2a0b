/*
 * Defines the serious trait, which TraitPool keeps in its short bad list; Init names it and pairs
 * it against TraitFunny.
 */
using Archmage.Bard.Shared;
using System.Collections.Generic;

namespace Archmage
{
    public class TraitSerious : Trait
    {
        protected override void Init()
        {
            name = "serious";
            this.myTraitType = TraitType.TraitSerious;

            // TraitFunny adds this trait to both of its lists too, so the clash holds from either
            // side.
            this.traitsConflicting.Add(typeof(TraitFunny));
            this.traitsIncompatible.Add(typeof(TraitFunny));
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
