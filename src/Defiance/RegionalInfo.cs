/*
 * Captures the culture, region, time zone and decimal separator of the machine the game runs on
 * into a single shared instance, and turns them into labelled pairs or one text line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Defiance
{
    /// <summary>
    /// The player's culture, region and time zone, read once at first use, for logs and bug
    /// reports.
    /// </summary>
    public class RegionalInfo
    {
        /// <summary>
        /// Built once, when the type is first used; later changes to the current culture are not
        /// picked up.
        /// </summary>
        public static RegionalInfo CurrentInfo { get; } = new RegionalInfo();

        /// <summary>
        /// Region code, such as "US".
        /// </summary>
        public string name;
        public string culture;
        public string language;
        public string region;
        public string timeZone;
        public string decimalSeparator;

        private RegionalInfo()
        {
            CultureInfo currentCulture = CultureInfo.CurrentCulture;
            name = RegionInfo.CurrentRegion.Name;
            culture = currentCulture.Name;
            language = currentCulture.EnglishName;
            region = RegionInfo.CurrentRegion.EnglishName;
            // The Id format depends on the platform, for example a Windows zone name on Windows
            // and an IANA name elsewhere.
            timeZone = TimeZoneInfo.Local.Id;
            decimalSeparator = currentCulture.NumberFormat.NumberDecimalSeparator;
        }

        public Dictionary<string, string> ToDataDictionary()
        {
            return new Dictionary<string, string>
            {
                { "Region", $"{region} ({name})" },
                { "Culture", culture },
                { "Language", language },
                { "Time Zone", timeZone },
                { "Decimal Separator", decimalSeparator },
            };
        }

        public string ToDebug()
        {
            // On a US English machine this reads like "Regional Info: Region: United States (US),
            // Culture: en-US", followed by the other pairs.
            return "Regional Info: " + string.Join(", ", ToDataDictionary().Select(entry => $"{entry.Key}: {entry.Value}"));
        }
    }
}
