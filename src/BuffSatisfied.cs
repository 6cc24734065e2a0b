/*
 * Marks a character as satisfied for a number of turns, with no icon shown, and saves and restores
 * itself through a nested data row. Init only sets the display and type fields, and each
 * constructor then sets a turn expiration.
 */
using Defiance;
using SaveSystem = Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class BuffSatisfied : Buff
    {
        protected override void Init()
        {
            this.durationType = DurationType.Turns;
            this.buffType = BuffType.Satisfied;
            this.icon = "";
            this.name = "Satisfied";
            this.showIcon = false;
        }

        public BuffSatisfied()
        {
            this.Init();
            // With no argument the buff lasts three turns.
            this.SetExpiration(3f);
        }

        /// <summary>
        /// Takes the turn count directly, so a value such as 5 gives five turns instead of the
        /// default three.
        /// </summary>
        public BuffSatisfied(float Duration)
        {
            this.Init();
            this.SetExpiration(Duration);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            BuffSatisfied.DataRow dataRow = new BuffSatisfied.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }

        [Serializable]
        public class Parameters
        {
            public int duration = 3;
        }

        public class DataRow : Buff.BuffDataRow
        {
            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(BuffSatisfied.DataRow).ToString();
            }

            public override SaveSystem.ISaveable Extract()
            {
                // Extract uses the parameterless constructor, so a restored buff starts with a
                // three-turn expiration before SetBaseBuff applies the saved base fields.
                BuffSatisfied buffSatisfied = new BuffSatisfied();
                this.SetBaseBuff(buffSatisfied);
                return buffSatisfied;
            }
        }
    }
}
