/*
 * Sleep is an Incapacitated buff with its own name, icon, type and blue combat colour. It saves
 * and restores itself through a nested row derived from the incapacitated row.
 */
using Defiance;
using SaveSystem = Defiance.SaveSystem;

namespace Archmage
{
    public class BuffSleep : Incapacitated
    {
        /// <summary>
        /// Replaces Incapacitated.Init entirely, so the damage multiplier sub-buff is added only by
        /// the line below.
        /// </summary>
        protected override void Init()
        {
            name = "Sleep";
            icon = "Temp_Sleep";
            buffType = BuffType.Sleep;
            color = CombatColor.Blue;
            // While a save is loading, the damage multiplier sub-buff is not added here, so only a
            // sleep created during play gets it from this method.
            if (ApplicationMaster.isLoading)
                return;
            AddSubBuff(BuffType.DamageMultiplier, 1.3f);
        }

        [SaveSystem.ForSerializationOnly]
        private BuffSleep() { }

        public BuffSleep(float duration)
        {
            this.Init();
            // While loading, no expiration is set here and SetBaseBuff supplies the saved state.
            if (ApplicationMaster.isLoading)
                return;
            this.SetExpiration(duration);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }

        public class DataRow : IncapacitatedDataRow
        {
            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(BuffSleep.DataRow).ToString();
            }

            public override SaveSystem.ISaveable Extract()
            {
                BuffSleep buffSleep = new BuffSleep();
                this.SetBaseBuff(buffSleep);
                return buffSleep;
            }
        }
    }
}
