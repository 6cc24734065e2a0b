/*
 * Grief over a loss: a timed buff that lowers the target's Wellbeing by 25 for a chosen length and
 * restores it on expiry. Init sets a processing cycle of one day and applies the expiration from
 * the duration field. For that reason each constructor must assign duration before calling Init.
 */
using Defiance;
using SaveSystem = Defiance.SaveSystem;

namespace Archmage
{
    public class Grieving : Buff
    {
        protected override void Init()
        {
            this.name = "Grieving";
            this.icon = "grieving";
            this.durationType = DurationType.Time;
            this.buffType = BuffType.Grieving;
            // processCycle is given here as one day counted in minutes.
            this.processCycle = (int)WorldDate.minutesPerDay;
            this.strength = -25f;
            // SetExpiration reads duration at this point, so a value assigned after Init would not
            // change when the grief ends.
            this.SetExpiration(this.duration);
        }

        public Grieving()
        {
            // The loading constructor starts with one month's worth of hours, and SetBaseBuff runs
            // after it.
            this.duration = WorldDate.hoursPerMonth;
            this.Init();
        }

        public Grieving(Character _target, string _source, int length)
        {
            this.target = _target;
            // A _source of "father" becomes "loss of my father", which GetAdditionalDescription
            // prints after "Grieving".
            this.source = string.Format("loss of my {0}", _source);
            this.duration = length;
            this.Init();
            // The penalty is applied only here and not in the loading constructor, so a restored
            // buff does not take the 25 again.
            this.target.Wellbeing += this.strength;
        }

        public override string GetAdditionalDescription()
        {
            return string.Format("Grieving {0} {1}", this.source, TimeUIText.GetAgeInLargestTimeUnit(this.duration, false, false, false));
        }

        protected override void ExpireInternal()
        {
            this.target.Wellbeing += -this.strength;
        }

        public override string GetTitle()
        {
            return name;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            Grieving.DataRow dataRow = new Grieving.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }

        public class DataRow : Buff.BuffDataRow
        {
            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(Grieving.DataRow).ToString();
            }

            public override SaveSystem.ISaveable Extract()
            {
                Grieving grieving = new Grieving();
                this.SetBaseBuff(grieving);
                return grieving;
            }
        }
    }
}
