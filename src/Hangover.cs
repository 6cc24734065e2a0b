/*
 * A one-day hangover that lowers the target's Wellbeing by 10 and Persuasion by 3, and restores
 * the Wellbeing when it expires. The Persuasion change comes from Init, so both constructors carry
 * it. Saving and restoring go through a nested data row.
 */
using Defiance;
using SaveSystem = Defiance.SaveSystem;

namespace Archmage
{
    public class Hangover : Buff
    {
        protected override void Init()
        {
            name = "Hangover";
            icon = "Hangover";
            durationType = DurationType.Time;
            buffType = BuffType.Hangover;
            strength = -10f;
            AddSkill(Stat.Persuasion, -3f);
        }

        public Hangover()
        {
            this.Init();
        }

        public Hangover(Character _target, string _source = "")
        {
            this.Init();
            this.target = _target;
            this.source = _source;
            // The expiration is WorldDate.hoursPerDay, which is one in-game day.
            this.SetExpiration(WorldDate.hoursPerDay);
            // The Wellbeing penalty is taken once, here. ExpireInternal adds back the negation of
            // strength, so a target at 60 drops to 50 and returns to 60.
            this.target.Wellbeing += this.strength;
        }

        protected override void ExpireInternal()
        {
            this.target.Wellbeing += -this.strength;
        }

        public override string GetTitle()
        {
            return name;
        }

        public override string GetAdditionalDescription()
        {
            return string.Format("\nCan be removed by drinking alcohol.");
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            Hangover.DataRow dataRow = new Hangover.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }

        public class DataRow : Buff.BuffDataRow
        {
            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(Hangover.DataRow).ToString();
            }

            public override SaveSystem.ISaveable Extract()
            {
                // The parameterless constructor used here sets no target and no expiration, and it
                // does not touch Wellbeing.
                Hangover hangover = new Hangover();
                this.SetBaseBuff(hangover);
                return hangover;
            }
        }
    }
}
