/*
 * A buff that leaves its target incapacitated, either with no end or for a number of turns, and
 * adds a damage multiplier sub-buff. Init sets the shared fields and the constructors choose the
 * duration type afterwards. BuffSleep derives from this class and bases its own row on
 * IncapacitatedDataRow.
 */
using Defiance;
using SaveSystem = Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class Incapacitated : Buff
    {
        [Serializable]
        public class Parameters
        {
            public float damageMultiplier = 1.33f;
        }

        protected override void Init()
        {
            this.name = "Incapacitated";
            this.icon = "drunk";
            this.buffType = BuffType.Incapacitated;
            this.color = CombatColor.Yellow;
            // Because subclasses override Init, a subclass such as BuffSleep replaces this whole
            // method, including this sub-buff.
            this.AddSubBuff(BuffType.DamageMultiplier, 1.3f);
        }

        public Incapacitated()
        {
            this.Init();
            this.durationType = DurationType.None;
        }

        public Incapacitated(float duration)
        {
            this.Init();
            // A positive duration gives a turn-limited buff, so 2 lasts two turns. Zero or a
            // negative value gives a buff with no end.
            if (duration > 0.0)
            {
                this.durationType = DurationType.Turns;
                this.SetExpiration(duration);
            }
            else
                this.durationType = DurationType.None;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            Incapacitated.IncapacitatedDataRow incapacitatedDataRow = new Incapacitated.IncapacitatedDataRow();
            GameSaveSystem.SaveRow(incapacitatedDataRow, this);
            incapacitatedDataRow.SetBaseBuffRow(this);
            return incapacitatedDataRow.id;
        }

        public class IncapacitatedDataRow : Buff.BuffDataRow
        {
            public IncapacitatedDataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(Incapacitated.IncapacitatedDataRow).ToString();
            }

            public override SaveSystem.ISaveable Extract()
            {
                // The parameterless constructor sets the sub-buff and the no-end duration type
                // before SetBaseBuff applies the saved fields.
                Incapacitated incapacitated = new Incapacitated();
                this.SetBaseBuff(incapacitated);
                return incapacitated;
            }
        }
    }
}
