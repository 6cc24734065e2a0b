/*
 * Describes one kind of feature a room wants, either as a single noun or as comma-separated
 * included and excluded tags, plus rules for how many to place. Query resolves the description
 * against a DungeonRace library, and PickOne draws one match from that result. HowMany decides the
 * count independently of which feature gets picked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;
using Defiance;
using Defiance.SaveSystem;
using Defiance.ObjectDataAccess;

namespace Archmage
{
  [SaveByIdAttribute()]
  public class Decorator
  {
    [Design]
    public int min; // Minimum repetitions required
    [Design]
    public int max; // Maximum repetitions possible
    [Design]
    public int must; // Exact number of occurrences required
    [Design]
    public int chance; // Chance of occurring at all
    [Design]
    public string noun; // Single noun, looked up directly in the race library
    /// <summary>
    /// The noun-and-chance constructor sets this to -1; the other constructors leave it at 0.
    /// </summary>
    [Design]
    public int howMany;
    [Design]
    public string includedTags;
    [Design]
    public string excludedTags;

    public List<RoomFeatureDungeon> Query(DungeonRace race)
    {
      // Tags take priority: if either tag string is non-empty, the noun is ignored. A noun is
      // looked up as an exact library key, and a missing key yields an empty list rather than
      // null. A non-empty excluded string with an empty included string makes the empty tag the
      // starting tag for NarrowFeaturesBy.
      if (includedTags != "" || excludedTags != "")
      {
        List<string> included = includedTags.Split(',').ToList();
        List<string> excluded = excludedTags.Split(',').ToList();
        included = included.Select((string s) => s.Trim()).ToList();
        excluded = excluded.Select((string s) => s.Trim()).ToList();

        return race.NarrowFeaturesBy(included, excluded);
      }
      else if (noun != "" && race.library.ContainsKey(noun)) { return race.library[noun]; }
      else { return new List<RoomFeatureDungeon>(); }
    }

    public RoomFeatureDungeon PickOne(System.Random random, DungeonRace race)
    {
      List<RoomFeatureDungeon> features = Query(race);
      if (features.Count > 0)
      {
        return utility.ChooseOne(random, features);
      }
      else { return null; }
    }

    public int HowMany(System.Random random)
    {
      // A must above zero wins outright. Otherwise the count is 1, or a draw between min and max
      // when max exceeds min, and the chance roll can still reduce it to 0.
      if (must > 0) { return must; }
      int tempmax = 1;
      if (max > 0 && max > min) { tempmax = utility.RandomRange(random, min, max); }
      if (chance > 0 && utility.d100(random) >= chance) { tempmax = 0; }
      return tempmax;
    }

    /// <summary>
    /// Leaves every field at its default, with null strings and zero counts, until the serializer
    /// fills them.
    /// </summary>
    [ForSerializationOnly]
    Decorator() { }

    public Decorator(string _noun, int _chance, int _must = 0, int _min = 0, int _max = 0)
    {
      includedTags = "";
      excludedTags = "";

      // Only this constructor lowercases the noun, and Query matches nouns against library keys
      // exactly.
      noun = _noun.ToLower();
      chance = _chance;
      must = _must;
      min = _min;
      max = _max;
      howMany = -1;
    }
    public Decorator(string _includedTags, string _excludedTags, int _chance, int _must = 0, int _min = 0, int _max = 0)
    {
      includedTags = _includedTags;
      excludedTags = _excludedTags;

      noun = "";
      chance = _chance;
      must = _must;
      min = _min;
      max = _max;
    }

    public Decorator(string _noun)
    {
      noun = _noun;
      chance = 100;
      must = 1;
      min = 0;
      max = 0;

      includedTags = "";
      excludedTags = "";
    }

    public Decorator(string _includedTags, string _excludedTags)
    {
      noun = "";
      chance = 100;
      must = 1;
      min = 0;
      max = 0;

      includedTags = _includedTags;
      excludedTags = _excludedTags;
    }

    public override string ToString()
    {
      // For includedTags "spider-web,floor" and an empty excludedTags, this yields "Query:
      // +spider-web+floor; -".
      if (includedTags != "" || excludedTags != "") { return "Query: +" + includedTags.Replace(",", "+") + "; -" + excludedTags.Replace(",", "-"); }
      else if (noun != "") { return noun; }
      else { return "Unknown Decorator"; }
    }
  }
}
