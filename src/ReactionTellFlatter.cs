/*
 * Lets a character flatter a target, judged by a Persuasion check whose difficulty rises with the
 * target's Perception. For the player, OnDo rolls and keeps the difficulty for the event card and
 * nudges the player's soul toward Deception. It then waits for the card to call Complete. Other
 * characters go straight to Complete with a d20. Complete computes the effects, clears the kept
 * difficulty, applies a Flatter memory and shows the player the result card.
 */
using Defiance;

namespace Archmage
{
    public class ReactionTellFlatter : Reaction
    {
        public TestResult result;
        /// <summary>
        /// Holds the card's difficulty only between the player's OnDo and Complete. It is null at
        /// all other times, so every other calculation rolls a new difficulty.
        /// </summary>
        int? rolledDifficulty;
        
        public override string GetDescription()
        {
            return $"Flatter";
        }

        public override void OnDo()
        {
            base.OnDo();
            if (character == Game.Instance.player)
            {
                rolledDifficulty = GetDifficulty();
                EventCardManager.CardSkillCheck(Stat.Persuasion, rolledDifficulty.Value, Complete);
                // Applied as soon as the card opens, before the check resolves, so it happens
                // whatever the outcome.
                character.soul.Affect(Ethic.Deception, SoulEffect.MediumIncrease);
            }
            else
            {
                Complete(utility.d20());
            }
        }
        
        int GetDifficulty()
        {
            // The cast truncates the Perception total before the d20 is added. Perception 3.7 with
            // a roll of 12 gives 3 + 12 = 15.
            return (int)target.GetTotalStatValue(Stat.Perception) + utility.d20();
        }
        
        int CalculateModifier()
        {
            // Dividing by 50 gives the relationship less weight than dividing by 20. A strength of
            // 120 gives 2.4, truncated to 2.
            return (int)(target.relationships[character].strength / 50f);
        }
        
        void Complete(int roll)
        {
            var reactionEffects = CalculateReactionEffects(roll, Stat.Persuasion);
            // Cleared only after the calculation has used it, so the player's check matches the
            // card and the next flattery rolls anew.
            rolledDifficulty = null;
            ApplyReactionEffects(reactionEffects);
            
            if (character == Game.Instance.player)
            {
                EventCardManager.CardResult("Flatter", Stat.Persuasion.ToString(), result.ToSpacedString(), reactionEffects.skillTestResult);
            }
        }
        
        public override ReactionEffects CalculateReactionEffects(int roll, Stat stat)
        {
            int mod = CalculateModifier();
            SkillTestResult skillTestResult = character.SkillCheck(stat, rolledDifficulty ?? GetDifficulty(), mod, roll, false);

            int memoryStrengthModifier = 0;
            int interactionStrengthModifier = 0;

            // Kept on the instance for the result card that Complete shows.
            result = skillTestResult.testResult;
            switch (result)
            {
                case TestResult.FailCritical:
                    memoryStrengthModifier = -100;
                    interactionStrengthModifier = -20;
                    break;
                case TestResult.Fail:
                    memoryStrengthModifier = -50;
                    interactionStrengthModifier = -10;
                    break;
                case TestResult.Success:
                    memoryStrengthModifier = 30;
                    interactionStrengthModifier = 5;
                    break;
                case TestResult.SuccessCritical:
                    memoryStrengthModifier = 50;
                    interactionStrengthModifier = 20;
                    break;
            }

            return new ReactionEffects(memoryStrengthModifier, interactionStrengthModifier, skillTestResult);
        }

        public override void ApplyReactionEffects(ReactionEffects reactionEffects)
        {
            target.Interact(MemoryType.Flatter, "Flattery", character, reactionEffects.relationshipChange, true, reactionEffects.wellbeingChange);
        }

        public override ReactionEffectRange GetReactionEffectRange()
        {
            // The bounds match the table above. Memory runs from -100 to 50, and interaction from
            // -20 to 20.
            return new ReactionEffectRange()
            {
                relationshipMin = -100,
                relationshipMax = 50,
                wellbeingMin = -20,
                wellbeingMax = 20
            };
        }

        public override ulong CreateDataRow()
        {
            // A reaction already written in this save returns its id and is not saved twice.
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
                // The full nested type name, Archmage.ReactionTellFlatter+DataRow.
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var instance = new ReactionTellFlatter();
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
