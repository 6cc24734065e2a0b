/*
 * Lets a character apologize to a target through a Persuasion check and turns the outcome into a
 * Social memory for the target. OnDo rolls a d20 difficulty once and keeps it. The player's event
 * card later calls Complete with the player's roll, while any other character calls Complete at
 * once with a d20. Complete adds a modifier taken from the target's relationship with the
 * character and runs the check. It then maps the result to memory and interaction modifiers and
 * records the interaction, and the nested DataRow carries the reaction through the save system.
 */
using Defiance;

namespace Archmage
{
    public class ReactionTellApology : Reaction
    {
        /// <summary>
        /// Outcome of the latest check. Complete sets it and then reads it back for the player's
        /// result card.
        /// </summary>
        public TestResult result;
        int difficulty;
        
        public override string GetDescription()
        {
            // Finds the character's last reaction to the same reactionTo. If that lookup or its
            // description gives null, the text falls back to a placeholder line.
            Reaction reaction = Reaction.GetLastReactionFromCharacter(reactionTo, character);
            return $"Apologize for {reaction?.GetDescription() ?? "...Something?"}";
        }

        public override void OnDo()
        {
            base.OnDo();
            // Kept in a field so that Complete checks against the same number the player's card
            // showed.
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
        
        /// <summary>
        /// The difficulty is rerolled on every call, so OnDo rolls it once and keeps it for the
        /// card and for Complete.
        /// </summary>
        int GetDifficulty()
        {
            return utility.d20();
        }
        
        int CalculateModifier()
        {
            // Dividing by 20 and casting truncates toward zero. A strength of 70 gives 3.5, so the
            // bonus is 3, and -30 gives -1.
            return (int)(target.relationships[character].strength / 20f);
        }
        
        void Complete(int roll)
        {
            int mod = CalculateModifier();
            var skillTest = character.SkillCheck(Stat.Persuasion, difficulty, mod, roll, false);

            int memoryStrengthModifier = 0;
            int interactionStrengthModifier = 0;

            result = skillTest.testResult;
            // Each listed outcome sets its own pair of modifiers. A result with no case leaves
            // both at 0.
            switch (result)
            {
                case TestResult.FailCritical:
                    memoryStrengthModifier = -100;
                    interactionStrengthModifier = -20;
                    break;
                case TestResult.Fail:
                    memoryStrengthModifier = -10;
                    break;
                case TestResult.Success:
                    memoryStrengthModifier = 15;
                    interactionStrengthModifier = 10;
                    break;
                case TestResult.SuccessCritical:
                    memoryStrengthModifier = 50;
                    interactionStrengthModifier = 20;
                    break;
            }
            
            target.Interact(MemoryType.Social, "Apology", character, memoryStrengthModifier, true, interactionStrengthModifier);

            if (character == Game.Instance.player)
            {
                EventCardManager.CardResult("Apology", Stat.Persuasion.ToString(), result.ToSpacedString(), skillTest);
            }
        }
        
        public override ulong CreateDataRow()
        {
            // A reaction already written in this save returns the id it got then, so it is stored
            // only once.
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
                // The full name of the nested type, which .NET writes as
                // Archmage.ReactionTellApology+DataRow.
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var instance = new ReactionTellApology();
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
