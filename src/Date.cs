/*
 * Models in-game time as one count of minutes on a fixed calendar of 60-minute hours, 24-hour
 * days, 30-day months and 12-month years, and derives every calendar field, name, season and era
 * from that count. WorldDate is mutable: its Add, Subtract and SetTo methods change pureMinutes in
 * place and return the same instance for chaining, so callers copy first (copy constructor or
 * Clone) when the original must stay unchanged. Subtracting two dates yields a
 * WorldDateDifference, which holds an unsigned magnitude plus a sign flag and gives truncated,
 * signed views in each unit. WorldDateRange wraps two dates for random picks and time-period
 * overlap, and WorldTime holds an amount in one unit and converts it through minutes. Several
 * members read Game.Instance.Now, ApplicationMaster settings or TimePeriod lists, so those must be
 * set up when they are called.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// Stores date information for the world. Use this for tracking events and time in-game. Don't worry about calculating years, months, days, and minutes. Just use the WorldDate class.
    /// </summary>
    [Serializable]
    public class WorldDate : IComparable, ISaveable
    {

        /// <summary>
        /// minute and hour are given in minutes; the other int constants are in hours or days, and
        /// the ulong ones are in minutes. All derive from a 30-day month and a 12-month year, so a
        /// year is 360 days, 8640 hours or 518400 minutes.
        /// </summary>
        public static readonly int minute = 1;
        public static readonly int hour = 60;
        public static readonly ulong minutesPerHour = 60;
        public static readonly int hoursPerDay = 24;
        public static readonly int daysPerWeek = 7;
        public static readonly int daysPerMonth = 30;
        public static readonly int monthsPerYear = 12;
        public static readonly int daysPerYear = daysPerMonth * monthsPerYear;
        public static readonly int hoursPerWeek = hoursPerDay * daysPerWeek;
        public static readonly int hoursPerMonth = hoursPerDay * daysPerMonth;
        public static readonly int hoursPerYear = hoursPerMonth * monthsPerYear;
        /// <summary>
        /// Ten years in hours: 10 × 720 × 12 = 86400.
        /// </summary>
        public static readonly int hoursPerDecade = 10 * hoursPerMonth * monthsPerYear;
        public static readonly ulong minutesPerDay = minutesPerHour * (ulong)hoursPerDay;
        public static readonly ulong minutesPerWeek = minutesPerHour * (ulong)hoursPerWeek;
        public static readonly ulong minutesPerMonth = minutesPerHour * (ulong)hoursPerMonth;
        public static readonly ulong minutesPerYear = minutesPerHour * (ulong)hoursPerYear;
        public static readonly ulong minutesPerDecade = 10 * minutesPerHour * (ulong)hoursPerYear;

        /// <summary>
        /// Hours of the day, compared against Hour by IsSunUp, isSunrise and isSunset.
        /// </summary>
        public static readonly int Sunrise = 6;
        public static readonly int Sunset = 20;

        /// <summary>
        /// Indexed by Month - 1. Season matches these exact strings, so renaming an entry changes
        /// which season that month falls in.
        /// </summary>
        public static string[] months = new string[] { "Janing", "Febing", "Maring", "Apmer", "Mamer", "Jumer", "Julal", "Augal", "Sepal", "Octen", "Noven", "Decen" };
        /// <summary>
        /// Indexed by DayOfWeek - 1, which runs from 1 to 7.
        /// </summary>
        public static string[] days = new string[] { "S", "M", "T", "W", "D", "F", "S" };
        public static string[] daysFullname = new string[] { "Sol", "Mar", "Tem", "Wen", "Dol", "Fol", "Sen" };

        /// <summary>
        /// One entry for each day of the 30-day month, indexed by Day - 1; day 21 gives "st" and
        /// day 22 gives "nd".
        /// </summary>
        public static string[] suffix = new string[] { "st", "nd", "rd", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "st", "nd", "rd", "th", "th", "th", "th", "th", "th", "th" };

        /// <summary>
        /// CurrentEra and CurrentEraAbbreviation return the last entry of these arrays, whatever
        /// the date.
        /// </summary>
        public static string[] ages = new string[] { "Deep Years", "Time of Heroes", "Age of Kings", "Empire", "Era of Magic" };
        public static string[] agesShort = new string[] { "DY", "TH", "AK", "E", "EM" };

        /// <summary>
        /// Anchor for the BC/AD display and YearString: year 10000, first day, midnight, which is
        /// 10000 × 518400 = 5,184,000,000 pure minutes.
        /// </summary>
        [Design]
        public static WorldDate turnOfTheCentury = new WorldDate(10000, 1, 1, 0, 0);

        /// <summary>
        /// Year, Month, Day, Hour and Minute are all derived from this single count, where zero is
        /// year 0, month 1, day 1 at 00:00. Comparison, equality and saving use only this value.
        /// </summary>
        public ulong pureMinutes;  // The total time that has passed since the "beginning of time". Doesn't include years, months, or days.

        /// <summary>
        /// Drops partial hours. Year, Month and Day are all computed from this hour count.
        /// </summary>
        public int PureHours => (int)(pureMinutes / minutesPerHour); // Hours since the beginning of time
        public int PureDays => (int)(pureMinutes / minutesPerHour / (ulong)hoursPerDay); // Days since the beginning of time
        

        #region Constructors

        // Don't remove this! Unity uses this to deserialize a WorldDate.
        public WorldDate()
        {
            // nothing
        }

        /// <summary>
        /// Forwards to the ulong overload, which does the checks and the arithmetic.
        /// </summary>
        public WorldDate(int year, int month = 1, int day = 1, int hour = 0, int minute = 0)
            : this((ulong)year, (ulong)month, (ulong)day, (ulong)hour, (ulong)minute)
        {
            // nothing
        }

        public WorldDate(ulong year, ulong month = 1, ulong day = 1, ulong hour = 0, ulong minute = 0)
        {
            // Month and day are 1-based on input. A 0 is logged and clamped to 1, so the decrement
            // below cannot wrap a ulong below zero.
            if (month < 1)
            {
                DLogger.Error(407, "month must be at least 1. Setting to 1.", ProcessTag.LoadingData);
                month = 1;
            }
            if (day < 1)
            {
                DLogger.Error(408, "day must be at least 1. Setting to 1.", ProcessTag.LoadingData);
                day = 1;
            }
            if (hour < 0)
            {
                DLogger.Error(409, "hour must be at least 0. Setting to 0.", ProcessTag.LoadingData);
                hour = 0;
            }
            if (minute < 0)
            {
                DLogger.Error(410, "minute must be at least 0. Setting to 0.", ProcessTag.LoadingData);
                minute = 0;
            }
            // Shifts month and day to 0-based counts before multiplying. Example: year 1, month 2,
            // day 3, 04:05 gives 518400 + 43200 + 2 × 1440 + 240 + 5 = 564725 minutes.
            month--;
            day--;
            pureMinutes = (year * minutesPerYear) + (month * minutesPerMonth) + (day * minutesPerDay) + (hour * minutesPerHour) + minute;
        }

        /// <summary>
        /// Copies only pureMinutes, which gives an independent instance. A null source falls back
        /// to the current game time, or to minute 0 when no Game.Instance exists, instead of
        /// throwing.
        /// </summary>
        public WorldDate(WorldDate b)
        {
            // Exception handling in cause someone screwed up and tried to construct from null
            if (b == null)
            {
                if (Game.Instance != null)
                {
                    DLogger.Error(47, "Attempted to create a new WorldDate from a null one. Will use the current time instead.");
                    b = Game.Instance.Now;
                }
                // The re-check also covers the case where Game.Instance.Now is itself null.
                if (b == null)
                {
                    DLogger.Error(48, "Attempted to create a new WorldDate from a null one. No Game.Instance exists, so will create a date starting at 0 minutes instead.");
                    b = new WorldDate();
                }
            }

            pureMinutes = b.pureMinutes;
        }

        /// <summary>
        /// Wraps a raw minute count with no checks; PickDateBetween uses it.
        /// </summary>
        private WorldDate(ulong minutes)
        {
            pureMinutes = minutes;
        }
        #endregion
        #region Getters
        /// <summary>
        /// Formats the hour and a zero-padded minute. With the twelve-hour setting on, hour 0 shows
        /// as 12am, 12 as 12pm and 13 as 1pm. Otherwise it shows 24-hour time with no period, such
        /// as 9:05. Reads ApplicationMaster.Instance on every call.
        /// </summary>
        public string Time
        {
            get
            {
                int hour = (int)Hour;
                string period = "";
                if(ApplicationMaster.Instance.Settings.twelveHour)
                {
                    if(hour > 11)
                    {
                        period = "pm";
                    }
                    else
                    {
                        period = "am";
                    }
                    if(hour > 12)
                    {
                        hour -= 12; 
                    }
                    if(hour == 0)
                    {
                        hour = 12;
                    }
                }
                return $"{hour}:{Minute:D2}{period}";
            }
        }

        public int Minute => (int)(pureMinutes % minutesPerHour); // Minutes within the hour
        /// <summary>
        /// Declared as float but always a whole number, because PureHours is an int.
        /// </summary>
        public float Hour => PureHours % hoursPerDay; // Hours within the day
        /// <summary>
        /// Removes whole years and whole months from the hour count, then divides by 24. Example:
        /// PureHours 9500 gives Year 1, Month 2 and (9500 - 8640 - 720) / 24 + 1 = 6.
        /// </summary>
        public int Day => (PureHours - (Year * hoursPerYear) - ((Month - 1) * hoursPerMonth)) / hoursPerDay + 1; // Day within the month
        public int Month => ((PureHours % hoursPerYear) / hoursPerMonth) + 1; //Month within the year
        public int Year => PureHours / hoursPerYear; // the year

        /// <summary>
        /// Gives 1..7, used as a 1-based index into days and daysFullname. A 360-day year shifts
        /// the weekday by 3 and a 30-day month by 2. C# remainder keeps the sign of a negative
        /// operand, so results of 0 or below are shifted up by a week. Example: year 0, month 1,
        /// day 1 gives a month adjustment of -1 and a day of -1, which becomes 6.
        /// </summary>
        public int DayOfWeek // Day within the week
        {
            get
            {
                int yearAdjustment = (Year * 3) % daysPerWeek;
                int monthAdjustment = ((Month - 1) * 2 - 1) % daysPerWeek;
                monthAdjustment += yearAdjustment % daysPerWeek;
                // Example: year 1, month 1, day 1 gives yearAdjustment 3 and monthAdjustment -1 +
                // 3 = 2, so the result is 2.
                int day = ((Day - 1) + (monthAdjustment)) % daysPerWeek;
                if (day <= 0) day += daysPerWeek;
                return day;
            }
        }
        #region Age and Year Functions

        // Gets the year followed by the name of the era it resides in.
        private string GetYearDisplay()
        {
            var era = GetEra();
            // Counts whole years since the era's start, so the year is relative to the era, not to
            // year 0. The era is used without a null check, so this date is expected to fall
            // inside one of TimePeriod.Eras.
            float year = (this - era.start).InYears;
            // A date in the era that contains Game.Instance.Now gets the short name from
            // CurrentEraAbbreviation; any other date gets the era's description.
            if(era == GetCurrentEra())
            {
                return $"{year} {CurrentEraAbbreviation()}";
            }
            return $"{year} {era.description}";
        }

        // Returns the date in 12 BC/2022 AD format
        public string GetYearAD()
        {
            int year;
            // InYears truncates toward zero and is already a whole number, so RoundToInt leaves it
            // unchanged. Example: year 9990 gives 10 BC, year 10000 gives 0 AD, and any date less
            // than a full year before the anchor gives 0 BC.
            if(this < turnOfTheCentury)
            {
                year = Mathf.RoundToInt((turnOfTheCentury - this).InYears);
                return $"{year} BC";
            }
            int adjustedYear = Mathf.RoundToInt((this - turnOfTheCentury).InYears);
            return $"{adjustedYear} AD";
        }

        // Gets the year of the world date as a string. Use this for yaml because it works as a static string.
        public string YearString
        {
            get
            {
                // Signed whole years from turnOfTheCentury. The first day of year 9995 gives "-5",
                // and year 10002 gives "2".
                return (this - turnOfTheCentury).InYears.ToString();
            }
        }
        public TimePeriod GetEra()
        {
            // Returns the first era whose Between check holds, or null when none does. When eras
            // overlap, list order decides which one wins.
            return TimePeriod.Eras.Where(era => this.Between(era.start, era.end)).FirstOrDefault();
        }

        public static TimePeriod GetCurrentEra()
        {
            // Null when no Game.Instance exists.
            return Game.Instance?.Now.GetEra();
        }
        public List<TimePeriod> GetCurrentTimePeriods()
        {
            // Unlike GetEra, returns every matching period, and the list may be empty.
            return TimePeriod.timePeriods.Where(period => this.Between(period.start, period.end)).ToList();
        }
        #endregion

        // Display the world date in the format of "Xth month year"
        public override string ToString()
        {
            // Day and Month are 1-based, so both arrays are indexed with -1.
            return $"{Day}{suffix[Day - 1]} {months[Month - 1]} {GetYearDisplay()}";
        }

        // Display the world date in the format of "time Xth month year"
        public string GetDateTime()
        {
            return $"{Time} {Day}{suffix[Day - 1]} {months[Month - 1]} {GetYearDisplay()}";
        }

        // Displays world date as a string in format of "time, day of week Xth month, year"
        public string GetDateDisplay()
        {
            // Uses the one-letter weekday from days, not the name from daysFullname.
            return $"{Time}, {DayOfWeekName()} {DayOfMonthWithSuffix()} {MonthName()}, {GetYearDisplay()}";
        }
        #endregion
        #region Static Constructors
        public static WorldDate GetRandomDay(System.Random random, int year)
        {
            // Returns midnight on a random month and day of the given year. Whether the bounds are
            // inclusive depends on utility.RandomRange.
            return new WorldDate(year, utility.RandomRange(random, 1, monthsPerYear), utility.RandomRange(random, 1, daysPerMonth), 0, 0);
        }

        public static WorldDate GetFromHours(int hours)
        {
            // A month and day of 0 take the constructor's clamp path, which logs and sets them to
            // 1, so they add nothing. The result is hours × 60 pure minutes, counted from year 0.
            return new WorldDate(0, 0, 0, hours, 0);
        }
        #endregion

        // Returns the next date on which this annual event occurs
        public WorldDate GetNextAnnualOccurrence()
        {
            // Uses this date's month and day in the current year. An occurrence that is less than
            // a full day ahead, or already past, is moved a year forward.
            WorldDate returnDate = new WorldDate(Game.Instance.Now.Year, Month, Day, 0, 0);
            // AddYears moves returnDate in place by 360 days, which keeps its month and day at
            // midnight.
            if((returnDate - Game.Instance.Now).InDays < 1)
            {
                returnDate.AddYears(1);
            }
            return returnDate;
        }

        public WorldDate GetPreviousAnnualOccurrence()
        {
            // Built the same way as in GetNextAnnualOccurrence. When this year's date is at least
            // a full day after now, it moves back a year. Example: now is the 10th of month 3 and
            // this date is the 1st of month 5, so Now - returnDate is about -51 days and the
            // result is the 1st of month 5 last year.
            WorldDate returnDate = new WorldDate(Game.Instance.Now.Year, Month, Day, 0, 0);
            if((Game.Instance.Now - returnDate).InDays <= -1)
            {
                returnDate.SubtractYears(1);
            }
            return returnDate;
        }

        public static WorldDate PickDateBetween(System.Random random, WorldDate initial, WorldDate final)
        {
            // Picks a raw minute count between the two dates through utility.RandomRange, so the
            // result can land at any time of day.
            return new WorldDate((ulong)utility.RandomRange(random, initial.pureMinutes, final.pureMinutes));
        }

        #region State of the Day functions
        /// <summary>
        /// "Morning" is 4AM - 12PM
        /// </summary>
        public bool isMorning()
        {
            // The hour ranges are morning 4-11, afternoon 12-17, evening 18-20 and night 21-23
            // plus 0-2.
            return Hour >= 4 && Hour < 12;
        }
        /// <summary>
        /// "Afternoon" is 12PM - 6PM
        /// </summary>
        public bool isAfternoon()
        {
            return Hour >= 12 && Hour < 18;
        }
        /// <summary>
        /// "Evening" is 6PM - 9PM
        /// </summary>
        public bool isEvening()
        {
            return Hour >= 18 && Hour < 21;
        }
        /// <summary>
        /// "Night" is 9PM - 12AM and 12AM - 3AM
        /// </summary>
        public bool isNight()
        {
            return Hour >= 21 || Hour < 3;
        }
        public string MorningAfternoonNight
        {
            get
            {
                // The checks run in order. Hour 3 falls in none of the four ranges, so any time
                // from 3:00 to 3:59 returns "NA".
                if(isMorning())
                {
                    return "morning";

                }
                if(isAfternoon())
                {
                    return "afternoon";
                }
                if(isEvening())
                {
                    return "evening";
                }
                if(isNight())
                {
                    return "night";
                }
                return "NA";
            }
        }
        #endregion

        #region Day of the Week functions
        public string GetPartOfTheMonth()
        {
            // Days 1-6 count as early, days 24-30 as late and days 7-23 as mid.
            if(Day < daysPerWeek)
            {
                return $"early {MonthName()}";
            }
            if(Day > (daysPerMonth - daysPerWeek))
            {
                return $"late {MonthName()}";
            }
            return $"mid {MonthName()}";
        }
        #endregion
        #region Sundial functions
        public bool IsSunUp()
        {
            // The sun is up from 6:00 through 19:59; hour 20 counts as down.
            if(Hour >= Sunrise && Hour < Sunset)
            {
                return true;
            }
            return false;
        }

        public bool isSunrise()
        {
            // True for the whole hour from 6:00 to 6:59, because Hour drops the minutes. isSunset
            // works the same way for 20:00 to 20:59.
            if(Hour == Sunrise)
            {
                return true;
            }
            return false;
        }

        public bool isSunset()
        {
            if(Hour == Sunset)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region month and day naming functions
        public string DayOfWeekName()
        {
            return DayOfWeekName(DayOfWeek);
        }

        public string DayOfWeekName(int d)
        {
            // d is 1-based, from 1 to 7, to match DayOfWeek.
            return string.Format("{0}", days[d - 1]);
        }

        public string DayOfWeekFullname()
        {
            return DayOfWeekFullname(DayOfWeek);
        }

        public string DayOfWeekFullname(int d)
        {
            return string.Format("{0}", daysFullname[d - 1]);
        }

        public string MonthName(int m)
        {
            // m is 1-based, from 1 to 12, to match Month.
            return string.Format("{0}", months[m - 1]);
        }

        public string MonthName()
        {
            return MonthName(Month);
        }

        public Season Season
        {
            get
            {
                // Matches on the month name. Months 3-5 are spring, 6-8 summer and 9-11 fall, and
                // months 1, 2 and 12 fall to the default winter, so the initial Summer is always
                // replaced.
                Season toReturn = Season.Summer;
                switch (MonthName())
                {
                    case "Maring":
                        toReturn = Season.Spring;
                        break;
                    case "Apmer":
                        toReturn = Season.Spring;
                        break;
                    case "Mamer":
                        toReturn = Season.Spring;
                        break;
                    case "Jumer":
                        toReturn = Season.Summer;
                        break;
                    case "Julal":
                        toReturn = Season.Summer;
                        break;
                    case "Augal":
                        toReturn = Season.Summer;
                        break;
                    case "Sepal":
                        toReturn = Season.Fall;
                        break;
                    case "Octen":
                        toReturn = Season.Fall;
                        break;
                    case "Noven":
                        toReturn = Season.Fall;
                        break;
                    default:
                        toReturn = Season.Winter;
                        break;
                }
                return toReturn;
            }
        }

        public WorldDate CurrentSeasonMidDate()
        {
            switch(Season)
            {
                case Season.Spring:
                    return new WorldDate(Year, 4, 15);
                case Season.Summer:
                    return new WorldDate(Year, 7, 15);
                case Season.Fall:
                    return new WorldDate(Year, 10, 15);
                case Season.Winter:
                {
                    // Winter spans the year boundary. From month 12 the midpoint is the 15th of
                    // month 1 in the next year; otherwise it is in the current year.
                    if(Month == 12)
                    {
                        return new WorldDate(Year + 1, 1, 15);
                    }
                    return new WorldDate(Year, 1, 15);
                }
            }
            return null;
        }

        public string DayOfMonthWithSuffix()
        {
            return $"{Day}{suffix[Day - 1]}";
        }

        public string CurrentEraAbbreviation()
        {
            return agesShort[agesShort.Length - 1];
        }

        public string CurrentEra()
        {
            return ages[ages.Length - 1];
        }
        #endregion
        #region Date Comparison functions
        #region isDatePast helpers

        public bool IsSameDate(WorldDate w)
        {
            // Compares calendar fields only, so the time of day is ignored.
            if (Day == w.Day && Month == w.Month && Year == w.Year)
            {
                return true;
            }
            return false;
        }

        public bool IsSameMonthAndDay(WorldDate w)
        {
            // Ignores the year and the time, so it matches the same date in any year.
            if (Day == w.Day && Month == w.Month)
            {
                return true;
            }
            return false;
        }

        public bool IsDatePast(WorldDate now)
        {
            // if we're the same day, it's not in the past
            if (IsSameDate(now))
            {
                return false;
            }

            // if the year is later than right now's year, it's not in the past
            if(this.Year > now.Year)
            {
                return false;
            }

            if (this.Year < now.Year)
            {
                return true;
            }

            if (now.Year == this.Year && now.Month > this.Month)
            {
                return true;
            }
            if (now.Year == this.Year && now.Month < this.Month)
            {
                return false;
            }
            if (now.Year == this.Year && now.Month == this.Month)
            {
                if (now.Day > Day)
                {
                    return true;
                }
                if (now.Day < Day)
                {
                    return false;
                }
            }
            return false;
        }

        public bool IsMonthAndDayPast(WorldDate now)
        {
            // The same comparison as IsDatePast but with years ignored, for things that recur
            // every year.
            if (IsSameMonthAndDay(now))
            {
                return false;
            }
            if (now.Month > Month)
            {
                return true;
            }
            if (now.Month < Month)
            {
                return false;
            }
            if (now.Day > Day)
            {
                return true;
            }
            if (now.Day < Day)
            {
                return false;
            }
            return false;
        }

        public bool Past(float hours)
        {
            // True when more than the given number of hours has passed since this date. A future
            // date gives a negative InPartialHours, so it returns false for any non-negative
            // hours.
            if((Game.Instance.Now - this).InPartialHours > hours)
            {
                return true;
            }
            return false;
        }
        #endregion
        #endregion
        #region time calculation functions

        public string GetMonthAndDay()
        {
            return $"{MonthName()} {DayOfMonthWithSuffix()}";
        }

        #region Date difference functions
        // Tells you the difference in years, weeks, months, days, hours, and minutes between the now and a time.If the difference is in the negative, the whole thing is negative.
        // Time is in hours
        public static (int years, int months, int weeks, int days, float hours, ulong minutes) GetTimeDifference(float time)
        {
            // Takes off whole years, then months, weeks and days, and keeps the remainder in time.
            // Example: 8700 hours gives 1 year (8640), 0 months, 0 weeks and 2 days (48), which
            // leaves hours 12 and minutes 720. minutes is that same remainder in minutes, not the
            // minutes past the hour.
            int years = (int)(time / hoursPerYear);
            time -= years * hoursPerYear;
            int months = (int)(time / hoursPerMonth);
            time -= months * hoursPerMonth;
            int weeks = (int)(time / hoursPerWeek);
            time -= weeks * hoursPerWeek;
            int days = (int)(time / hoursPerDay);
            time -= days * hoursPerDay;
            float hours = time;
            ulong minutes = (ulong)(time * WorldDate.minutesPerHour);
            return (years, months, weeks, days, hours, minutes);
        }

        public float InverseLerp(WorldDate start, WorldDate end)
        {
            // Mathf.InverseLerp gives this date's position between start and end as a value from 0
            // to 1, clamped at both ends.
            return Mathf.InverseLerp(start.pureMinutes, end.pureMinutes, pureMinutes);
        }

        public static int TimeDifferenceInDays(float timeDifferenceInHours)
        {
            // Truncates toward zero: 47.9 hours gives 1 day, and -30 hours gives -1.
            return (int)(timeDifferenceInHours / hoursPerDay);
        }

        public static int TimeDifferenceInMonths(float timeDifferenceInHours)
        {
            return (int)(timeDifferenceInHours / hoursPerMonth);
        }
        #endregion
        #endregion

        #region additive/subtractive date functions
        public WorldDate Clone()
        {
            // MemberwiseClone copies pureMinutes into a new object, so changing the clone leaves
            // this date alone.
            return (WorldDate)(base.MemberwiseClone());
        }

        public WorldDate GetTomorrowAtTime(int hour)
        {
            // Works on a clone so this date does not move. The result is the next day's date at
            // the given hour and minute 0.
            var returnDate = Clone();
            returnDate.AddDays(1);
            return new WorldDate(returnDate.Year, returnDate.Month, returnDate.Day, hour);
        }

        public WorldDate GetRandomDayInNextMinutes(System.Random random, ulong minutes)
        {
            // The end is built from a copy because AddMinutes mutates. The range runs from this
            // date to the given number of minutes later.
            return new WorldDateRange(this, new WorldDate(this).AddMinutes(minutes)).PickRandomDate(random);
        }

        public WorldDate GetRandomDayInNextHours(System.Random random, ulong hours)
        {
            // Each of these helpers converts its unit to minutes with the fixed calendar; for
            // example, 2 days is 2880 minutes.
            return GetRandomDayInNextMinutes(random, hours * WorldDate.minutesPerHour);
        }

        public WorldDate GetRandomDayInNextDays(System.Random random, ulong days)
        {
            return GetRandomDayInNextMinutes(random, days * WorldDate.minutesPerDay);
        }

        public WorldDate GetRandomDayInNextMonths(System.Random random, ulong months)
        {
            return GetRandomDayInNextMinutes(random, months * WorldDate.minutesPerMonth);
        }

        public WorldDate GetRandomDayInNextYears(System.Random random, ulong years)
        {
            return GetRandomDayInNextMinutes(random, years * WorldDate.minutesPerYear);
        }

        // Returns a random day in the month that was the given number of months ago
        public static WorldDate GetRandomDayFromMonthsAgo(System.Random random, int monthsAgo)
        {
            // Reads Game.Instance.Now without changing it.
            WorldDate now = Game.Instance.Now;

            int year = now.Year;
            int month = now.Month - monthsAgo;
            // When monthsAgo reaches back past month 1, wraps once into the previous year.
            // Example: month 2 with monthsAgo 3 gives month -1, which becomes month 11 of last
            // year.
            if (month <= 0)
            {
                year--;
                month = WorldDate.monthsPerYear + month;
            }
            // The day and the hour are random; the minute is always 0.
            return new WorldDate(year, month, utility.RandomRange(random, 1, WorldDate.daysPerMonth), utility.RandomRange(random, 1, WorldDate.hoursPerDay), 0);
        }

        // Returns a random day that happened that number of weeks ago
        public static WorldDate GetRandomDayFromWeeksAgo(System.Random random, int weeksAgo)
        {
            // Copies Now because SubtractDays mutates the instance it is called on.
            WorldDate now = new WorldDate(Game.Instance.Now);
            // DayOfWeek - 1 steps back to the first day of the week, then back whole weeks. The
            // random subtraction then moves forward again within that week and keeps now's time of
            // day. Example: weeksAgo 2 on weekday 4 gives 17 days, and a random 5 leaves 12 days
            // back.
            int daysAgo = weeksAgo * WorldDate.daysPerWeek + now.DayOfWeek - 1;
            daysAgo -= utility.RandomRange(random, 0, WorldDate.daysPerWeek - 1);
            now.SubtractDays(daysAgo);
            return now;
        }

        public virtual ulong CreateDataRow()
        {
            // Returns the id of the row already recorded for this object in
            // GameSaveSystem.visitedObjects. Otherwise it makes a row, which takes a fresh id in
            // its constructor, hands the row to SaveRow and stores pureMinutes, the only state a
            // WorldDate has.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.pureMinutes = this.pureMinutes;

            return row.id;
        }

        /// <summary>
        /// Adds the specified number of minutes.
        /// COMPLETELY IGNORES ALL RESULTANT CALENDAR DATES.
        /// </summary>
        /// <param name="minutes"></param>
        public WorldDate AddMinutes(ulong minutes)
        {
            // Mutates and returns this so calls can be chained, for example new
            // WorldDate(now).AddDays(1).AddHours(2).
            pureMinutes += minutes;
            return this;
        }

        public WorldDate AddHours(float hours)
        {
            // Fractional minutes are truncated when cast to ulong. A negative float has no ulong
            // value, so negative hours (SetValuesDirectly steps back this way) are subtracted.
            if (hours < 0)
            {
                return SubtractMinutes((ulong)(-hours * minutesPerHour));
            }
            return AddMinutes((ulong)(hours * minutesPerHour));
        }

        public WorldDate AddDays(int days)
        {
            // days becomes hours as an int first: 2 days is 48 hours, or 2880 minutes.
            return AddHours(days * hoursPerDay);
        }

        public WorldDate AddMonths(int months)
        {
            return AddHours(months * hoursPerMonth);
        }

        public WorldDate AddYears(int years)
        {
            return AddHours(years * hoursPerYear);
        }

        public WorldDate AddTime(WorldTime time)
        {
            // Converts the duration to minutes through WorldTime.GetTime; the cast truncates the
            // float.
            return AddMinutes((ulong)time.GetTime(TimeType.Minutes));
        }

        /// <summary>
        /// Subtracts the specified number of minutes.
        /// COMPLETELY IGNORES ALL RESULTANT CALENDAR DATES.
        /// </summary>
        /// <param name="minutes"></param>
        public WorldDate SubtractMinutes(ulong minutes)
        {
            // A ulong cannot go negative, so callers must keep minutes no larger than pureMinutes.
            pureMinutes -= minutes;
            return this;
        }

        public WorldDate SubtractHours(float hours)
        {
            // The cast truncates fractional minutes: 0.51 hours is 30 minutes.
            return SubtractMinutes((ulong)(hours * minutesPerHour));
        }

        public WorldDate SubtractDays(int days)
        {
            return SubtractHours(days * hoursPerDay);
        }

        public WorldDate SubtractMonths(int months)
        {
            return SubtractHours(months * hoursPerMonth);
        }

        public WorldDate SubtractYears(int years)
        {
            return SubtractHours(years * hoursPerYear);
        }
        public WorldDate GetBeginningOfNextMonth()
        {
            // AddMonths moves exactly 30 days, so the month always advances by one, including from
            // month 12 into the next year, before the day, hour and minute are reset. Example: 20
            // Octen 14:00 becomes 1 Noven 00:00.
            WorldDate a = new WorldDate(this);
            a.AddMonths(1);
            a.SetValuesDirectly(null, null, 1, 0, 0);
            return a;
        }

        public WorldDate SetToBeginningOfYear()
        {
            return SetValuesDirectly(null, 1, 1, 0, 0);
        }

        public WorldDate SetToEndOfYear()
        {
            // The end of the year is month 12, day 30, 23:59.
            return SetValuesDirectly(null, monthsPerYear, daysPerMonth, hoursPerDay - 1, (int)(minutesPerHour - 1));
        }

        public WorldDate SetToBeginningOfMonth()
        {
            return SetValuesDirectly(null, null, 1, 0, 0);
        }

        public WorldDate SetToEndOfMonth()
        {
            return SetValuesDirectly(null, null, daysPerMonth, hoursPerDay - 1, (int)(minutesPerHour - 1));
        }

        public WorldDate SetToBeginningOfDay()
        {
            return SetValuesDirectly(null, null, null, 0, 0);
        }

        public WorldDate SetToEndOfDay()
        {
            return SetValuesDirectly(null, null, null, hoursPerDay - 1, (int)(minutesPerHour - 1));
        }

        public WorldDate SetToBeginningOfHour()
        {
            return SetValuesDirectly(null, null, null, null, 0);
        }
        
        // Set the values of the world date directly. This will not restrict the values, so don't set hour to = 25 or it will continue to the next day.
        // Perhaps this is useful for reducing the time
        public WorldDate SetValuesDirectly(int? year, int? month = 1, int? day = 1, int? hour = 0, int? minute = 0)
        {
            // Each non-null field is reached by adding the gap between the wanted value and the
            // current one, in the order year, month, day, hour, minute. A negative gap goes
            // through the subtract path in AddHours. Because every field has a fixed length,
            // shifting one field leaves the lower ones unchanged. Example: moving from day 15 to
            // day 1 adds -14 days, which subtracts 20160 minutes.
            if (year != null)
            {
                AddYears(year.Value - Year);
            }
            // Only null leaves a field untouched. An omitted argument takes its default, so
            // SetValuesDirectly(5) also moves to the 1st of month 1 at 00:00.
            if (month != null)
            {
                AddMonths(month.Value - Month);
            }
            if (day != null)
            {
                AddDays(day.Value - Day);
            }

            if (hour != null)
            {
                // Hour is a whole-number float, so the int cast keeps the gap exact.
                AddHours(hour.Value - (int)Hour);
            }

            if (minute != null)
            {
                AddMinutes((ulong)(minute.Value - Minute));
            }
            return this;
        }

        #endregion
        #region operator overloads


        public static bool operator ==(WorldDate a, WorldDate b)
        {
            // Two dates are equal when both are null, when they are the same object, or when they
            // hold the same pureMinutes. If only one side is null, the result is false.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            return a.pureMinutes == b.pureMinutes;
        }

        public static bool operator !=(WorldDate a, WorldDate b)
        {
            return !(a == b);
        }

        public static bool operator >(WorldDate a, WorldDate b)
        {
            // Every ordering operator returns false when either side is null, so with a null date
            // both a < b and a >= b are false.
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            if (a.pureMinutes > b.pureMinutes)
            {
                return true;
            }
            return false;
        }



        public static bool operator >=(WorldDate a, WorldDate b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            if (a.pureMinutes >= b.pureMinutes)
            {
                return true;
            }
            return false;
        }

        public static bool operator <(WorldDate a, WorldDate b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            if (a.pureMinutes < b.pureMinutes)
            {
                return true;
            }
            return false;
        }

        public static bool operator <=(WorldDate a, WorldDate b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            if (a.pureMinutes <= b.pureMinutes)
            {
                return true;
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            // A WorldDate argument compares by pureMinutes; anything else falls back to
            // object.Equals.
            if (obj is WorldDate d)
            {
                return this == d;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static WorldDateDifference operator -(WorldDate a, WorldDate b)
        {
            // The result's sign is positive when a is at or after b.
            return new WorldDateDifference(a, b);
        }

        public static float operator +(WorldDate a, WorldDate b)
        {
            // Adds the two raw minute counts and returns the total as a float.
            return a.pureMinutes + b.pureMinutes;
        }

        public int CompareTo(object obj)
        {
            // A null argument sorts before every date, and a non-WorldDate throws
            // ArgumentException. Otherwise the order follows pureMinutes.
            if (obj == null) return 1;

            WorldDate otherDate = obj as WorldDate;
            if (otherDate != null)
                return pureMinutes.CompareTo(otherDate.pureMinutes);
            else
                throw new ArgumentException("Object is not a WorldDate");
        }
        #endregion

        #region Saving and Loading

        /// <summary>
        /// The saved form of a WorldDate, which holds only the minute count.
        /// </summary>
        public class DataRow : BaseDataRow
        {
            public ulong pureMinutes;

            public DataRow()
            {
                // Each row takes its id when it is constructed; CreateDataRow returns that id.
                id = GameSaveSystem.GetNextId();
            }

            public override ISaveable Extract()
            {
                // Rebuilds the date through the parameterless constructor and sets the minute
                // count directly, with no calendar checks.
                return new WorldDate() { pureMinutes = this.pureMinutes };
            }
        }

        #endregion
    }

    // Calculates the difference between two WorldDates. 
    // All times are positive. To indicate that the difference is positive or negative, use a boolean.
    // Originally, a huge portion of this class involved using floats and Mathf instead of ulongs, but... Why? If you need to use floats, just use a WorldTime element and keep track of all the times internally.
    public class WorldDateDifference
    {
        // The actual amount of time in minutes
        private ulong value;
        /// <summary>
        /// The sign flag for value. A zero difference counts as positive.
        /// </summary>
        private bool isPositive;

        public WorldDateDifference(WorldDate a, WorldDate b)
        {
            // If a is greater than b, return a straightforward subtraction.
            isPositive = (a.pureMinutes >= b.pureMinutes);
            // Subtracts the smaller count from the larger so the ulong never wraps. Example: a at
            // 100 and b at 250 minutes gives value 150 and isPositive false.
            value = isPositive ? a.pureMinutes - b.pureMinutes : b.pureMinutes - a.pureMinutes;
        }

        public WorldDateDifference(ulong value, bool isPositive)
        {
            this.value = value;
            this.isPositive = isPositive;
        }

        /// <summary>
        /// The sign comes from the float value, and the magnitude from its truncated absolute value.
        /// </summary>
        public WorldDateDifference(float value)
        {
            // Example: -2.7 gives value 2 with a negative sign; the cast truncates.
            this.value = (ulong)Mathf.Abs(value);
            this.isPositive = value >= 0f;
        }

        /// <summary>
        /// Each unit first divides the magnitude, then applies the sign, so results truncate toward
        /// zero: -90 minutes gives InHours -1.
        /// </summary>
        public int InMinutes => Signed(value);
        public int InHours => Signed(value / WorldDate.minutesPerHour);
        public int InDays => Signed(value / WorldDate.minutesPerDay);
        public int InWeeks => Signed(value / WorldDate.minutesPerWeek);
        public int InMonths => Signed(value / WorldDate.minutesPerMonth);
        public int InYears => Signed(value / WorldDate.minutesPerYear);
        public float InPartialHours
        {
            get
            {
                // Keeps the fraction that InHours drops. Example: 90 minutes gives 1 + 30 / 60 =
                // 1.5, and -90 gives -1 + -0.5 = -1.5, because int % and / keep the sign.
                float partialMinutes = InMinutes % (int)WorldDate.minutesPerHour;
                float partialHour = partialMinutes / WorldDate.minutesPerHour;
                return (InMinutes / (int)WorldDate.minutesPerHour) + partialHour;
            }
        }

        public bool IsPositive => isPositive;
        public bool IsNegative => !isPositive;
        public bool IsLessThan(float amount, TimeUnit timeUnit)
        {
            // These comparisons use the unsigned magnitude only, so a difference of -3 hours is
            // less than 4 hours. The threshold is computed as a float.
            return value < amount * GetMinutesPer(timeUnit);
        }

        public bool IsLessThanOrEqualTo(float amount, TimeUnit timeUnit)
        {
            return value <= amount * GetMinutesPer(timeUnit);
        }

        public bool IsGreaterThan(float amount, TimeUnit timeUnit)
        {
            return value > amount * GetMinutesPer(timeUnit);
        }
        public bool IsGreaterThanOrEqualTo(float amount, TimeUnit timeUnit)
        {
            return value >= amount * GetMinutesPer(timeUnit);
        }

        // These are all implicitly rounded down
        public WorldDateDifference Multiply(float multiplier)
        {
            // The result is positive when the two signs agree. The magnitude is scaled by the
            // absolute factor and truncated. Example: -100 minutes × -1.5 gives +150.
            bool newVal = IsPositive == (multiplier >= 0);
            return new WorldDateDifference((ulong)(this.value * Mathf.Abs(multiplier)), newVal);
        }

        public WorldDateDifference Divide(float divisor)
        {
            bool newVal = IsPositive == (divisor >= 0);
            // Uses the same sign rule as Multiply: 100 minutes / -3 gives 33 minutes with a
            // negative sign.
            return new WorldDateDifference((ulong)(this.value / Mathf.Abs(divisor)), newVal);
        }

        private int Signed(ulong x)
        {
            // The sign is applied after the unsigned value is cast to int.
            return IsPositive ? (int)x : -(int)x;
        }

        private ulong GetMinutesPer(TimeUnit timeUnit)
        {
            ulong minutesPer;
            switch (timeUnit)
            {
                case TimeUnit.Year:
                    minutesPer = WorldDate.minutesPerYear;
                    break;
                case TimeUnit.Month:
                    minutesPer = WorldDate.minutesPerMonth;
                    break;
                case TimeUnit.Week:
                    minutesPer = WorldDate.minutesPerWeek;
                    break;
                case TimeUnit.Day:
                    minutesPer = WorldDate.minutesPerDay;
                    break;
                case TimeUnit.Hour:
                    minutesPer = WorldDate.minutesPerHour;
                    break;
                case TimeUnit.Minute:
                    minutesPer = 1;
                    break;
                default:
                    minutesPer = 0;
                    break;
            }
            // An unknown unit is logged and returns 0, so the IsLessThan family then compares
            // against 0.
            if (minutesPer == 0)
            {
                DLogger.Error(411, $"{timeUnit} doesn't have a definition in terms of minutes.", ProcessTag.LoadingData);
            }
            return minutesPer;
        }
    }

    public class WorldDateRange
    {
        public WorldDate start;
        public WorldDate end;
        /// <summary>
        /// The parameterless constructor leaves start and end null.
        /// </summary>
        public WorldDateRange()
        {
        }

        public WorldDateRange(WorldDate start, WorldDate end)
        {
            this.start = start;
            this.end = end;
        }

        public WorldDate PickRandomDate(System.Random random)
        {
            // Passes start as the lower bound and end as the upper bound to
            // WorldDate.PickDateBetween.
            return WorldDate.PickDateBetween(random, start, end);
        }

        public List<TimePeriod> GetActiveTimePeriods()
        {
            // Keeps every period that overlaps this range at all, including periods that only
            // touch an endpoint.
            return TimePeriod.timePeriods.Where(x => !IsTimePeriodInactive(x)).ToList();
        }

        // Is the time period outside our date range?
        bool IsTimePeriodInactive(TimePeriod period)
        {
            // A period is inactive only when the range ends strictly before it starts, or starts
            // strictly after it ends. A null date on either side makes both comparisons false, so
            // the period counts as active.
            if(end < period.start)
            {
                return true;
            }
            if(start > period.end)
            {
                return true;
            }
            return false;
        }
    }

    // Stores a certain duration of movement (maybe 5 hours)
    public class WorldTime
    {
        /// <summary>
        /// time is counted in units of timeType. The pair is converted only when it is read through
        /// GetTime.
        /// </summary>
        [Design]
        private int time; // The elapsed time (5)
        [Design]
        private TimeType timeType; //The timeType of elapsed time (Hours)

        public WorldTime(int amount, TimeType type)
        {
            time = amount;
            timeType = type;
        }

        // How many minutes are there in each TimeType?
        private float GetTimeTypeMultiplier(TimeType type)
        {
            // Returns minutes per unit as a float. An unknown type is logged and counts as 1
            // minute.
            switch (type)
            {
                case TimeType.Minutes:
                    return 1;
                case TimeType.Hours:
                    return WorldDate.minutesPerHour;
                case TimeType.Days:
                    return WorldDate.minutesPerDay;
                case TimeType.Weeks:
                    return WorldDate.minutesPerWeek;
                case TimeType.Months:
                    return WorldDate.minutesPerMonth;
                case TimeType.Years:
                    return WorldDate.minutesPerYear;
                case TimeType.Decades:
                    return WorldDate.minutesPerDecade;
                default:
                    DLogger.Error(412, $"Reached unexpected area of code when trying to create a time. Happened when processing {type.GetType()} {type}");
                    return 1;
            }
        }

        public float GetTime(TimeType type)
        {
            // Converts through minutes: 5 Hours read as Days is 5 × 60 / 1440 ≈ 0.208. Reading the
            // stored unit returns the integer unchanged.
            if (type == timeType) return time;
            return (time * GetTimeTypeMultiplier(timeType) / GetTimeTypeMultiplier(type));
        }

        public string GetTimeInLargest()
        {
            // Passes the duration in hours; TimeUIText produces the wording.
            return TimeUIText.GetAgeInLargestTimeUnit(GetTime(TimeType.Hours), false, false, false);
        }

        // Works with both "day" and "days" strings
        public static TimeType GetTimeType(string type)
        {
            // Lowercases first, so "Days" and "DAYS" both match, and the singular and plural forms
            // map to the same type.
            string lowered = type.ToLower();
            // The lookup table is rebuilt on each call.
            Dictionary<string, TimeType> stringToType = new Dictionary<string, TimeType>() {
                {"minute", TimeType.Minutes },
                {"minutes", TimeType.Minutes },
                {"hour", TimeType.Hours },
                {"hours", TimeType.Hours },
                {"day", TimeType.Days },
                {"days", TimeType.Days },
                {"week", TimeType.Weeks },
                {"weeks", TimeType.Weeks },
                {"month", TimeType.Months },
                {"months", TimeType.Months },
                {"year", TimeType.Years },
                {"years", TimeType.Years },
                {"decade", TimeType.Decades },
                {"decades", TimeType.Decades }
            };

            // An unrecognized string is logged and falls back to Decades instead of throwing.
            if(!stringToType.ContainsKey(lowered))
            {
                DLogger.Error(413, $"Couldn't find a corresponding TimeType for {lowered}.", ProcessTag.LoadingData);
                return TimeType.Decades;
            }

            return stringToType[lowered];
        }
    }
}
