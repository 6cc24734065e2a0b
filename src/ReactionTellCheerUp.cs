/*
 * Lets a character cheer up a target through a Perception check against a d10 difficulty. OnDo
 * stores the difficulty. The player's event card, or an immediate d20 for any other character,
 * then supplies the roll to Complete. Complete adds a relationship-based modifier and turns the
 * outcome into memory and interaction modifiers. It records them as a CheerUp memory labelled
 * "Compliment".
 */
using Defiance;

namespace Archmage
{
    public class ReactionTellCheerUp : Reaction
    {
        public TestResult result;
        int difficulty;
        
        public override string GetDescription()
        {
            return $"Compliment";
        }

        public override void OnDo()
        {
            base.OnDo();
            // Stored so that the number shown on the player's card is the one Complete checks
            // against.
            difficulty = GetDifficulty();
            if (character == Game.Instance.player)
            {
                EventCardManager.CardSkillCheck(Stat.Perception, difficulty, Complete);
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
            // The strength is divided by 20 and truncated. A strength of 45 gives 2.25, so the
            // bonus is 2.
            return (int)(target.relationships[character].strength / 20f);
        }
        
        void Complete(int roll)
        {
            int mod = CalculateModifier();
            var skillTest = character.SkillCheck(Stat.Perception, difficulty, mod, roll, false);

            int memoryStrengthModifier = 0;
            int interactionStrengthModifier = 0;

            result = skillTest.testResult;
            // A plain fail takes 20 from both values. A critical fail takes 40 from memory and 50
            // from interaction, and a critical success adds 100 and 30. A result with no case
            // leaves both at 0.
            switch (result)
            {
                case TestResult.FailCritical:
                    memoryStrengthModifier = -40;
                    interactionStrengthModifier = -50;
                    break;
                case TestResult.Fail:
                    memoryStrengthModifier = -20;
                    interactionStrengthModifier = -20;
                    break;
                case TestResult.Success:
                    memoryStrengthModifier = 50;
                    interactionStrengthModifier = 20;
                    break;
                case TestResult.SuccessCritical:
                    memoryStrengthModifier = 100;
                    interactionStrengthModifier = 30;
                    break;
            }
            
            target.Interact(MemoryType.CheerUp, "Compliment", character, memoryStrengthModifier, true, interactionStrengthModifier);

            if (character == Game.Instance.player)
            {
                EventCardManager.CardResult("Cheer Up", Stat.Perception.ToString(), result.ToSpacedString(), skillTest);
            }
        }
        
        public override ulong CreateDataRow()
        {
            // Returns the id this reaction already received in the current save, so it is written
            // once.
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
                // Records the nested type's full name, Archmage.ReactionTellCheerUp+DataRow.
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var instance = new ReactionTellCheerUp();
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
