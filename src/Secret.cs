/*
 * Describes a character's hidden secret, picks one at random from the kinds that character
 * qualifies for, and saves and restores it. Generate tests every entry of the requirements table
 * against the character, chooses among the kinds that pass and sets a start date from the
 * character's adult years. Saving writes verb, noun, exposed and two date ids; loading runs
 * Extract for the values, then FillReference for the dates.
 */
using System;
using System.Collections.Generic;
using Defiance;
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
  public class Secret : ISaveable
  {
    /**
     * This is for secrets that the player will never learn, but that the character thinks about.
     */
    public enum Noun
    {
      cats,
      cupcakes,
      rope,
      spiders,
      conartist
    }
    public enum Verb
    {
      love,
      fear,
      was
    }

    public enum SecretType
    {
      AcceptedBribe,
      Affair,//" of the lady of the house has daily affairs with male servants" - Lady's Retainer
      DeathlyIll,
      DestroyedEvidence,
      FearOfDying,
      FearOfSpouseLeaving,
      GaveChildUpForAdoption,
      GivesMoneyToOtherFamily,
      HadChildWithOtherMan,
      LongLostSiblingOfPlayer,
      LovedOtherThanSpouse,
      Murdered,
      PlantedEvidence,
      Prostitute,
      ReoccurringNightmares,
      SmuggledSlaves,
      Wanted,
      WasNobleFamily,
      WorshipInDeathCult,
    }

    /// <summary>
    /// Eligibility test for each secret kind. Every kind needs an adult, and HadChildWithOtherMan
    /// and Prostitute also need a female character. A kind missing from this table is never
    /// generated.
    /// </summary>
    private static Dictionary<SecretType, Func<Character, bool>> requirements = new Dictionary<SecretType, Func<Character, bool>>()
    {
      {SecretType.WasNobleFamily, (c)=>c.IsAdult},
      {SecretType.LongLostSiblingOfPlayer, (c)=>c.IsAdult},
      {SecretType.DeathlyIll, (c)=>c.IsAdult},
      {SecretType.ReoccurringNightmares, (c)=>c.IsAdult},
      {SecretType.Wanted, (c)=>c.IsAdult},
      {SecretType.AcceptedBribe, (c)=>c.IsAdult},
      {SecretType.SmuggledSlaves, (c)=>c.IsAdult},
      {SecretType.Murdered, (c)=>c.IsAdult},
      {SecretType.GaveChildUpForAdoption, (c)=>c.IsAdult},
      {SecretType.Affair, (c)=>c.IsAdult},
      {SecretType.DestroyedEvidence, (c)=>c.IsAdult},
      {SecretType.PlantedEvidence, (c)=>c.IsAdult},
      {SecretType.WorshipInDeathCult, (c)=>c.IsAdult},
      {SecretType.GivesMoneyToOtherFamily, (c)=>c.IsAdult},
      {SecretType.LovedOtherThanSpouse, (c)=>c.IsAdult},
      {SecretType.FearOfDying, (c)=>c.IsAdult},
      {SecretType.FearOfSpouseLeaving, (c)=>c.IsAdult},
      {SecretType.HadChildWithOtherMan, (c)=>c.IsAdult && c.IsFemale},
      {SecretType.Prostitute, (c)=>c.IsFemale && c.IsAdult},
    };

    List<Character> impacted = new List<Character>();
    WorldDate startDate, endDate;
    Action CheckResolved;
    Location location;
    public SecretType type;

    public Verb verb;
    public Noun noun;
    public bool exposed = false;

    public Secret()
    {
    }
    public virtual string GetDescription()
    {
      return type.ToSpacedString();
    }
    /// <summary>
    /// Candidates are gathered in the table's enumeration order by calling each predicate on the
    /// character, so a character who is not an adult passes none and leaves the list empty.
    /// </summary>
    public static Secret Generate(System.Random random, Character character)
    {
      List<SecretType> possibleSecrets = new List<SecretType>();
      foreach (var kvp in requirements)
      {
        if (kvp.Value(character) == true)
        {
          possibleSecrets.Add(kvp.Key);
        }
      }
      return new Secret()
      {
        type = possibleSecrets.ChooseOne(random),
        startDate = character.GetRandomAdultDate(random),
      };
    }
    public override string ToString()
    {
      return string.Format("was a prostitute", verb.ToString(), noun.ToString());
    }

    #region Save Data
    /// <summary>
    /// An object already in visitedObjects returns its recorded id instead of writing again; null
    /// dates are stored as id 0 through the null-conditional and coalesce.
    /// </summary>
    public virtual ulong CreateDataRow()
    {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DataRow row = new DataRow();
      GameSaveSystem.SaveRow(row, this);

      row.verb = (int)this.verb;
      row.noun = (int)this.noun;
      row.exposed = this.exposed;

      row.startDate = (startDate as ISaveable)?.CreateDataRow() ?? 0;
      row.endDate = (endDate as ISaveable)?.CreateDataRow() ?? 0;

      return row.id;
    }
    /// <summary>
    /// Dates are null after Extract and are filled here from the saved ids through GetById; row
    /// must be this class's DataRow.
    /// </summary>
    public virtual void FillReference(BaseDataRow row)
    {
      DataRow checkRow = row as DataRow;
      this.startDate = GameSaveSystem.GetById(checkRow.startDate) as WorldDate;
      this.endDate = GameSaveSystem.GetById(checkRow.endDate) as WorldDate;
    }
    public class DataRow : BaseDataRow
    {
      public int verb;
      public int noun;
      public bool exposed;
      public ulong startDate;
      public ulong endDate;

      public DataRow()
      {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DataRow).ToString();
      }

      /// <summary>
      /// Restores the verb and noun enums from their stored ints, plus the exposed flag.
      /// </summary>
      public override ISaveable Extract()
      {
        return new Secret()
        {
          verb = (Verb)this.verb,
          noun = (Noun)this.noun,
          exposed = this.exposed
        };
      }
    }
    #endregion
  }
}
