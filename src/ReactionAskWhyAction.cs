/*
 * Asks the target why they did the reaction being answered, settled by a Persuasion check. OnDo
 * fixes the difficulty first. The player then rolls through a skill-check card, while a non-player
 * rolls at once. Both paths end in Complete, which turns the check result into a wellbeing value
 * stored with the target's memory and, for the player, shows the result card.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class ReactionAskWhyAction : Reaction
    {
        public TestResult result;
        /// <summary>
        /// Kept in a field because Complete may run later as the card's callback and must use the
        /// same difficulty.
        /// </summary>
        private int difficulty;

        public override string GetDescription()
        {
            // With no reaction to answer, the label falls back to a placeholder.
            return string.Format("Ask Why {0}", reactionTo?.GetDescription() ?? "...Something?");
        }

        public override void OnDo()
        {
            base.OnDo();
            difficulty = GetDifficulty();

            if (character == Game.Instance.player)
            {
                EventCardManager.CardSkillCheck(Stat.Persuasion, difficulty, Complete);
            }
            else
            {
                Complete(utility.d20());
            }
        }

        private int GetDifficulty()
        {
            return utility.d10();
        }

        private int CalculateModifier()
        {
            // Relationship strength divided by 100 and truncated toward zero: 250 gives 2, 99
            // gives 0, and -150 gives -1.
            return (int) (target.relationships[character].strength / 100f);
        }
        
        private void Complete(int roll)
        {
            var modifier = CalculateModifier();
            var testResult = character.SkillCheck(Stat.Persuasion, difficulty, modifier, roll);

            var wellBeing = 0;
            result = testResult.testResult;
            // Outcomes not listed here leave wellbeing at 0.
            switch (result)
            {
                case TestResult.FailCritical:
                    wellBeing = -10;
                    break;
                case TestResult.Fail:
                    wellBeing = -5;
                    break;
                case TestResult.Success:
                    wellBeing = 10;
                    break;
                case TestResult.SuccessCritical:
                    wellBeing = 20;
                    break;
            }

            // The outcome is recorded as a Social memory of the asker, carrying the wellbeing
            // value chosen above.
            target.Interact(MemoryType.Social, "Ask Why", character, wellBeing);
            
            if (character == Game.Instance.player)
            {
                EventCardManager.CardResult("Request Information", Stat.Persuasion.ToString(), result.ToSpacedString(), testResult);
            }
        }
        
        public class DataRow : ReactionDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                ReactionAskWhyAction reaction = new ReactionAskWhyAction();
                SetBaseReaction(reaction);

                return reaction;
            }
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new DataRow();

            GameSaveSystem.SaveRow(row, this);
            row.SetBaseReactionRow(this);

            return row.id;
        }

    }
}
