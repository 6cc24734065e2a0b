/*
 * Defines the funny trait, which TraitPool keeps in its short good list; Init names it and pairs
 * it against TraitSerious.
 */
using Archmage.Bard.Shared;

using System.Collections.Generic;

namespace Archmage
{
    public class TraitFunny : Trait
    {
        protected override void Init()
        {
            name = "funny";
            this.myTraitType = TraitType.TraitFunny;

            // TraitSerious lists this trait in both of its sets too, keeping the clash symmetric.
            this.traitsConflicting.Add(typeof(TraitSerious));
            this.traitsIncompatible.Add(typeof(TraitSerious));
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
