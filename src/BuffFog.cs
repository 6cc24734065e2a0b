/*
 * Defines an untimed, single-instance Fog buff that raises Stealth by Constants.fogStealthAmount,
 * and gives it save support. CreateDataRow reuses a visited row id, or writes a BuffFog.DataRow
 * that holds only the shared base buff fields. Extract builds a default BuffFog and lets
 * SetBaseBuff write those saved fields back over it.
 */
using System.Collections.Generic;

namespace Archmage
{
    using Archmage.Combat;
    using Defiance.SaveSystem;

    public class BuffFog : Buff
    {
        public BuffFog() {
            name = "Fog";
            icon = "fog";
            durationType = DurationType.None;
            buffType = BuffType.Fog;
            // With maxInstances 1, BuffManager.AddBuff expires and removes an existing Fog before
            // it adds a new one.
            maxInstances = 1;
            skillAdjustments = new SortedDictionary<Stat, float>()
            {
                {Stat.Stealth, Constants.fogStealthAmount}
            };
        }

        public override string GetTitle() => name;

        public override ulong CreateDataRow()
        {
            if(GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            // Fog has no fields of its own, so the base buff row is all that is saved.
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }
        
        public class DataRow : BuffDataRow
        {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuffFog.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                BuffFog buffFog = new BuffFog();
                SetBaseBuff(buffFog);
                return buffFog;
            }
        }
    }
}
