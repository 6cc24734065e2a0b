/*
 * Starvation with no fixed end. Once per processing cycle it checks the target's Hunger against
 * Constants.StarvingThreshold: above it, the buff cancels itself; otherwise it deals
 * StarvingDamage as physical damage. Only the player takes that damage, and other targets carry
 * the buff without harm. IsExpired repeats the threshold test, so feeding the target ends the buff
 * before the next cycle.
 */
using Defiance;
using SaveSystem = Defiance.SaveSystem;
using System.Collections.Generic;

namespace Archmage
{
    public class Starving : Buff
    {
        protected override void Init()
        {
            name = "Starving";
            icon = "starvation";
            durationType = DurationType.None;
            buffType = BuffType.Starving;
            this.source = "Lack of food.";
            // The damage comes once a day, as the description tells.
            processCycle = (int)WorldDate.minutesPerDay;
        }

        [SaveSystem.ForSerializationOnly]
        private Starving() { }

        public Starving(Character _target)
        {
            this.Init();
            this.target = _target;
        }

        protected override void ProcessInternal()
        {
            // Only Hunger strictly above the threshold ends the buff; a value equal to it still
            // counts as starving.
            if (this.target.Hunger > Constants.StarvingThreshold)
            {
                this.isCancelled = true;
                base.ProcessInternal();
            }
            else
            {
                // A target that is not the player takes no damage here, yet the buff stays until
                // its Hunger rises.
                if (target is Player)
                    target.TakeDamage(new Damage(Constants.StarvingDamage, new List<DamageType>()
                    {
            DamageType.Physical
                    }), "Died of hunger.", MemoryType.Local);
                base.ProcessInternal();
            }
        }

        public override bool IsExpired()
        {
            // The cancel flag is checked first, but the Hunger test reads target directly, so this
            // expects a target to be set.
            if (this.isCancelled || this.target.Hunger > Constants.StarvingThreshold)
                return true;
            return false;
        }

        public override string GetTitle()
        {
            return name;
        }

        public override string GetAdditionalDescription()
        {
            // StarvingDamage is negated for display, so a StarvingDamage of 5 shows as -5 HP per
            // day.
            return string.Format("\n{0} HP per day from lack of food.\nEat to fill Food above {1}.", Tag.GoodBadNumber(-Constants.StarvingDamage, false, false), Tag.Skill(Constants.StarvingThreshold.ToString(), false));
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            Starving.DataRow dataRow = new Starving.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }

        public class DataRow : Buff.BuffDataRow
        {
            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(Starving.DataRow).ToString();
            }

            public override SaveSystem.ISaveable Extract()
            {
                // The private constructor calls no Init itself, and SetBaseBuff then applies the
                // saved fields.
                Starving starving = new Starving();
                this.SetBaseBuff(starving);
                return starving;
            }
        }
    }
}
