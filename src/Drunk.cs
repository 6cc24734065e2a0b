/*
 * A timed drunkenness buff that lowers the target's Wellbeing on creation, adds a miscast sub-buff
 * and several skill changes, and gives the Wellbeing back on expiry. The target constructor
 * applies both the Wellbeing penalty and an expiration of 8. The parameterless constructor used
 * when loading does neither, so a restored buff does not subtract Wellbeing a second time.
 */
using Defiance;
using SaveSystem = Defiance.SaveSystem;

namespace Archmage
{
    public class Drunk : Buff
    {
        protected override void Init()
        {
            name = "Drunk";
            icon = "drunk";
            durationType = DurationType.Time;
            buffType = BuffType.Drunk;
            // strength is reused as the Wellbeing change: it is applied in the constructor and
            // reversed in ExpireInternal, so the net effect over the buff's life is zero.
            strength = -10f;
            // Skill and sub-buff changes are made in Init, so both constructors, including the one
            // used when loading, carry them.
            AddSubBuff(BuffType.Miscast, 10f);
            AddSkill(Stat.Persuasion, -4f);
            AddSkill(Stat.Perception, -4f);
            AddSkill(Stat.Scholarship, -4f);
            AddSkill(Stat.Strength, 2f);
            AddSkill(Stat.ResistanceFear, 100f);
        }

        public Drunk()
        {
            this.Init();
        }

        public Drunk(Character _target, string _source = "")
        {
            this.Init();
            this.target = _target;
            this.source = _source;
            this.SetExpiration(8f);
            // A target at Wellbeing 50 drops to 40 here and returns to 50 on expiry, provided
            // nothing else changed it in between.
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
            return string.Format("\nCan be removed by sleep.");
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            Drunk.DataRow dataRow = new Drunk.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }

        public class DataRow : Buff.BuffDataRow
        {
            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(Drunk.DataRow).ToString();
            }

            public override SaveSystem.ISaveable Extract()
            {
                Drunk buff = new Drunk();
                this.SetBaseBuff(buff);
                return buff;
            }
        }
    }
}
