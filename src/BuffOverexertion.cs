/*
 * Defines an untimed Overexertion buff whose strength holds its level, shown in the description
 * with the rest needed to clear it. Both constructors call Init for the fixed fields; only one
 * sets a level. The save path writes only the base buff fields. Extract uses the parameterless
 * constructor and relies on SetBaseBuff to write the saved fields back.
 */
namespace Archmage
{
    using Defiance.SaveSystem;

    public class BuffOverexertion : Buff
    {
        protected override void Init() {
            name = "Overexertion";
            icon = "overexertion";
            buffType = BuffType.Overexertion;
            // No maxInstances is set here, so this buff keeps whatever limit Buff gives it.
            durationType = DurationType.None;
        }
        public BuffOverexertion() { Init(); }

        //overexertion always has a strength value, which indicates its buff level. 
        public BuffOverexertion(int overexertionLevel) {
            Init();
            // The level is stored as the float strength. Example: level 2 shows as "Overexertion
            // Level: 2".
            strength = overexertionLevel;
        }

        public override string GetAdditionalDescription() => $"\nOverexertion Level: {strength}"
                                                             +$"\nTo remove Overexertion rest for at least 8 hrs";

        public override ulong CreateDataRow()
        {
            // Returns the earlier row id for a buff already written, so it is stored only once.
            if(GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }
        
        public class DataRow : BuffDataRow
        {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuffOverexertion.DataRow).ToString();
            }

            public override ISaveable Extract() {
                BuffOverexertion buffOverexertion = new BuffOverexertion();
                SetBaseBuff(buffOverexertion);
                return buffOverexertion;
            }
        }
    }
}
