/*
 * Maps a float relationship strength onto eleven named bands, from loathe to best friend. It
 * renders that band as text, tagged text, verb phrases and a progress fraction. The integer
 * constants set the band edges, and the Min/Max helpers turn them into inclusive integer ranges.
 * GetState picks the band for a value; GetMin, GetMax and GetProgressPercent place a value inside
 * its band. Saving writes value fields plus date ids, and loading runs Extract and then
 * FillReference to rebuild the dates.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
  public class Relationship : ISaveable
  {
    /// <summary>
    /// Outer edges for the two open-ended bands: LoatheMin and BestFriendMax return these, so
    /// GetMin and GetMax give finite numbers for GetProgressPercent.
    /// </summary>
    public const int InfinityLow = -100000;
    public const int InfinityHigh = 100000;

    /// <summary>
    /// Negative constants are the inclusive top of their band, so strength &lt;= Hate means Hate or
    /// worse. Positive ones are the inclusive bottom, so strength &gt;= GoodFriend means good
    /// friend or better. NoOpinion starts the band that runs from 0 to 24.
    /// </summary>
    public const int Loathe = -800;
    public const int Hate = -400;
    public const int Despise = -200;
    public const int Disapprove = -75;
    public const int Ambivalent = -5;
    public const int NoOpinion = 0;
    public const int Acquaintance = 25;
    public const int CasualFriend = 75;
    public const int GoodFriend = 225;
    public const int CloseFriend = 450;
    public const int BestFriend = 900;

    /// <summary>
    /// Ascending order used by the next-state lookups; it must follow the order of the thresholds,
    /// and a state missing from it is treated as not found.
    /// </summary>
    public static List<RelationshipState> RelationshipStateInOrder = new List<RelationshipState>()
    {
      RelationshipState.Loathe,
      RelationshipState.Hate,
      RelationshipState.Despise,
      RelationshipState.Disapprove,
      RelationshipState.Ambivalent,
      RelationshipState.NoOpinion,
      RelationshipState.Acquaintance,
      RelationshipState.CasualFriend,
      RelationshipState.GoodFriend,
      RelationshipState.CloseFriend,
      RelationshipState.BestFriend
    };

    /// <summary>
    /// Steps one band up. IndexOf gives -1 for a state not in the list, such as None, and the
    /// increment turns that into 0, so the result is Loathe. BestFriend has no successor and yields
    /// None.
    /// </summary>
    public static RelationshipState GetNextHighestRelationshipState(RelationshipState state)
    {
      int indexOf = RelationshipStateInOrder.IndexOf(state);
      indexOf++;
      if (indexOf >= RelationshipStateInOrder.Count)
        return RelationshipState.None;
      else
        return RelationshipStateInOrder[indexOf];
    }
    /// <summary>
    /// Steps one band down. Loathe yields None; an unlisted state gives -1, decremented to -2, so
    /// it also yields None.
    /// </summary>
    public static RelationshipState GetNextLowestRelationshipState(RelationshipState state)
    {
      int indexOf = RelationshipStateInOrder.IndexOf(state);
      indexOf--;
      if (indexOf < 0)
        return RelationshipState.None;
      else
        return RelationshipStateInOrder[indexOf];
    }

    

    public static Dictionary<TownSize, int> TownSizeFriendlinessBonus = new Dictionary<TownSize, int>()
    {
      { TownSize.Village, 10 },
      { TownSize.SmallTown, 7 },
      { TownSize.LargeTown, 4 },
      { TownSize.SmallCity, 2 },
      { TownSize.LargeCity, 0 },
    };
    public float proximity;
    public float strength;
    public bool romantic;
    public RelationshipType type;
    public WorldDate firstInteraction;
    public WorldDate lastInteraction;


    /// <summary>
    /// True for the Hate and Loathe bands, since Hate (-400) is the top of the Hate band: -400
    /// counts, -399 does not.
    /// </summary>
    public bool IsEnemy { get { return strength <= Hate; } }

    void Init()
    {
      romantic = false;
    }
    public Relationship()
    {
      Init();
    }
    public override string ToString()
    {
      return string.Format("Proximity: {0} {1}", proximity, NumberAndDescription(true));
    }

    /// <summary>
    /// Tagging uses its own cut-offs of -100 and 100 rather than the band edges. So -150
    /// (Disapprove) is tagged bad, and 100 (CasualFriend) is tagged good, or romance when romantic
    /// is set. Values strictly between -100 and 100 come back untagged.
    /// </summary>
    public string ScoreState(bool capitalize = false)
    {
      if (strength <= -100)
        return Tag.Bad(NumberAndDescription(capitalize));
      else if (strength >= 100)
      {
        if (romantic == true)
          return Tag.Romance(NumberAndDescription(capitalize));
        else
          return Tag.Good(NumberAndDescription(capitalize));
      }
      else
        return NumberAndDescription(capitalize);
    }
    /// <summary>
    /// The number printed is the float, but the description uses the value cast to int, which
    /// truncates toward zero. A strength of -0.5 therefore reads "-0.5 - no opinion", while
    /// GetState on the float gives Ambivalent.
    /// </summary>
    public string NumberAndDescription(bool capitalize = false)
    {
      return string.Format("{0} - {1}", strength, RelationshipScoreInText((int)strength, romantic, capitalize));
    }
    public string AsText(bool capitalize = false)
    {
      return RelationshipScoreInText((int)strength, romantic, capitalize);
    }

    /// <summary>
    /// Same span as GetState's Ambivalent band: above -75 and below 0, so -75 itself is Disapprove.
    /// </summary>
    public bool IsAmbivalent()
    {
      return strength > Disapprove && strength < NoOpinion;
    }
    public bool IsIndifferent()
    {
      return strength >= NoOpinion && strength < Acquaintance;
    }
    /// <summary>
    /// Unlike GetState, the friendship checks are cumulative lower bounds, so a best friend also
    /// passes IsAcquaintance and every check below it; test from the highest down to find the exact
    /// band.
    /// </summary>
    public bool IsAcquaintance()
    {
      return strength >= Acquaintance;
    }
    public bool IsCasualFriend()
    {
      return strength >= CasualFriend;
    }
    public bool IsGoodFriend()
    {
      return strength >= GoodFriend;
    }
    public bool IsCloseFriend()
    {
      return strength >= CloseFriend;
    }
    public bool IsBestFriend()
    {
      return strength >= BestFriend;
    }
    public bool IsFamily()
    {
      return type == RelationshipType.Spouse ||
        type == RelationshipType.Child ||
        type == RelationshipType.Parent ||
        type == RelationshipType.Sibling;
    }


    /// <summary>
    /// Each band's Min and Max form an inclusive integer range with no gap or overlap, because
    /// every Min is the previous Max plus one. For example, Hate runs from -799 to -400 and
    /// Acquaintance from 25 to 74.
    /// </summary>
    public static int LoatheMin()
    {
      return InfinityLow;
    }
    public static int LoatheMax()
    {
      return Loathe;
    }
    public static int HateMin()
    {
      return Loathe + 1;
    }
    public static int HateMax()
    {
      return Hate;
    }
    public static int DespiseMin()
    {
      return Hate + 1;
    }
    public static int DespiseMax()
    {
      return Despise;
    }
    public static int DisapproveMin()
    {
      return Despise + 1;
    }
    public static int DisapproveMax()
    {
      return Disapprove;
    }
    public static int AmbivalentMin()
    {
      return Disapprove + 1;
    }
    public static int AmbivalentMax()
    {
      return NoOpinion - 1;
    }
    public static int IndifferentMin()
    {
      return NoOpinion;
    }
    public static int IndifferentMax()
    {
      return Acquaintance - 1;
    }
    public static int AcquaintanceMin()
    {
      return Acquaintance;
    }
    public static int AcquaintanceMax()
    {
      return CasualFriend - 1;
    }
    public static int CasualFriendMin()
    {
      return CasualFriend;
    }
    public static int CasualFriendMax()
    {
      return GoodFriend - 1;
    }
    public static int GoodFriendMin()
    {
      return GoodFriend;
    }
    public static int GoodFriendMax()
    {
      return CloseFriend - 1;
    }
    public static int CloseFriendMin()
    {
      return CloseFriend;
    }
    public static int CloseFriendMax()
    {
      return BestFriend - 1;
    }
    public static int BestFriendMin()
    {
      return BestFriend;
    }
    public static int BestFriendMax()
    {
      return InfinityHigh;
    }
    /// <summary>
    /// Takes an int score, so callers pass a truncated strength; the band comes from GetState and
    /// the switch picks its word.
    /// </summary>
    public static string RelationshipScoreInText(int score, bool romantic = false, bool capitalize = false)
    {
      RelationshipState state = GetState(score);

      string text = "";
      if (romantic == false)
      {
        switch (state)
        {
          case RelationshipState.Loathe:
            text = "loathe";
            break;
          case RelationshipState.Hate:
            text = "hate";
            break;
          case RelationshipState.Despise:
            text = "despise";
            break;
          case RelationshipState.Disapprove:
            text = "disapprove";
            break;
          case RelationshipState.Ambivalent:
            text = "ambivalent";
            break;

          case RelationshipState.NoOpinion:
            text = "no opinion";
            break;
          case RelationshipState.Acquaintance:
            text = "acquaintance";
            break;
          case RelationshipState.CasualFriend:
            text = "casual friend";
            break;
          case RelationshipState.GoodFriend:
            text = "good friend";
            break;
          case RelationshipState.CloseFriend:
            text = "close friend";
            break;
          case RelationshipState.BestFriend:
            text = "best friend";
            break;

          default:
            text = "ambivalent";
            break;
        }
      }
      else
      {
        // Romantic wording exists only for Acquaintance and above; every band below 25, hostile
        // ones included, falls to the default and reads indifferent.
        switch (state)
        {
          case RelationshipState.Acquaintance:
            text = "interested";
            break;
          case RelationshipState.CasualFriend:
            text = "affection";
            break;
          case RelationshipState.GoodFriend:
            text = "infatuation";
            break;
          case RelationshipState.CloseFriend:
            text = "love";
            break;
          case RelationshipState.BestFriend:
            text = "adore";
            break;
          default:
            text = "indifferent";
            break;
        }
      }

      if (capitalize == true)
        text = text.Capitalize();

      return text;
    }
    /// <summary>
    /// Same bands and romantic split as RelationshipScoreInText, but each result is a verb phrase
    /// meant to follow a subject, as in "they are close friends with".
    /// </summary>
    public static string RelationshipScoreAsVerbPhrase(int score, bool romantic = false, bool capitalize = false)
    {
      RelationshipState state = GetState(score);

      string text = "";
      if (romantic == false)
      {
        switch (state)
        {
          case RelationshipState.Loathe:
            text = "loathe";
            break;
          case RelationshipState.Hate:
            text = "hate";
            break;
          case RelationshipState.Despise:
            text = "despise";
            break;
          case RelationshipState.Disapprove:
            text = "disapprove of";
            break;
          case RelationshipState.Ambivalent:
            text = "are ambivalent about";
            break;

          case RelationshipState.NoOpinion:
            text = "have no opinion of";
            break;
          case RelationshipState.Acquaintance:
            text = "are acquaintances of";
            break;
          case RelationshipState.CasualFriend:
            text = "are casual friends of";
            break;
          case RelationshipState.GoodFriend:
            text = "are good friends with";
            break;
          case RelationshipState.CloseFriend:
            text = "are close friends with";
            break;
          case RelationshipState.BestFriend:
            text = "are best friends with";
            break;

          default:
            text = "are ambivalent about";
            break;
        }
      }
      else
      {
        switch (state)
        {
          case RelationshipState.Acquaintance:
            text = "are interested in";
            break;
          case RelationshipState.CasualFriend:
            text = "feel affectionate towards";
            break;
          case RelationshipState.GoodFriend:
            text = "are infatuated with";
            break;
          case RelationshipState.CloseFriend:
            text = "are in love with";
            break;
          case RelationshipState.BestFriend:
            text = "adore";
            break;
          default:
            text = "are indifferent about";
            break;
        }
      }

      if (capitalize == true)
        text = text.Capitalize();

      return text;
    }

    /// <summary>
    /// Uses this instance's float strength without truncation, so for values between -1 and 0 it
    /// can differ from the text helpers.
    /// </summary>
    public RelationshipState GetState()
    {
      return GetState(strength);
    }
    public static RelationshipState GetState(float strength)
    {
      // The bands below are compared against the edge constants, leaving no gap between them, so a
      // fractional strength such as -0.5 or 24.5 falls into the band it lies in.
      if (strength <= LoatheMax())
        return RelationshipState.Loathe;
      else if (strength <= HateMax())
        return RelationshipState.Hate;
      else if (strength <= DespiseMax())
        return RelationshipState.Despise;
      else if (strength <= DisapproveMax())
        return RelationshipState.Disapprove;
      else if (strength < IndifferentMin())
        return RelationshipState.Ambivalent;
      else if (strength < AcquaintanceMin())
        return RelationshipState.NoOpinion;
      else if (strength < CasualFriendMin())
        return RelationshipState.Acquaintance;
      else if (strength < GoodFriendMin())
        return RelationshipState.CasualFriend;
      else if (strength < CloseFriendMin())
        return RelationshipState.GoodFriend;
      else if (strength < BestFriendMin())
        return RelationshipState.CloseFriend;
      else if (strength >= BestFriendMin())
        return RelationshipState.BestFriend;
      else
        return RelationshipState.Ambivalent;
    }
    /// <summary>
    /// Lower edge of a band as a float. Loathe reports -100000, and a state outside the eleven,
    /// such as None, gets 0.
    /// </summary>
    public static float GetMin(RelationshipState state)
    {
      switch (state)
      {
        case RelationshipState.Loathe:
          return LoatheMin();
        case RelationshipState.Hate:
          return HateMin();
        case RelationshipState.Despise:
          return DespiseMin();
        case RelationshipState.Disapprove:
          return DisapproveMin();
        case RelationshipState.Ambivalent:
          return AmbivalentMin();

        case RelationshipState.NoOpinion:
          return IndifferentMin();
        case RelationshipState.Acquaintance:
          return AcquaintanceMin();
        case RelationshipState.CasualFriend:
          return CasualFriendMin();
        case RelationshipState.GoodFriend:
          return GoodFriendMin();
        case RelationshipState.CloseFriend:
          return CloseFriendMin();
        case RelationshipState.BestFriend:
          return BestFriendMin();

        default:
          return 0;
      }
    }
    public static float GetMax(RelationshipState state)
    {
      switch (state)
      {
        case RelationshipState.Loathe:
          return LoatheMax();
        case RelationshipState.Hate:
          return HateMax();
        case RelationshipState.Despise:
          return DespiseMax();
        case RelationshipState.Disapprove:
          return DisapproveMax();
        case RelationshipState.Ambivalent:
          return AmbivalentMax();

        case RelationshipState.NoOpinion:
          return IndifferentMax();
        case RelationshipState.Acquaintance:
          return AcquaintanceMax();
        case RelationshipState.CasualFriend:
          return CasualFriendMax();
        case RelationshipState.GoodFriend:
          return GoodFriendMax();
        case RelationshipState.CloseFriend:
          return CloseFriendMax();
        case RelationshipState.BestFriend:
          return BestFriendMax();

        default:
          return 0;
      }
    }
    /// <summary>
    /// Fraction of the way through the current band. Strength 100 lies in CasualFriend (75 to 224),
    /// giving (100 - 75) / (224 - 75) = 25 / 149, about 0.17. Strength -900 in Loathe gives (-900 +
    /// 100000) / (-800 + 100000), about 0.999.
    /// </summary>
    public float GetProgressPercent()
    {
      RelationshipState state = GetState();

      float min = GetMin(state);
      float max = GetMax(state);
      return (strength - min) / (max - min);
    }
    #region Save Data
    /// <summary>
    /// An object already in visitedObjects returns its recorded id instead of a new row, so a
    /// relationship reached from several places is written once per save.
    /// </summary>
    public virtual ulong CreateDataRow()
    {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      // The row's id is assigned in the DataRow constructor, so it exists before SaveRow and the
      // nested date saves run.
      DataRow row = new DataRow();
      GameSaveSystem.SaveRow(row, this);

      // A null date becomes id 0 through the null-conditional and the coalesce.
      row.firstInteractionID = (firstInteraction as ISaveable)?.CreateDataRow() ?? 0;
      row.lastInteractionID = (lastInteraction as ISaveable)?.CreateDataRow() ?? 0;

      // The enum is stored as its int value, so reordering RelationshipType members changes how
      // saved rows load.
      row.type = (int)this.type;
      row.proximity = this.proximity;
      row.strength = this.strength;
      row.romantic = this.romantic;
      return row.id;
    }
    /// <summary>
    /// Second loading pass: Extract restores only the value fields, so both dates stay null until
    /// this call resolves the saved ids through GetById; row must be this class's DataRow.
    /// </summary>
    public virtual void FillReference(BaseDataRow row)
    {
      DataRow checkRow = row as DataRow;

      this.firstInteraction = GameSaveSystem.GetById(checkRow.firstInteractionID) as WorldDate;
      this.lastInteraction = GameSaveSystem.GetById(checkRow.lastInteractionID) as WorldDate;
    }
    public class DataRow : BaseDataRow
    {
      public ulong firstInteractionID;
      public ulong lastInteractionID;

      public float proximity;
      public float strength;
      public bool romantic;
      public int type;

      public DataRow()
      {
        id = GameSaveSystem.GetNextId();
        // rowType is the nested type's full name, Archmage.Relationship+DataRow, so renaming the
        // class or namespace changes the string written to saved rows.
        rowType = typeof(DataRow).ToString();
      }

      /// <summary>
      /// The constructor's Init runs before the initializer, so the stored romantic flag overwrites
      /// the default false.
      /// </summary>
      public override ISaveable Extract()
      {
        return new Relationship()
        {
          type = (RelationshipType)this.type,
          proximity = this.proximity,
          strength = this.strength,
          romantic = this.romantic
        };
      }
    }
    #endregion
  }
}
