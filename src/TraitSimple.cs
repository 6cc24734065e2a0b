/*
 * Defines the simple trait: Init sets its display name and trait type and pairs it against
 * TraitClever.
 */
using Archmage.Bard.Shared;

using System.Collections.Generic;

namespace Archmage
{
    public class TraitSimple : Trait
    {
        protected override void Init()
        {
            name = "simple";
            this.myTraitType = TraitType.TraitSimple;

            // TraitClever names this trait in both of its lists too, so the opposition applies
            // whichever trait is checked.
            this.traitsConflicting.Add(typeof(TraitClever));
            this.traitsIncompatible.Add(typeof(TraitClever));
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
