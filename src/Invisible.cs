/*
 * Makes the target harder to see by adding a run bonus and dodge chances against melee and ranged
 * attacks, either with no end or for a timed duration. Init builds a Parameters instance with
 * fixed values and applies three of its fields as a skill change and two sub-buffs. Saving and
 * restoring use the nested data row.
 */
using Defiance;
using SaveSystem = Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class Invisible : Buff
    {
        [Serializable]
        public class Parameters
        {
            public float runBoost = 4f;
            public float meleeDodge = 50f;
            public float rangedDodge = 50f;
            public float dispelChance = 33f;
        }

        protected override void Init()
        {
            this.name = "Invisible";
            this.icon = "invisibility";
            this.buffType = BuffType.Invisible;
            this.color = CombatColor.Grey;
            // The values are written out explicitly here, so editing only the field defaults in
            // Parameters changes nothing.
            Invisible.Parameters parameters = new Invisible.Parameters()
            {
                runBoost = 4f,
                meleeDodge = 50f,
                rangedDodge = 50f,
                dispelChance = 33f
            };
            this.AddSkill(Stat.Run, parameters.runBoost);
            // Each attack kind gets its own dodge sub-buff of 50.
            this.AddSubBuff(BuffType.DodgeMelee, parameters.meleeDodge);
            this.AddSubBuff(BuffType.DodgeRange, parameters.rangedDodge);
        }

        public Invisible()
        {
            this.Init();
            this.durationType = DurationType.None;
        }

        /// <summary>
        /// Records the given duration and switches the buff to time-based counting instead of the
        /// no-end type.
        /// </summary>
        public Invisible(int duration)
        {
            this.Init();
            this.duration = duration;
            this.durationType = DurationType.Time;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            Invisible.DataRow dataRow = new Invisible.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }

        public class DataRow : Buff.BuffDataRow
        {
            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(Invisible.DataRow).ToString();
            }

            public override SaveSystem.ISaveable Extract()
            {
                // Restored with the no-end constructor, after which SetBaseBuff applies the saved
                // fields.
                Invisible invisible = new Invisible();
                this.SetBaseBuff(invisible);
                return invisible;
            }
        }
    }
}
