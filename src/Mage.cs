/*
 * A Character that stores a power value for each spell school. Init gives the mage a random age
 * and birth date, possibly a past death with a place and a reason, and then fills each school's
 * power from a range chosen by age. MageDataRow saves and restores that dictionary together with
 * the base character fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Defiance;
using Defiance.SaveSystem;
using Archmage.ItemSystem;
using Random = System.Random;

namespace Archmage
{
    public class Mage : Character
    {
        public Dictionary<School, float> spellSchoolPower;

        public override void Init(Random random)
        {
            this.id = Game.Instance.GetNextId();
            spellSchoolPower = new Dictionary<School, float>();
            var now = Game.Instance.Now;
            var age = utility.RandomRange(random, 40, 300);
            var earliestBirthYear = now.Year - age;
            var birthDate = WorldDate.GetRandomDay(random, earliestBirthYear);
            FactExtensions.Set(this, Facts.birth, birthDate);
            // The death year is earliestBirthYear plus half the product of two RandomRange(20, 80)
            // draws, with integer division; e.g. 40 × 60 / 2 puts it 1200 years later. A death is
            // recorded only when it falls on or before now, and age then becomes the years between
            // birth and death.
            var deathDate = WorldDate.GetRandomDay(random, earliestBirthYear + (utility.RandomRange(random, 20, 80) * utility.RandomRange(random, 20, 80) / 2));
            if (deathDate <= now)
            {
                age = deathDate.Year - birthDate.Year;
                FactExtensions.Set(this, Facts.deathData, new DeathData
                {
                    date = deathDate,
                    location = Game.Instance.world.GetRandomHex(random),
                    reason = utility.Choose(random, "Died in battle", "Died in an experiment", "Died of old age")
                });
            }
            else
            {
                // A mage still alive keeps age 0 here, so the lowest power bracket below applies.
                age = 0;
            }

            var min = 0;
            var max = 0;
            // The checks are not exclusive; each later one overwrites min and max, so the highest
            // threshold reached wins, e.g. age 120 gives 80 to 150.
            if (age < 50)
            {
                min = 20;
                max = 40;
            }
            
            if (age >= 50)
            {
                min = 30;
                max = 100;
            }
            
            if (age >= 100)
            {
                min = 80;
                max = 150;
            }
            
            if (age >= 150)
            {
                min = 120;
                max = 200;
            }
            
            if (age >= 200)
            {
                min = 160;
                max = 250;
            }
           
            // Each school gets its own draw from the same range, so GetTotalPower sums one value
            // per school.
            foreach (var school in Spell.GetSpellSchools())
            {
                this.spellSchoolPower.Add(school, utility.RandomRange(random, min, max));
            }
        }

        public float GetTotalPower()
        {
            float num = 0f;
            foreach (var current in this.spellSchoolPower) {
                num += current.Value;
            }
            return num;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            MageDataRow row = new MageDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseCharacterRow(this);
            return row.id;
        }

        public class MageDataRow : Character.DataRow
        {
            public Dictionary<School, float> spellSchoolPower;

            public MageDataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(MageDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var mage = new Mage();
                SetBaseCharacter(mage);
                return mage;
            }

            /// <summary>
            /// The row holds the same dictionary instance as the mage, and loading hands that
            /// instance back, so no copy is made in either direction.
            /// </summary>
            public override void SetBaseCharacterRow(Character character)
            {
                base.SetBaseCharacterRow(character);
                var mage = character as Mage;
                this.spellSchoolPower = mage.spellSchoolPower;
            }

            public override void SetBaseCharacter(Character character)
            {
                base.SetBaseCharacter(character);
                (character as Mage).spellSchoolPower = this.spellSchoolPower;
            }
        }
    }
}
