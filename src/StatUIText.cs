/*
 * Turns a stat and a value into colored display text. Get signs the value and fills the caller's
 * template with the value and the stat name. It then tags the text good or bad from the value's
 * sign and whether the stat is in Constants.undesirableStats. StatToString gives fixed names for a
 * set of stats.
 */
using Defiance;
using System;

namespace Archmage
{
    public static class StatUIText
    {
        // get this text for a stat with a specified template i guess??
        public static string Get(Stat stat, float value, string template, bool forceGood = false)
        {
            // Undesirable stats invert the sign check below: for them a rise is bad.
            bool isNegativeBad = Constants.undesirableStats.Contains(stat);
            string statString = StatToString(stat);
            string valueString;

            // Non-negative values get an explicit plus, so 0 prints as "+0"; negatives keep their
            // own minus.
            if (value < 0)
            {
                valueString = value.ToString();
            }
            else
            {
                valueString = string.Format("+{0}", value);
            }

            // Slot {0} takes the signed value and {1} the stat name. For example, "{0}% {1}" with
            // 5 and Armor gives "+5% Physical Armor".
            string text = string.Format(template, valueString, statString);

            bool isGood = true;
            // Zero is always good; for undesirable stats only positive values are bad, and for all
            // others only negative values are bad.
            if (forceGood == false)
            {
                if (isNegativeBad && value > 0f)
                    isGood = false;
                else if (isNegativeBad == false && value < 0)
                    isGood = false;
            }

            return Tag.GoodBad(text, isGood);
        }

        /// <summary>
        /// Stats without a case here fall back to ToSpacedString.
        /// </summary>
        public static string StatToString(Stat stat)
        {
            string s;
            switch (stat)
            {
                case Stat.HandleAnimal: s = "Animal Handling"; break;
                case Stat.ResistancePoison: s = "Poison Resistance"; break;
                case Stat.MaxHP: s = "Max HP"; break;
                case Stat.ResistanceBleed: s = "Bleed Resistance"; break;
                case Stat.ResistanceFear: s = "Fear Resistance"; break;
                case Stat.ResistanceAlcohol: s = "Alcohol Resistance"; break;
                case Stat.ResistanceHeat: s = "Heat Resistance"; break;
                case Stat.ResistanceCold: s = "Cold Resistance"; break;
                case Stat.BloodAlcohol: s = "Blood Alcohol Content"; break;
                case Stat.CastStamina: s = "Cast Stamina Cost"; break;
                case Stat.AddictionFood: s = "Food Addiction"; break;
                case Stat.AddictionAlcohol: s = "Alcohol Addiction"; break;
                case Stat.Armor: s = "Physical Armor"; break;
                case Stat.MagicalArmor: s = "Magical Armor"; break;

                case Stat.RelationshipGainsPercent: s = "Relationship Gains"; break;
                case Stat.WellbeingGains: s = "Wellbeing Gains"; break;

                // None gets a visible placeholder name, although BuffUIText removes it from its
                // display list.
                case Stat.None: s = "UNSET"; break;
                default: s = stat.ToSpacedString(); break;
            }
            return s;
        }
    }

}
