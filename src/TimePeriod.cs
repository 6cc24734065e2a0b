/*
 * Holds a fixed table of named historical time spans. The static constructor builds every period
 * once, the first time the type is used, and places them in the shared timePeriods list, with the
 * three broad Era entries ahead of the finer periods. Era adds a shorthand label to a period, Eras
 * filters the list down to those entries, and GetTimePeriod finds a period by its Type.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage;

/// <summary>
/// Handles some simple descriptive bits about historical time periods.
/// </summary>
public class Era : TimePeriod
{
    /// <summary>
    /// Short suffix for an era; the table sets BC, NE and AD.
    /// </summary>
    public string shortHand;
}

public class TimePeriod : WorldDateRange
{
    public string description;
    public Type type;

    /// <summary>
    /// None matches no entry in the table, so GetTimePeriod(Type.None) returns null.
    /// </summary>
    public enum Type
    {
        Ancient,
        Empire,
        Modern,
        SettlingOfTheLand,
        FrostOrcInvasion,
        DaysOfWarin,
        DaysOfAlric,
        ManorialVaelun,
        MageWars,
        MageCircles,
        FreeCities,
        ConclaveEarlyDays,
        MageCivilWar,
        ConclaveModernEra,
        None
    }

    /// <summary>
    /// Filled once by the static constructor; every reader shares this one list.
    /// </summary>
    public static List<TimePeriod> timePeriods = new List<TimePeriod>();

    /// <summary>
    /// Builds a new list on each read, in list order: Ancient, Empire, Modern.
    /// </summary>
    public static List<Era> Eras => timePeriods.OfType<Era>().ToList();

    /// <summary>
    /// This includes all of the data on important time periods.
    /// </summary>
    static TimePeriod()
    {
        // The three eras run back to back, 0 to 9800, 9800 to 10000 and 10000 to 10500, and each
        // finer period below falls inside one of them except the last, which runs past 10500.
        Era antiquity = new Era
        {
            start = new WorldDate(0, 1, 1),
            end = new WorldDate(9800, 1, 1),
            description = "Ancient Age",
            shortHand = "BC",
            type = Type.Ancient
        };

        TimePeriod centaurs = new TimePeriod()
        {
            start = new WorldDate(0, 1, 1),
            end = new WorldDate(9700, 1, 1),
            description = "Settling of the land with the centaurs",
            type = Type.SettlingOfTheLand
        };

        TimePeriod orcInvasion = new TimePeriod()
        {
            start = new WorldDate(9700, 1, 1),
            end = new WorldDate(9800, 1, 1),
            description = "The Frost Orc Invasion",
            type = Type.FrostOrcInvasion
        };

        Era empire = new Era
        {
            start = new WorldDate(9800, 1, 1),
            end = new WorldDate(10000, 1, 1),
            description = "Narcedonian Era",
            shortHand = "NE",
            type = Type.Empire
        };

        TimePeriod january = new TimePeriod()
        {
            start = new WorldDate(9800, 1, 1),
            end = new WorldDate(9900, 1, 1),
            description = "The heights of the Narcedon Empire",
            type = Type.DaysOfWarin
        };

        TimePeriod bain = new TimePeriod()
        {
            start = new WorldDate(9900, 1, 1),
            end = new WorldDate(10000, 1, 1),
            description = "The days of Alric Crownbreaker",
            type = Type.DaysOfAlric
        };

        Era modern = new Era
        {
            start = new WorldDate(10000, 1, 1),
            end = new WorldDate(10500, 1, 1),
            description = "Current Era",
            shortHand = "AD",
            type = Type.Modern
        };

        // Finer modern periods start at 10060, so 10000 to 10060 has no finer period.
        TimePeriod manor = new TimePeriod()
        {
            start = new WorldDate(10060, 1, 1),
            end = new WorldDate(10140, 1, 1),
            description = "Manorial Vaelun",
            type = Type.ManorialVaelun
        };

        // This range and the circles range below overlap from 10160 to 10193.
        TimePeriod mageswar = new TimePeriod()
        {
            start = new WorldDate(10140, 1, 1),
            end = new WorldDate(10193, 1, 1),
            description = "Mages are feared, despised, driven into hiding.",
            type = Type.MageWars
        };

        TimePeriod circles = new TimePeriod()
        {
            start = new WorldDate(10160, 1, 1),
            end = new WorldDate(10193, 1, 1),
            description = "Underground circles preserve magic and mages.",
            type = Type.MageCircles
        };

        TimePeriod free = new TimePeriod()
        {
            start = new WorldDate(10193, 1, 1),
            end = new WorldDate(10257, 1, 1),
            description = "The time of the free cities",
            type = Type.FreeCities
        };

        TimePeriod early = new TimePeriod()
        {
            start = new WorldDate(10257, 1, 1),
            end = new WorldDate(10284, 1, 1),
            description = "Early days of the Conclave",
            type = Type.ConclaveEarlyDays
        };

        TimePeriod civil = new TimePeriod()
        {
            start = new WorldDate(10284, 1, 1),
            end = new WorldDate(10300, 1, 1),
            description = "Mage Civil War",
            type = Type.MageCivilWar
        };

        // int.MaxValue leaves the last period effectively open-ended.
        TimePeriod inquisition = new TimePeriod()
        {
            start = new WorldDate(10300, 1, 1),
            end = new WorldDate(int.MaxValue, 1, 1),
            description = "Age of the Conclave",
            type = Type.ConclaveModernEra
        };

        // The eras are added first, which matters because GetTimePeriod returns the first entry
        // with a matching type.
        timePeriods.Add(antiquity, empire, modern);
        timePeriods.Add(centaurs, orcInvasion, january, bain, manor, mageswar, circles, free, early, civil, inquisition);
    }

    public override string ToString()
    {
        // Returns the enum name rather than the description, so Type.MageWars prints as MageWars.
        return type.ToString();
    }

    public static TimePeriod GetTimePeriod(Type type)
    {
        return timePeriods.FirstOrDefault(x => x.type == type);
    }
}
