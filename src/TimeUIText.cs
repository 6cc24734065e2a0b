/*
 * Formats game time values as text: clock times, ages in their largest unit, day-and-hour spans,
 * day counts, multi-unit durations from minutes, and compact map travel times. Unit sizes come
 * from WorldDate constants, and the clock format follows the twelveHour setting. The
 * WorldDateDifference overload forwards partial hours to the float version.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    public static class TimeUIText
    {
        /// <summary>
        /// Any nonzero fraction prints as ":30". In 12-hour mode both 13.5 and 13.25 give "1:30pm";
        /// in 24-hour mode 13 gives "13:00" with no suffix.
        /// </summary>
        public static string TimeAsString(float hour)
        {
            int intHourVersion = (int)hour;
            float remainder = hour - intHourVersion;
            string amOrPm = "";

            if (ApplicationMaster.Instance.Settings.twelveHour)
            {
                if (intHourVersion > 11)
                {
                    amOrPm = "pm";
                }
                else
                {
                    amOrPm = "am";
                }
                // In 12-hour mode, hour 12 stays 12 with "pm" and hour 0 becomes "12:00am".
                if (intHourVersion > 12)
                {
                    intHourVersion -= 12;
                }
                if (intHourVersion == 0)
                {
                    intHourVersion = 12;
                }
            }

            return string.Format("{0}:{1}{2}", intHourVersion.ToString(), remainder == 0 ? "00" : "30", amOrPm);
        }

        /// <summary>
        /// Gets something like 23 vs 23 hrs vs 23 days
        /// </summary>
        public static string GetAgeInLargestTimeUnit(float inhours, bool today = false, bool numberAsWord = false, bool capitalize = false)
        {
            // count stays 0 when no unit above hours applies.
            int count = 0;
            string type = "";

            // The comparisons are strict, so an input exactly equal to hoursPerDay is reported in
            // hours rather than as 1 day.
            if (inhours > WorldDate.hoursPerYear)
            {
                count = (int)(inhours / WorldDate.hoursPerYear);
                type = "year";
            }
            else if (inhours > WorldDate.hoursPerMonth)
            {
                count = (int)(inhours / WorldDate.hoursPerMonth);
                type = "month";
            }
            else if (inhours > WorldDate.hoursPerWeek)
            {
                count = (int)(inhours / WorldDate.hoursPerWeek);
                type = "week";
            }
            else if (inhours > WorldDate.hoursPerDay)
            {
                count = (int)(inhours / WorldDate.hoursPerDay);
                type = "day";
            }

            // Under a day this returns "Today" when today is set, otherwise whole hours; under one
            // hour, that then becomes "Now".
            if (count == 0)
            {
                if (today)
                {
                    return "Today";
                }
                else
                {
                    count = (int)inhours;
                    type = "hr";
                }
            }

            if (count == 0)
            {
                return "Now";
            }

            string result = numberAsWord ? utility.NumberToWord(count) : count.ToString();
            if (capitalize)
            {
                result = result.Capitalize();
            }

            // Past the Now check count is at least 1, and only counts above 1 take an s.
            return string.Format("{0} {1}{2}", result, type, count > 1 ? "s" : "");
        }
        public static string GetAgeInLargestTimeUnit(WorldDateDifference difference, bool today = false, bool numberAsWord = false, bool capitalize = false)
        {
            return GetAgeInLargestTimeUnit(difference.InPartialHours, today, numberAsWord, capitalize);
        }
        
        /// <summary>
        ///  Get 23 hours vs 3 days 4 hours
        /// </summary>
        public static string GetInDaysAndHours(float inhours)
        {
            // The int cast truncates before dividing, so days are whole while hour keeps its
            // fraction. For example, with 24 hours per day, 50.5 gives "2 days 2.5 hrs".
            int day = (int)inhours / WorldDate.hoursPerDay;
            float hour = inhours % WorldDate.hoursPerDay;
            string desc = "";

            if (day > 0)
            {
                desc = string.Format("{0} day{1}", day, day > 1 ? "s" : "");

                if (hour > 0)
                    desc += " ";
            }

            if (hour > 0)
            {
                desc += string.Format("{0} hr{1}", hour, hour > 1 ? "s" : "");
            }

            // An input of zero gives "0 hours", spelled out unlike the "hr" unit above.
            if (hour == 0 && day == 0)
            {
                desc = "0 hours";
            }

            return desc;
        }
        /// <summary>
        ///  Get 3 days vs today/yesterday
        /// </summary>
        public static string GetInDays(float inhours)
        {
            // Exactly one day reads "yesterday" and anything under a day reads "today".
            int day = (int)inhours / WorldDate.hoursPerDay;
            string desc = "today";
            if (day > 0)
            {
                desc = string.Format("{0} day{1}", day, day > 1 ? "s" : "");
                if (day == 1)
                {
                    desc = "yesterday";
                }
            }

            return desc;
        }

        /// <summary>
        /// Zero returns "Now". Otherwise minutes are split into years, months, weeks, days, hours
        /// and minutes by dividing and subtracting with WorldDate sizes, then the nonzero parts are
        /// joined with ListToStringAnd.
        /// </summary>
        public static string GetDescriptiveTime(ulong minutesRemaining)
        {
            if (minutesRemaining == 0)
                return "Now";

            ulong years = minutesRemaining / WorldDate.minutesPerYear;
            minutesRemaining = minutesRemaining - (years * WorldDate.minutesPerYear);
            ulong months = minutesRemaining / WorldDate.minutesPerMonth;
            minutesRemaining = minutesRemaining - (months * WorldDate.minutesPerMonth);
            ulong weeks = minutesRemaining / WorldDate.minutesPerWeek;
            minutesRemaining = minutesRemaining - (weeks * WorldDate.minutesPerWeek);
            ulong days = minutesRemaining / WorldDate.minutesPerDay;
            minutesRemaining = minutesRemaining - (days * WorldDate.minutesPerDay);
            ulong hours = minutesRemaining / WorldDate.minutesPerHour;
            minutesRemaining = minutesRemaining - (hours * WorldDate.minutesPerHour);
            ulong minutes = minutesRemaining;

            Dictionary<string, float> timeline = new Dictionary<string, float>()
            {
                {"Year", (float)years},
                {"Month", (float)months},
                {"Week",  (float)weeks},
                {"Day",   (float)days},
                {"Hour",  (float)hours},
                {"Minute",(float)minutes},
            };
            utility.DictionaryCountToString(timeline, false);

            List<string> list = new List<string>();
            // Units equal to zero are left out, so a gap unit such as 0 days never appears.
            if (years != 0)
            {
                list.Add(Tag.Count(years, "year"));
            }
            if (months != 0)
            {
                list.Add(Tag.Count(months, "month"));
            }
            if (weeks != 0)
            {
                list.Add(Tag.Count(weeks, "week"));
            }
            if (days != 0)
            {
                list.Add(Tag.Count(days, "day"));
            }
            if (hours != 0)
            {
                list.Add(Tag.Count(hours, "hour"));
            }
            if (minutes != 0)
            {
                list.Add(Tag.Count(minutes, "minute"));
            }

            return utility.ListToStringAnd(list);
        }

        public static string GetMapHoursAndMinutes(ulong totalMinutes)
        {
            string hourString;

            // Under an hour only minutes are shown; 1 gives "1 m" and 45 gives "45 ms".
            if (totalMinutes < WorldDate.minutesPerHour)
            {
                hourString = totalMinutes.ToString() + " m";
                if (totalMinutes != 1)
                    hourString += "s";

                return hourString;
            }


            ulong mod = WorldDate.minutesPerHour;
            // Rounds up to the next whole hour. For example, with 60 minutes per hour, 90 becomes
            // 120 and shows as "2 hrs".
            if (totalMinutes % mod != 0)
            {
                ulong closest60 = mod - totalMinutes % mod;
                totalMinutes += closest60;
            }
            ulong hours = totalMinutes / WorldDate.minutesPerHour;
            ulong minutesLeftOver = totalMinutes % WorldDate.minutesPerHour;

            hourString = "";
            if (hours > 0)
            {
                hourString = hourString + hours.ToString() + " hr";
                if (hours != 1)
                    hourString += "s";
            }
            if (minutesLeftOver > 0)
            {
                hourString = minutesLeftOver.ToString() + " m";
                if (minutesLeftOver != 1)
                    hourString += "s";
            }
            return hourString;
        }
    }
}
