/*
 * Tracks hunger with no fixed end. Each processing step checks the target's Hunger against
 * Constants.HungryThreshold: above it, the buff cancels itself; otherwise HungerWellbeingDamage is
 * applied to Wellbeing. IsExpired reports expiry from the cancel flag or from the same threshold
 * test, so eating ends the buff even between processing steps.
 */
using Defiance;
using SaveSystem = Defiance.SaveSystem;

namespace Archmage
{
    public class Hungry : Buff
    {
        protected override void Init()
        {
            name = "Hungry";
            icon = "hungry";
            durationType = DurationType.None;
            buffType = BuffType.Hungry;
            this.source = "Lack of food";
        }

        [SaveSystem.ForSerializationOnly]
        private Hungry() { }

        public Hungry(Character _target)
        {
            this.Init();
            this.target = _target;
        }

        protected override void ProcessInternal()
        {
            // Only Hunger strictly above the threshold counts as fed; a value equal to it still
            // counts as hungry.
            if (this.target.Hunger > Constants.HungryThreshold)
            {
                // Once set, isCancelled makes IsExpired return true even if Hunger drops again
                // before the buff is removed.
                this.isCancelled = true;
                base.ProcessInternal();
            }
            else
            {
                // HungerWellbeingDamage is added rather than subtracted, so its sign decides the
                // direction of the change; the description shows it with Tag.Bad.
                this.target.Wellbeing += Constants.HungerWellbeingDamage;
                base.ProcessInternal();
            }
        }

        public override string GetTitle()
        {
            return name;
        }

        public override bool IsExpired()
        {
            if (this.isCancelled)
                return true;
            if (target.Hunger > Constants.HungryThreshold)
                return true;
            return false;
        }

        public override string GetAdditionalDescription()
        {
            // processCycle is printed as a count of hours. This class does not set it, so the
            // value shown is whatever the buff already holds.
            return string.Format("\nHungry from lack of food.\n{0} to wellbeing per {1} hours.\nEat to fill Food above {2}.", Tag.Bad(Constants.HungerWellbeingDamage), processCycle, Tag.Skill(Constants.HungryThreshold.ToString(), false));
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            Hungry.DataRow dataRow = new Hungry.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }

        public class DataRow : Buff.BuffDataRow
        {
            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(Hungry.DataRow).ToString();
            }

            public override SaveSystem.ISaveable Extract()
            {
                Hungry hungry = new Hungry();
                this.SetBaseBuff(hungry);
                return hungry;
            }
        }
    }
}
