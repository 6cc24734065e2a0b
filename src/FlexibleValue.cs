/*
 * Describes an integer setting that is a fixed Value, a Min/Max range or a formula in CalcValue.
 * Extension methods resolve it to a number or a range. Get and GetRange share the same precedence:
 * formula first, then the fixed Value when Min and Max are both zero, then the range. Consistent
 * ranges draw from a seeded noise generator at SeedXPosition, while other ranges use
 * utility.RandomRange. Formula results are clamped to Min..Max.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Archmage
{
    [Serializable]
    public class FlexibleValue
    {
        public int Value;

        public int MinValue;

        public int MaxValue;

        /// <summary>
        /// Position passed to the noise generator for consistent draws, so the same generator and
        /// position give the same value.
        /// </summary>
        public int SeedXPosition;

        public bool IsConsistent;

        /// <summary>
        /// A non-null formula takes precedence over Value and the range; it can use MINVALUE,
        /// MAXVALUE, VALUE and any names the caller supplies.
        /// </summary>
        public string CalcValue;
    }

    public static class FlexibleValueExtensions
    {
        public static int Get(this FlexibleValue flexibleValue, SquirrelNoise5.RandomSquirrelNoise random, Dictionary<string, float> values = null)
        {
            // A missing setting resolves to 0.
            if (flexibleValue == null) { return 0; }

            int selectedValue;

            if (flexibleValue.CalcValue != null)
            {
                selectedValue = GetCalcValue(flexibleValue, values);
            }
            else if (flexibleValue.MinValue == 0 && flexibleValue.MaxValue == 0)
            {
                selectedValue = flexibleValue.Value;
            }
            else if (flexibleValue.IsConsistent)
            {
                // Without a generator a consistent range cannot be reproduced, so MinValue is
                // returned with a warning instead of a random pick.
                if (random == null)
                {
                    DLogger.Error(879, $"Requested a consistent range value, but did not provide a RandomSquirrelNoise instance to work from. Returning the minimum value.", ErrorSeverity.Warning);
                    return flexibleValue.MinValue;
                }
                selectedValue = random.RandomRange(flexibleValue.MinValue, flexibleValue.MaxValue, flexibleValue.SeedXPosition);
            }
            else
            {
                selectedValue = utility.RandomRange(flexibleValue.MinValue, flexibleValue.MaxValue);
            }

            return selectedValue;
        }

        /// <summary>
        /// Passes no generator: non-consistent ranges use utility.RandomRange, while consistent
        /// ones fall back to MinValue with a warning.
        /// </summary>
        public static int GetTrueRandom(this FlexibleValue flexibleValue)
        {
            return Get(flexibleValue, random: null);
        }

        /// <summary>
        /// Only Value, MinValue and MaxValue are inspected; the setting counts as unset when all
        /// three are zero.
        /// </summary>
        public static bool IsSet(this FlexibleValue flexibleValue)
        {
            if (flexibleValue == null) { return false; }

            if (flexibleValue.Value == 0 && flexibleValue.MinValue == 0 && flexibleValue.MaxValue == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Formulas are evaluated once in Min mode and once in Max mode for the two ends; a fixed
        /// value gives a range with equal ends.
        /// </summary>
        public static Range GetRange(this FlexibleValue flexibleValue, Dictionary<string, float> values = null)
        {
            Range range;
            if (flexibleValue == null) { range = new Range(0, 0); }
            else if (flexibleValue.CalcValue != null)
            {
                int min = GetCalcValue(flexibleValue, values, FormulaParser.Mode.Min);
                int max = GetCalcValue(flexibleValue, values, FormulaParser.Mode.Max);
                range = new Range(min, max);
            }
            else if (flexibleValue.MinValue == 0 && flexibleValue.MaxValue == 0)
            {
                range = new Range(flexibleValue.Value, flexibleValue.Value);
            }
            else
            {
                range = new Range(flexibleValue.MinValue, flexibleValue.MaxValue);
            }

            return range;
        }

        /// <summary>
        /// Evaluates against a copy, so the caller's dictionary is never changed. The caller must
        /// not already hold MINVALUE, MAXVALUE or VALUE, or Dictionary.Add throws.
        /// </summary>
        private static int GetCalcValue(this FlexibleValue flexibleValue, Dictionary<string, float> values, FormulaParser.Mode mode = FormulaParser.Mode.Regular)
        {
            string calcValue = flexibleValue.CalcValue;
            int selectedValue;
            Dictionary<string, float> valueCopies;
            if (values != null)
            {
                valueCopies = new Dictionary<string, float>(values);
            }
            else
            {
                valueCopies = new Dictionary<string, float>();
            }
            valueCopies.Add("MinValue".ToUpper(), flexibleValue.MinValue);
            valueCopies.Add("MaxValue".ToUpper(), flexibleValue.MaxValue);
            valueCopies.Add("Value".ToUpper(), flexibleValue.Value);
            // The result is truncated to int before clamping.
            selectedValue = (int)FormulaParser.Parse(calcValue, valueCopies.Keys.ToArray()).EvaluateSafely(mode, valueCopies);

            // Clamps into the configured range; for example, with Min 5 and Max 10 a formula
            // giving 12 returns 10.
            if (selectedValue < flexibleValue.MinValue)
            {
                return flexibleValue.MinValue;
            }
            if (selectedValue > flexibleValue.MaxValue)
            {
                return flexibleValue.MaxValue;
            }
            return selectedValue;
        }
    }
}
