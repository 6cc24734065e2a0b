using System;
using System.Collections.Generic;
using System.Linq;

namespace Defiance
{
    /// <summary> Extension methods on any value: enums, comparables and the like. </summary>
    public static class ExtensionMethodGeneric
    {
        /// <summary> One of the options, picked at random. </summary>
        public static T ChooseOne<T>(params T[] options) => options.ChooseOne();

        public static bool IsOneOf<T>(this T value, params T[] options) => options.Contains(value);
        public static bool IsOneOf<T>(this T value, IEnumerable<T> options) => options.Contains(value);
        public static bool IsNotOneOf<T>(this T value, params T[] options) => !options.Contains(value);
        public static bool IsNotOneOf<T>(this T value, IEnumerable<T> options) => !options.Contains(value);

        /// <summary> Whether value lies from min to max, both included. </summary>
        public static bool Between<T>(this T value, T min, T max) where T : IComparable => value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;

        /// <summary> The enum value's name split at its capitals: "AshCovered" gives "Ash Covered". </summary>
        public static string ToSpacedString(this Enum value, char separator = ' ') => value.ToString().SpaceByCapitals(separator);

        public static string GetSchoolColor(this Archmage.School school) => Archmage.Tag.GetSchoolColor(school);
    }
}
