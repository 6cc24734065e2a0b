/*
 * Models a simulated historical figure. InitializeOnBirth gives it a birth date, a town and an id.
 * On each history-generation tick, OnProcessHistGen first rolls a chance to move to a nearby town,
 * then rolls an age-based chance to die; dying picks a death date and processes a DeathEvent. It
 * builds descriptions from its History, and GetRandom hands one out as text-generation context,
 * taken from recorded history, the fixed pool, or a fresh random profile. Saving is two-phase:
 * CreateDataRow flattens references to row ids, DataRow.Extract rebuilds the plain fields, and
 * FillReference later resolves the ids back into objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{

public class GreatPerson : ISimulatable
{
    /// <summary>
    /// This public property implements the interface's History, so the interface's default
    /// RecordInHistory adds to this list rather than to a SimulatableObject.
    /// </summary>
    public List<SimEvent> History { get; set; } = new List<SimEvent>();
    public ulong id { get; set; }

    public enum ClassType
    {
        Hero,
        Sage,
        Mage,
        Leader,
        Bard,
        Prophet,
        General,
        Writer,
        Artist,
        Merchant,
    }

    [DesignAttribute]
    public string name;
    [DesignAttribute]
    public ClassType classType;
    /// <summary>
    /// Both dates may be null; CreateDataRow then stores 0 for them.
    /// </summary>
    public WorldDate birthDate;
    public WorldDate deathDate;
    [DesignAttribute]
    public List<Item> artifacts = new List<Item>();
    [DesignAttribute]
    public TimePeriod.Type era = TimePeriod.Type.None;
    [DesignAttribute]
    public string customMostSignificantEventDescription = "";
    [DesignAttribute]
    public string epitaph;
    [DesignAttribute]
    public bool isMale = true;
    [DesignAttribute]
    public int importance = 1;
    public Town town;
    [DesignAttribute]
    public SimEvent HistEvent;
    /// <summary>
    /// Kept in descending age order, because GetDeathChance returns the first entry whose age the
    /// figure has reached. For Age 45 it skips 100, 80 and 60 and stops at (40, 15), giving 15. The
    /// final (0, 0) entry means any non-negative age finds a match.
    /// </summary>
    [DesignAttribute]
    private static List<(int age, int chance)> deathChances = new List<(int age, int chance)>()
    {
        (100, 90),
        (80, 50),
        (60, 30),
        (40, 15),
        (20, 5),
        (0, 0),
    };
    [DesignAttribute]
    public float chanceToMoveToNewTown = 10;
    [DesignAttribute]
    public int travelRange = 5;

    /// <summary>
    /// Set only by InitializeOnBirth. Age reads it, so Age and the death roll need
    /// InitializeOnBirth to have run first.
    /// </summary>
    WorldGenData worldGenData;
    /// <summary>
    /// Built lazily by GetStatGoals and cached, so every later call returns the same goal.
    /// </summary>
    Dictionary<string, int> statGoals;

    /// <summary>
    /// Measured from the birth date to the end of the current generation, not to any present
    /// moment.
    /// </summary>
    public float Age
    {
        get
        {
            return (worldGenData.CurrentGeneration.end - birthDate).InYears;
        }
    }

    public void InitializeOnBirth(Random random, WorldGenData worldGenData)
    {
        this.worldGenData = worldGenData;
        birthDate = worldGenData.CurrentGeneration.PickRandomDate(random);
        town = Game.Instance.world.towns.ChooseOne(random);
        id = Game.Instance.GetNextId();
    }

    /// <summary>
    /// The move roll comes before the death roll, so a figure who dies this tick may already have
    /// changed town.
    /// </summary>
    public void OnProcessHistGen(Random random, WorldDateDifference time)
    {
        RollMoveChance(random);
        RollDeathChance(random);
    }

    public void Die(Random random)
    {
        deathDate = Simulation.Instance.PickRandomDateFromTheCurrentGeneration(random);
        // GetDeathDescription later looks for a DeathEvent in History to build its text.
        var deathEvent = new DeathEvent(new SimEvent());
        deathEvent.Process(this, deathDate);
    }

    public void RollDeathChance(Random random)
    {
        if (GetDeathChance().Roll(random))
        {
            Die(random);
        }
        else
        {
            DLogger.Log($"{name} lived to see another day.", ProcessTag.GreatPeopleSim);
        }
    }

    public float GetDeathChance()
    {
        foreach (var c in deathChances)
        {
            if (Age >= c.age)
            {
                return c.chance;
            }
        }

        // Only an Age below 0 falls through the table to reach this line; the figure is then
        // treated as certain to die.
        DLogger.Error(673, $"Failed to find a death chance. (age = {Age})", ProcessTag.GreatPeopleSim);
        return 100f;
    }

    public void RollMoveChance(Random random)
    {
        if (chanceToMoveToNewTown.Roll(random))
        {
            MoveToNewTown(random);
        }
    }

    public void MoveToNewTown(Random random)
    {
        // GetNearestTowns limits the choice to towns within travelRange. When that yields nothing,
        // the null check falls back to any town in the world.
        var nextTown = Game.Instance.world.GetNearestTowns(town, travelRange).ChooseOne(random);
        if (nextTown == null)
        {
            nextTown = Game.Instance.world.towns.ChooseOne(random);
        }
        town = nextTown;
        // The report carries this figure's importance along with the message.
        Simulation.Instance.Report($"{name} moved to {town.name}.", this, importance);
    }

    public string GetMostSignificantEventDescription()
    {
        // A designer-set description takes priority. The check compares against "", so a null
        // value would also be returned as it stands.
        if (customMostSignificantEventDescription != "")
        {
            return customMostSignificantEventDescription;
        }
        // Among events that have a historical record, the lowest importance value wins and the
        // earliest date breaks ties. If there are none, the result is "".
        return History.Where(x => x.historicalRecord != null).OrderBy(x => x.historicalRecord.importance).ThenBy(x => x.historicalRecord.Date).FirstOrDefault()?.historicalRecord.quickSummary ?? "";
    }

    public string GetDeathDescription()
    {
        // Uses the first DeathEvent in History, or returns "" when there is none.
        return History.OfType<DeathEvent>().FirstOrDefault()?.historicalRecord.quickSummary ?? "";
    }

    public override string ToString()
    {
        return $"{name} [{classType}]";
    }

    public static GreatPerson GenerateRandom(Random random)
    {
        // The sex is rolled first so that the generated first name matches it.
        var isMale = Constants.OddsMale.Roll(random);

        return new GreatPerson()
        {
            name = WorldGenerator.names.GenerateFirstName(random, isMale),
            classType = utility.Choose(random, ClassType.Leader, ClassType.Mage, ClassType.Hero),
            isMale = isMale,
        };
    }

    /// <summary>
    /// Builds new instances on every call. They have no birth date, town or id, so id stays 0
    /// unless set later.
    /// </summary>
    public static List<GreatPerson> GenerateGreatPersonPool()
    {
        return new List<GreatPerson>()
        {
            new GreatPerson() {
                name = "Alric Crownbreaker",
                epitaph = "Alric Crownbreaker - Champion of the Free Peoples",
                classType = ClassType.Leader,
                artifacts = new List<Item>() {
                },
                era = TimePeriod.Type.DaysOfAlric,
            },
            new GreatPerson() {
                name = "Maranda of Setmoor",
                epitaph = "Maranda - First of the Free Mages",
                classType = ClassType.Mage,
                artifacts = new List<Item>() {
                },
                era = TimePeriod.Type.Modern,
            },
            new GreatPerson() {
                name = "Alexius Horsetamer",
                epitaph = "Alexius Horsetamer - Renowned Narcedonian General",
                classType = ClassType.General,
                artifacts = new List<Item>() {
                },
                era = TimePeriod.Type.Ancient,
            },
            new GreatPerson() {
                name = "Brego Silvertongue",
                epitaph = "Brego Silvertongue - Favorite entertainer of King Tettani III",
                classType = ClassType.Bard,
                artifacts = new List<Item>() {
                },
                era = TimePeriod.Type.Empire,
            },
            new GreatPerson() {
                name = "Bernerrid the True",
                epitaph = "Bernerrid the True - a great person!",
                classType = ClassType.Mage,
                artifacts = new List<Item>() {
                },
                era = TimePeriod.Type.Modern,
            },
            new GreatPerson() {
                name = "Lord Elwid",
                epitaph = "Lord Elwid - a great person!",
                classType = ClassType.Mage,
                artifacts = new List<Item>() {
                },
                era = TimePeriod.Type.Modern,
            },
            new GreatPerson() {
                name = "Gamdan Fen",
                epitaph = "Gamdan Fen - a great person!",
                classType = ClassType.Mage,
                artifacts = new List<Item>() {
                },
                era = TimePeriod.Type.Modern,
            },
            new GreatPerson() {
                name = "Silas of Clemmar",
                epitaph = "Silas of Clemmar - a great person!",
                classType = ClassType.Mage,
                artifacts = new List<Item>() {
                },
                era = TimePeriod.Type.Modern,
            },
            new GreatPerson() {
                name = "Joras the Blind",
                epitaph = "Joras the Blind - a great person!",
                classType = ClassType.Mage,
                artifacts = new List<Item>() {
                },
                era = TimePeriod.Type.Empire,
            },
            new GreatPerson() {
                name = "Jakin of Tatsfield",
                epitaph = "Jakin of Tatsfield - a great person!",
                classType = ClassType.Mage,
                artifacts = new List<Item>() {
                },
                era = TimePeriod.Type.Empire,
            },
            new GreatPerson() {
                name = "Tettani",
                epitaph = " - a great person!",
                classType = ClassType.General,
                artifacts = new List<Item>() {
                },
                era = TimePeriod.Type.Ancient,
            }
        };
    }

    /// <summary>
    /// On the first call this creates one goal, for example ("wealth", 4), meaning a stat name plus
    /// a d6 increment. The interface's ChooseAction uses it to prefer actions tagged with that
    /// stat.
    /// </summary>
    public Dictionary<string, int> GetStatGoals()
    {
        if (statGoals == null)
        {
            statGoals = new Dictionary<string, int>();
            var pick = PickRandomStat();
            statGoals.Add(pick.stat, pick.increment);
        }

        return statGoals;
    }

    private static (string stat, int increment) PickRandomStat()
    {
        var random = utility.Choose("power", "wealth");
        int increment = utility.d6();
        return (random, increment);
    }

    public List<string> GetRequiredTags() { return new List<string>() { "person" }; }

    /// <summary>
    /// Both this and GetRequiredTags return a single "person" tag.
    /// </summary>
    public virtual List<string> ContextTags { get { return new List<string>() { "person" }; } }

    /// <summary>
    /// Prefers a GreatPerson that already appears as the entity of a recorded historical event.
    /// Failing that, it picks from the fixed pool, and only then generates a random profile.
    /// </summary>
    public static ITextGenContext GetRandom()
    {
        var random = utility.random;
        var history = Game.Instance.history.Where(x => x.historicalRecord != null).Select(x => x.historicalRecord.entity);
        GreatPerson gp = history.OfType<GreatPerson>().ChooseOne();    // Pull from real history.
        if (gp == null)
        {
            gp = GenerateGreatPersonPool().ChooseOne(random);   // From random pre-generated list.
            if (gp == null)
            {
                gp = GenerateRandom(random);   // Complete profile Generation.
            }
        }

        return gp;
    }

    public virtual ulong CreateDataRow()
    {
        // If this object was already written during the current save, its existing row id is
        // returned, so it is never written twice.
        if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }

        var row = new DataRow();

        GameSaveSystem.SaveRow(row, this);

        foreach (var histEvent in History)
        {
            row.History.Add(histEvent.CreateDataRow());
        }

        // An id of 0 stands for a missing reference; the same applies to the two dates below.
        row.town = town?.CreateDataRow() ?? 0;
        row.birthDate = birthDate?.CreateDataRow() ?? 0;
        row.deathDate = deathDate?.CreateDataRow() ?? 0;

        row.artifacts.ToID(artifacts);

        row.name = name;
        row.epitaph = epitaph;
        row.classType = (int)classType;
        row.era = (int)era;
        // The simulation id is kept separate from row.id, which belongs to the save row itself.
        row.instanceId = id;

        return row.id;
    }

    /// <summary>
    /// Runs after Extract has rebuilt the scalar fields, and resolves the stored row ids into
    /// objects. isMale, importance, the custom description and other unsaved fields keep their
    /// defaults after a load.
    /// </summary>
    public virtual void FillReference(BaseDataRow row)
    {
        var dataRow = row as DataRow;

        foreach (var v in dataRow.History)
        {
            History.Add(GameSaveSystem.GetById(v) as SimEvent);
        }

        town = GameSaveSystem.GetById(dataRow.town) as Town;
        birthDate = GameSaveSystem.GetById(dataRow.birthDate) as WorldDate;
        deathDate = GameSaveSystem.GetById(dataRow.deathDate) as WorldDate;
        artifacts.ToReferencedObject(dataRow.artifacts);
    }

    public class DataRow : BaseDataRow
    {
        public string name;
        public string epitaph;
        public int classType;
        public int era;
        public ulong town;
        public ulong birthDate;
        public ulong deathDate;
        public List<ulong> History = new List<ulong>();
        public List<ulong> artifacts = new List<ulong>();
        public ulong instanceId;

        /// <summary>
        /// Each new row takes a fresh save id. rowType records the nested type name next to the
        /// data.
        /// </summary>
        public DataRow()
        {
            id = GameSaveSystem.GetNextId();
            rowType = typeof(DataRow).ToString();
        }

        /// <summary>
        /// Restores only the plain values. History, town, dates and artifacts are left for
        /// FillReference.
        /// </summary>
        public override ISaveable Extract()
        {
            var p = new GreatPerson()
            {
                name = name,
                epitaph = epitaph,
                classType = (ClassType)classType,
                era = (TimePeriod.Type)era,
                id = instanceId,
            };

            return p;
        }
    }
}

}
