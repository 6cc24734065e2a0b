/*
 * Indexes room features by tag for one dungeon race; library maps each tag to the features filed
 * under it. Subclass constructors fill it through Add, which also files every feature under "all"
 * and records the tags on the feature itself. The lookup methods pick from one tag, gather
 * features having any of several tags, or narrow to features carrying every listed tag.
 * Decorator.Query calls NarrowFeaturesBy or reads library directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;

using UnityEngine;

namespace Archmage
{
  public class DungeonRace
  {
    public string name;
    public DungeonRaceType type;
    public Dictionary<string, List<RoomFeatureDungeon>> library = new Dictionary<string, List<RoomFeatureDungeon>>();

    public RoomFeatureDungeon ChooseSomethingTagged(System.Random random, string tag)
    {
      // A missing tag is reported through DunGen.debug and yields null instead of throwing.
      if (library.ContainsKey(tag))
      {
        return utility.ChooseOne(random, library[tag]);
      }
      else
      {
        DunGen.debug.FailedToFindTagInLibrary(tag);
        return null;
      }
    }

    public RoomFeatureDungeon FindObject(string name)
    {
      // Returns the first match in dictionary enumeration order, or null if nothing matches. It
      // compares ExtractNameFromPrefab(), not feature.name, which Add overwrites with the primary
      // tag.
      foreach (List<RoomFeatureDungeon> list in library.Values)
      {
        foreach (RoomFeatureDungeon feature in list)
        {
          if (feature.ExtractNameFromPrefab() == name) { return feature; }
        }
      }
      return null;
    }

    public List<string> FindTagsOn(RoomFeatureDungeon feature)
    {
      List<string> foundTags = new List<string>();
      foreach (string entry in library.Keys)
      {
        // Membership uses List.Contains, so every tag whose list holds the feature is returned.
        if (library[entry].Contains(feature)) { foundTags.Add(entry); }
      }
      return foundTags;
    }

    public List<RoomFeatureDungeon> FindFeaturesWithTag(string tag)
    {
      List<RoomFeatureDungeon> features = new List<RoomFeatureDungeon>();
      // For a known tag this is the library's own list, not a copy, so changing it changes the
      // library.
      if (library.ContainsKey(tag)) { features = library[tag]; }
      return features;
    }

    public List<RoomFeatureDungeon> FindFeaturesWithAnyTags(List<string> tags)
    {
      List<RoomFeatureDungeon> features = new List<RoomFeatureDungeon>();

      foreach (string tag in tags)
      {
        foreach (RoomFeatureDungeon feature in FindFeaturesWithTag(tag))
        {
          // A feature filed under several of the tags appears once, in the order first met.
          if (!features.Contains(feature)) { features.Add(feature); }
        }
      }
      return features;
    }

    public List<RoomFeatureDungeon> FindFeaturesWithAnyTags(List<string> tags, List<string> excluded)
    {
      List<RoomFeatureDungeon> features = this.FindFeaturesWithAnyTags(tags);
      List<RoomFeatureDungeon> newFeatures = new List<RoomFeatureDungeon>();

      foreach (RoomFeatureDungeon feature in features)
      {
        List<string> mytags = this.FindTagsOn(feature);
        // The flag starts true and is cleared when the feature carries any excluded tag. Only
        // features that keep it true are returned.
        bool containsExcludedTags = true;
        foreach (string tag in excluded)
        {
          if (mytags.Contains(tag)) { containsExcludedTags = false; }
        }
        if (containsExcludedTags) { newFeatures.Add(feature); }
      }
      return newFeatures;
    }

    /// <summary>
    /// Finds features that have every tag from the list present
    /// </summary>
    public List<RoomFeatureDungeon> NarrowFeaturesBy(List<string> tags, List<string> excludedTags = null)
    {
      List<RoomFeatureDungeon> matches = new List<RoomFeatureDungeon>();
      // Candidates come only from the first tag's list, and First() throws on an empty tags list.
      // For tags "stain", "floor" and "dirt" in the goblin library, this starts from 23 stains and
      // keeps the 5 dirt floor stains.
      foreach (RoomFeatureDungeon preliminaryMatch in this.FindFeaturesWithTag(tags.First()))
      {
        bool isMatch = true;
        foreach (string tag in tags)
        {
          // A tag missing from the library only logs a warning and does not reject the candidate.
          if (library.ContainsKey(tag))
          {
            if (!library[tag].Contains(preliminaryMatch)) { isMatch = false; }
          }
          else { Debug.LogFormat("WARNING: {0} wasn't present in the library.", tag); }
        }
        // A null excludedTags is treated as empty, and excluded tags absent from the library are
        // ignored.
        foreach (string tag in excludedTags ?? new List<string>())
        {
          if (library.ContainsKey(tag))
          {
            if (library[tag].Contains(preliminaryMatch)) { isMatch = false; }
          }
        }

        if (isMatch) { matches.Add(preliminaryMatch); }
      }
      return matches;
    }

    protected void Add(string key, RoomFeatureDungeon feature, params string[] additionalKeys)
    {
      // Library lists are not deduplicated: adding the same feature twice under one key lists it
      // twice, while feature.tags stays unique.
      if (!library.ContainsKey(key)) { library.Add(key, new List<RoomFeatureDungeon>()); }
      library[key].Add(feature);

      // For each additional key, add the feature.
      foreach (string extraKey in additionalKeys) { Add(extraKey, feature); }

      if (!feature.tags.Contains(key)) { feature.tags.Add(key); }
      foreach (string extraKey in additionalKeys)
      {
        if (!feature.tags.Contains(extraKey)) { feature.tags.Add(extraKey); }
      }

      if (!feature.tags.Contains("all"))
      {
        Add("all", feature);
      }
      // The recursive calls above first set name to each extra key and to "all"; this last
      // assignment leaves the primary key. For Add("stain", f, "wall", "charcoal"), f ends up in
      // the stain, wall, charcoal and all lists, named "stain".
      feature.name = key;
    }
  }
}
