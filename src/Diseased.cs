/*
 * A contagious disease buff with no fixed duration. Each processing step deals random physical
 * damage to its target, may spread a fresh copy to a random person from the target's hometown, and
 * may remove itself. ProcessInternal builds its own Parameters instance to hold the chances and
 * the damage range. Saving and loading go through the nested data row.
 */
using Defiance;
using SaveSystem = Defiance.SaveSystem;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public class Diseased : Buff
    {
        [Serializable]
        public class Parameters
        {
            public float chanceToInfect = 35f;
            public float chanceToRecover = 25f;
            public int minDamage = 1;
            public int maxDamage = 6;
        }

        protected override void Init()
        {
            this.name = "Eye Rot";
            this.icon = "disease";
            this.durationType = DurationType.None;
            this.buffType = BuffType.Diseased;
            this.color = CombatColor.Green;
        }

        public Diseased()
        {
            this.Init();
        }

        public Diseased(Character _target)
        {
            this.Init();
            this.target = _target;
        }

        protected override void ProcessInternal()
        {
            // These values are written out here rather than read from a shared instance, so
            // changing only the defaults in Parameters does not change how the disease behaves.
            Diseased.Parameters parameters = new Diseased.Parameters()
            {
                chanceToInfect = 35f,
                chanceToRecover = 25f,
                minDamage = 1,
                maxDamage = 6
            };
            // The damage lies between minDamage and maxDamage, 1 and 6 here. Whether either end
            // value can occur depends on utility.RandomRange.
            float ammount = utility.RandomRange(parameters.minDamage, parameters.maxDamage);

            target.TakeDamage(new Damage(ammount, new List<DamageType>()
            {
                DamageType.Physical
            }), "Died of " + name, MemoryType.Local);

            // Each d100 roll is compared with a percentage. With chanceToInfect at 35, any roll of
            // 35 or less spreads the disease, which is a 35% chance if d100 yields 1 to 100.
            if (utility.d100() <= (parameters.chanceToInfect))
                Infect();
            // Recovery is rolled separately from infection, so a single step can both infect
            // someone else and cure the target.
            if (utility.d100() <= (parameters.chanceToRecover))
                target.RemoveBuff(this);
            // The base processing runs even after RemoveBuff has taken this buff off the target.
            base.ProcessInternal();
        }

        public override string GetTitle()
        {
            return string.Format("Infectious disease: {0}", this.name);
        }

        protected void Infect()
        {
            // A target with no hometown spreads nothing.
            if (target.Hometown == null) { return; }
            Character person = target.Hometown.GetRandomPerson();
            // The new case gets its own Diseased instance aimed at the chosen person, so it deals
            // damage, spreads and recovers independently of this one.
            person.AddBuff(new Diseased(person));
            LoggerEx.Log("{0} infected {1}.", new object[]
            {
                target.FullName,
                person.FullName
            });
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            Diseased.DataRow dataRow = new Diseased.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }
        public class DataRow : Buff.BuffDataRow
        {
            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(Diseased.DataRow).ToString();
            }

            public override SaveSystem.ISaveable Extract()
            {
                // The parameterless constructor sets no target, so any target the restored buff
                // has comes from SetBaseBuff.
                Diseased diseased = new Diseased();
                this.SetBaseBuff(diseased);
                return diseased;
            }
        }
    }
}
