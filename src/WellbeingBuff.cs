/*
 * Turns a Wellbeing score into a one-week buff. Generate finds the band the score falls in and
 * grants, at random, either a percentage change to one magic school or a change to the player's
 * maximum stamina. StartEffect and ExpireInternal add and remove staminaBoost from the player and
 * do nothing when it is zero, so a school-only buff leaves stamina alone. The data row saves
 * staminaBoost alongside the base buff fields.
 */
using Defiance;
using SaveSystem = Defiance.SaveSystem;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public class WellbeingBuff : Buff
    {
        /// <summary>
        /// Zero means no stamina effect. Generate sets this only when the school branch is not
        /// chosen.
        /// </summary>
        public float staminaBoost;

        public WellbeingBuff()
        {
            this.icon = "wellbeingbuff";
            this.durationType = DurationType.Time;
            this.buffType = BuffType.Wellbeing;
            this.Init();
        }

        protected override void Init()
        {
            // While loading, no fresh one-week expiration is set, and SetBaseBuff afterwards
            // applies the saved fields.
            if (ApplicationMaster.isLoading)
                return;
            this.SetExpiration(WorldDate.hoursPerWeek);
        }

        public static WellbeingBuff Generate(float wellbeing)
        {
            WellbeingBuff wellbeingBuff = new WellbeingBuff();
            List<WellbeingBuff.WellBeingModifiers> wellBeingModifiersList = new List<WellbeingBuff.WellBeingModifiers>();
            // The four bands cover 0–20, 20–40, 60–80 and 80–100. A score strictly between 40 and
            // 60, or outside 0–100, matches none of them, and Generate returns null.
            wellBeingModifiersList.Add(new WellbeingBuff.WellBeingModifiers()
            {
                category = "Terrible",
                min = 0,
                max = 20,
                AP = -2,
                school = -30f,
                stamina = -20f
            });
            wellBeingModifiersList.Add(new WellbeingBuff.WellBeingModifiers()
            {
                category = "Bad",
                min = 20,
                max = 40,
                AP = -2,
                school = -15f,
                stamina = -10f
            });
            wellBeingModifiersList.Add(new WellbeingBuff.WellBeingModifiers()
            {
                category = "Good",
                min = 60,
                max = 80,
                AP = 1,
                school = 15f,
                stamina = 10f
            });
            wellBeingModifiersList.Add(new WellbeingBuff.WellBeingModifiers()
            {
                category = "Great",
                min = 80,
                max = 100,
                AP = 2,
                school = 30f,
                stamina = 20f
            });
            using (List<WellbeingBuff.WellBeingModifiers>.Enumerator enumerator = wellBeingModifiersList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    WellbeingBuff.WellBeingModifiers wm = enumerator.Current;
                    // Bands are checked in list order and the first match wins, so a boundary
                    // score such as 20 goes to Terrible if Between includes its upper end.
                    if (wellbeing.Between((float)wm.min, (float)wm.max))
                    {
                        // A d3 result of 2 picks the school branch and any other result picks
                        // stamina, so with even odds one roll in three changes a school.
                        if (utility.d3() == 2)
                        {
                            // For a score of 85 the band is Great, so this branch gives a random
                            // school +30 and the other branch gives +20 maximum stamina.
                            wellbeingBuff.skillPercentageAdjustments[RandomSchool()] = wm.school;
                        }
                        else
                        {
                            wellbeingBuff.staminaBoost = wm.stamina;
                        }
                        // The name uses the player's current status rather than the wellbeing
                        // argument, so the two agree only when the player's own score is passed
                        // in.
                        wellbeingBuff.name = string.Format("Wellbeing: {0}", Game.Instance.player.GetWellbeingStatus());
                        return wellbeingBuff;
                    }
                }
            }
            // Returned for a score in no band, so callers must handle null.
            return null;
        }

        public override void StartEffect()
        {
            // A zero boost leaves the player untouched, matching ExpireInternal, so nothing is
            // subtracted that was never added.
            if (this.staminaBoost == 0.0)
                return;
            Game.Instance.player.maxStamina = Game.Instance.player.maxStamina + this.staminaBoost;
            // Reassigning Stamina runs its setter again after the maximum has changed.
            Game.Instance.player.Stamina = Game.Instance.player.Stamina;
        }

        protected override void ExpireInternal()
        {
            if (this.staminaBoost == 0.0)
                return;
            Game.Instance.player.maxStamina = Game.Instance.player.maxStamina - this.staminaBoost;
            Game.Instance.player.Stamina = Game.Instance.player.Stamina;
        }

        public override string GetAdditionalDescription()
        {
            if (this.staminaBoost == 0.0)
                return "";
            return string.Format("\n{0} Stamina", Tag.PlusMinus(staminaBoost, false));
        }

        private static Stat RandomSchool()
        {
            // One of the five schools is chosen through utility.Choose.
            return utility.Choose<Stat>(new Stat[5]
            {
        Stat.Arcane,
        Stat.Earth,
        Stat.Fire,
        Stat.Ice,
        Stat.Storm
            });
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            WellbeingBuff.DataRow dataRow = new WellbeingBuff.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseBuffRow(this);
            // staminaBoost is copied into the row because a freshly constructed buff starts with
            // it at zero.
            dataRow.staminaBoost = this.staminaBoost;
            return dataRow.id;
        }

        [Serializable]
        public class WellBeingModifiers
        {
            public string category;
            public int min;
            public int max;
            public int AP;
            public float school;
            public float stamina;
        }

        public class DataRow : Buff.BuffDataRow
        {
            public float staminaBoost;

            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(WellbeingBuff.DataRow).ToString();
            }

            public override SaveSystem.ISaveable Extract()
            {
                // The constructor runs Init, which skips the expiration while
                // ApplicationMaster.isLoading is set.
                WellbeingBuff wellbeingBuff = new WellbeingBuff();
                this.SetBaseBuff(wellbeingBuff);
                // Restoring staminaBoost here lets StartEffect and ExpireInternal apply the same
                // boost that was saved.
                wellbeingBuff.staminaBoost = this.staminaBoost;
                return wellbeingBuff;
            }
        }
    }
}
