/*
 * Holds a buff type and a float strength and turns them into a save row and back. CreateDataRow
 * returns the earlier row id for an object already in GameSaveSystem.visitedObjects. Otherwise it
 * builds a DataRow, registers it with SaveRow and copies both values. DataRow.Extract builds a new
 * BuffData from them. FillReference does nothing because the type holds no links to other saved
 * objects.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class BuffData : ISaveable
    {
        public BuffType buffType;
        public float strength;


        /// <summary>
        /// Used by DataRow.Extract, which then sets both fields directly.
        /// </summary>
        public BuffData(){ }

        public BuffData(BuffType _buffType, float _strength)
        {
            buffType = _buffType;
            strength = _strength;
        }

        public virtual ulong CreateDataRow() {
            if(GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            // The enum is stored as its int value and Extract casts it back, so renumbering
            // BuffType changes what old rows load as.
            dataRow.buffType = (int) buffType;
            dataRow.strength = strength;
        
            return dataRow.id;
        }

        public virtual void FillReference(BaseDataRow row) { }
    
        /// <summary>
        /// Row is used to store class data into a file for save. The Extract function is used to pull back
        /// </summary>
        public class DataRow : BaseDataRow
        {
            public int buffType;
            public float strength;

            public DataRow() {
                // The id is taken when the row is constructed, before SaveRow registers it.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                BuffData buffData = new BuffData();
                buffData.buffType = (BuffType)buffType;
                buffData.strength = strength;
                
                return buffData;
            }
        }
    }
}
