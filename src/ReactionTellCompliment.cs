/*
 * Offers a compliment that the target judges through a Persuasion check. The work is split into a
 * calculate step and an apply step. OnDo stores a d10 difficulty. The player's event card, or an
 * immediate d20 roll for other characters, then reaches Complete. Complete calls
 * CalculateReactionEffects to run the check and choose the modifiers, then ApplyReactionEffects to
 * record a Compliment memory. GetReactionEffectRange reports the bounds those modifiers can reach.
 */
using Defiance;

namespace Archmage
{
    public class ReactionTellCompliment : Reaction
    {
        public TestResult result;
        /// <summary>
        /// Nullable so that CalculateReactionEffects can tell whether OnDo has rolled. Complete
        /// does not reset it, so a later calculation reuses the last roll.
        /// </summary>
        int? difficulty;
        
        public override string GetDescription()
        {
            return $"Compliment";
        }

        public override void OnDo()
        {
            base.OnDo();
            difficulty = GetDifficulty();
            if (character == Game.Instance.player)
            {
                EventCardManager.CardSkillCheck(Stat.Persuasion, difficulty.Value, Complete);
            }
            else
            {
                Complete(utility.d20());
            }
        }
        
        int GetDifficulty()
        {
            return utility.d10();
        }
        
        int CalculateModifier()
        {
            // Strength over 20, truncated. A strength of 59 gives a bonus of 2, and 60 gives 3.
            return (int)(target.relationships[character].strength / 20f);
        }
        
        void Complete(int roll)
        {
            var reactionEffects = CalculateReactionEffects(roll, Stat.Persuasion);
            ApplyReactionEffects(reactionEffects);

            if (character == Game.Instance.player)
            {
                // CalculateReactionEffects set result earlier in this method, so the card shows
                // this check's outcome.
                EventCardManager.CardResult("Compliment", Stat.Persuasion.ToString(), result.ToSpacedString(), reactionEffects.skillTestResult);
            }
        }

        public override ReactionEffects CalculateReactionEffects(int roll, Stat stat)
        {
            int mod = CalculateModifier();
            // Uses the difficulty rolled in OnDo (the one shown on the card), or a fresh d10 if none was rolled.
            SkillTestResult skillTestResult = character.SkillCheck(stat, difficulty ?? GetDifficulty(), mod, roll, false);

            int memoryStrengthModifier = 0;
            int interactionStrengthModifier = 0;

            // Kept on the instance as well as returned, because Complete reads it for the result
            // card.
            result = skillTestResult.testResult;
            // A result that matches no case keeps both modifiers at 0.
            switch (result)
            {
                case TestResult.FailCritical:
                    memoryStrengthModifier = -20;
                    interactionStrengthModifier = -10;
                    break;
                case TestResult.Fail:
                    memoryStrengthModifier = -10;
                    interactionStrengthModifier = -5;
                    break;
                case TestResult.Success:
                    memoryStrengthModifier = 10;
                    interactionStrengthModifier = 5;
                    break;
                case TestResult.SuccessCritical:
                    memoryStrengthModifier = 20;
                    interactionStrengthModifier = 10;
                    break;
            }

            return new ReactionEffects(memoryStrengthModifier, interactionStrengthModifier, skillTestResult);
        }

        public override void ApplyReactionEffects(ReactionEffects reactionEffects)
        {
            target.Interact(MemoryType.Compliment, "Compliment", character, reactionEffects.relationshipChange, false, reactionEffects.wellbeingChange);
        }

        public override ReactionEffectRange GetReactionEffectRange()
        {
            // These bounds equal the extremes of the table above. Memory modifiers run from -20 to
            // 20, and interaction modifiers from -10 to 10.
            return new ReactionEffectRange()
            {
                relationshipMin = -20,
                relationshipMax = 20,
                wellbeingMin = -10,
                wellbeingMax = 10
            };
        }

        public override ulong CreateDataRow()
        {
            // A reaction already visited in this save hands back its recorded id instead of
            // creating a second row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseReactionRow(this);

            return row.id;
        }

        public class DataRow : ReactionDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                // The full nested type name, Archmage.ReactionTellCompliment+DataRow.
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var instance = new ReactionTellCompliment();
                // The rebuilt instance starts with difficulty unset. Its first calculation
                // therefore rolls a fresh d10 unless OnDo runs first.
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
