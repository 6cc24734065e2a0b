/*
 * Holds one topic a character has an opinion about: its name, a signed score and whether that
 * score has been discovered, saved as a flat row of those three values.
 */
using Defiance.SaveSystem;
using Newtonsoft.Json;
using System;

namespace Archmage
{
    public class Interest : ISaveable
    {
        public string name;
        public bool known;
        public float score;

        /// <summary>
        /// Left for the save system; DataRow.Extract builds instances through it with an object
        /// initializer.
        /// </summary>
        [ForSerializationOnly]
        private Interest() { }
        /// <summary>
        /// Every new interest starts unknown, and the integer score is stored in the float field.
        /// </summary>
        public Interest(string _name, int _score)
        {
            name = _name;
            known = false;
            score = _score;
        }

        #region SAVING

        public virtual ulong CreateDataRow()
        {
            if(GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
            DataRow m_DR = new DataRow();
            GameSaveSystem.SaveRow(m_DR,this);
            
            m_DR.name = name;
            
            m_DR.known = known;
            
            m_DR.score = score;
            
            return m_DR.id;
        }

        /// <summary>
        /// Nothing to restore here, because an interest holds no references to other saved objects
        /// and Extract already copies every field.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
        }
        
        [Serializable]
            public class DataRow : BaseDataRow
        {
            public string name;
            public bool known;
            public float score;
            
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new Interest(){
                    name = name,
                    known = known,
                    score = score
                };
            }
        }
        #endregion
    }
}
