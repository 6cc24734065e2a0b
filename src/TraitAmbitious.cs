/*
 * Defines the ambitious trait, which TraitPool also keeps in its short good list; Init gives its
 * display name and type and pairs it against TraitSelfless.
 */
using System.Collections.Generic;

namespace Archmage
{
    public class TraitAmbitious : Trait
    {
        protected override void Init()
        {
            name = "ambitious";
            this.myTraitType = TraitType.TraitAmbitious;

            // Listed as both conflicting and incompatible; TraitSelfless lists this trait the same
            // way, so the pairing holds in both directions.
            this.traitsConflicting.Add(typeof(TraitSelfless));
            this.traitsIncompatible.Add(typeof(TraitSelfless));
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
