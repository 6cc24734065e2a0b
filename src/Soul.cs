using Defiance;
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
  /// <summary>
  /// Four virtue and vice pairs are scored from zero up. Tiers derived from these scores drive
  /// resistance, skill bonuses, birthday drift and how compatible two souls are.
  /// </summary>
  public class Soul
  {
    #region Defined Fields
    [DesignAttribute]
    public static int originalSinPercentage = 20;
    [DesignAttribute]
    public static int minimumIncreaseAmountForVice = 2;
    [DesignAttribute]
    public static int deceptionStealthBonus = 5;
    [DesignAttribute]
    public static int pridePerformanceBonus = 5;

    [DesignAttribute]
    public static int significantPrideRelationshipModifier = 40;

    #region SkillChecks
    [DesignAttribute]
    protected int littleTierThreshold = 200;
    [DesignAttribute]
    protected int moderateTierThreshold = 600;
    [DesignAttribute]
    protected int significantTierThreshold = 1200;
    [DesignAttribute]
    protected int abundantTierThreshold = 2000;
    #endregion

    #region Effects
    [DesignAttribute]
    public static Range tinyRange = new Range(1f, 2f);

    [DesignAttribute]
    public static Range smallRange = new Range(2f, 4f);

    [DesignAttribute]
    public static Range mediumRange = new Range(4f, 6f);

    [DesignAttribute]
    public static Range largeRange = new Range(6f, 9f);

    [DesignAttribute]
    public static Range hugeRange = new Range(10f, 15f);
    #endregion

    #region Joints
    [DesignAttribute]
    public static int baseMaximumSoulCompatability = 20;
    [DesignAttribute]
    public static int baseMinimumSoulCompatability = -20;
    private static int smallSoulDifference = 1;
    private static int LargeSoulDifference = 3;
    #endregion

    #region Tiers
    [DesignAttribute]
    public static int maximumEthicAffinity = 20;
    [DesignAttribute]
    public static int ethicAffinityDecreasePerTier = -10;
    [DesignAttribute]
    private static SoulTier maxTierForNonReligiousActions = SoulTier.Moderate;
    [DesignAttribute]
    private static int littleTierResistance = 10;
    [DesignAttribute]
    private static int moderateTierResistance = 30;
    [DesignAttribute]
    private static int significantTierResistance = 50;
    [DesignAttribute]
    private static int abundantTierResistance = 80;
    #endregion

    /// <summary>
    /// Mapped both ways, so every ethic finds its opposite in one lookup.
    /// </summary>
    public static Dictionary<Ethic, Ethic> pairs = new Dictionary<Ethic, Ethic>()
    {
      { Ethic.Agape, Ethic.Wrath},
      { Ethic.Humility, Ethic.Pride},
      { Ethic.Sacrifice, Ethic.Desire},
      { Ethic.Truth, Ethic.Deception},
      { Ethic.Deception, Ethic.Truth},
      { Ethic.Desire, Ethic.Sacrifice},
      { Ethic.Pride, Ethic.Humility},
      { Ethic.Wrath, Ethic.Agape},
    };
    #endregion

    #region Starting Fields
    /**
     * Exists to detect infractions of soul tiers for various ethics and make the player pay for it.
     * Positive effects are as a result of the composition as a whole rather than of a single facet,
     * so they are examined differently.
   */
    protected Dictionary<Ethic, int> values = new Dictionary<Ethic, int>()
    {
      { Ethic.Agape, 0},
      { Ethic.Wrath, 0},
      { Ethic.Truth, 0},
      { Ethic.Deception, 0},
      { Ethic.Humility, 0},
      { Ethic.Pride, 0},
      { Ethic.Sacrifice, 0},
      { Ethic.Desire, 0},
    };
    private Dictionary<Stat, int> staffBuff = new Dictionary<Stat, int>();
    #endregion
    #region Modifying Values
    /**
     * The size determines static ranges that provide random values
     * 1 - 2, 2 - 4, 4 - 6, 6 - 9, 10 - 15
    */
    public virtual bool Affect(Ethic ethic, SoulEffect size)
    {
      if (ResistsChange(ethic))
        return false;
      int change = CalculateChange(size);

      return AffectChange(ethic, change);
    }
    public virtual bool AffectWithoutResistances(Ethic ethic, SoulEffect size)
    {
      int change = CalculateChange(size);
      return AffectWithoutResistances(ethic, change);
    }
    public virtual bool AffectWithoutResistances(Ethic ethic, int amount)
    {
      return AffectChange(ethic, amount);
    }

    /// <summary>
    /// Scores never go below zero. A reduction applied to a score already at zero reports false,
    /// meaning nothing changed.
    /// </summary>
    private bool AffectChange(Ethic ethic, int amount)
    {
      int checkValue = values[ethic];
      // The bonus is applied before the zero check, so a subclass bonus can turn a negative change
      // into a positive one.
      amount = AddBonus(ethic, amount);

      if (checkValue == 0 && amount <= 0)
        return false;

      int add = checkValue + amount;
      // The result is clamped at zero. For example, 3 plus -6 stores 0 and still returns true.
      values[ethic] = Math.Max(0, add);
      return true;
    }
    protected virtual int AddBonus(Ethic ethic, int changeAmount)
    {
      return changeAmount;
    }

    protected int CalculateChange(SoulEffect size)
    {
      // Increases and decreases of the same size share one range. The sign is not set here, so the
      // result is never negative.
      Range changeRange =
        size == SoulEffect.TinyIncrease ? tinyRange :
        size == SoulEffect.TinyDecrease ? tinyRange :
        size == SoulEffect.SmallIncrease ? smallRange :
        size == SoulEffect.SmallDecrease ? smallRange :
        size == SoulEffect.MediumIncrease ? mediumRange :
        size == SoulEffect.MediumDecrease ? mediumRange :
        size == SoulEffect.LargeIncrease ? largeRange :
        size == SoulEffect.LargeDecrease ? largeRange :
        size == SoulEffect.HugeIncrease ? hugeRange :
        size == SoulEffect.HugeDecrease ? hugeRange
        : null;
      if (changeRange == null)
      {
        DLogger.Error(444, string.Format("Theoretically unreachable code reached, something has gone wrong while trying to calculate the change to the soul. {0}: {1}", typeof(SoulEffect).ToString(), size));
        // An empty range makes an unknown size produce a change of 0 rather than throwing.
        changeRange = new Range(0, 0);
      }
      return changeRange.GetRandomInt(utility.random);
    }

    /**
     * Character gains Exp to all Ethics after fighting and defeating boss, to push towards Power Item choice.
     * Not called by Character class.
     */
    public static void AddExpToAllEthicsTest(int amount)
    {
      Soul soul = Game.Instance.player.soul;
      foreach (Ethic ethic in soul.values.Keys.ToList())
      {
        // Every ethic gets a fixed 200, the Little threshold, no matter what amount is passed in.
        soul.AffectWithoutResistances(ethic, 200);
      }
    }
    /**
     * If we're about to affect the soul in a useful way, should it resist that influence?
     * i.e. moderate levels of wrath wouldn't allow positive actions.
    */
    protected bool ResistsChange(Ethic ethic)
    {
      // tier threshold philosophy is that you need to act virtuous to become virtuous
      // and virtuous builds cancel out vice
      if (IsVirtue(ethic) && isTierAboveEquals(ethic, maxTierForNonReligiousActions))
        return true;

      // Apart from the virtue cap above, resistance comes from the opposing ethic: a strong
      // opposite is more likely to block the change.
      Ethic pair = pairs[ethic];

      return CheckResistance(pair);
    }
    private bool CheckResistance(Ethic ethic)
    {
      // the greater the value, the greater the chance, the resistance passes
      int chance = utility.d100();
      SoulTier tier = GetSoulTier(ethic);

      // Passes when the d100 roll is at or below the tier's resistance. For example, Significant
      // (50) blocks about half of the attempts, and Low (0) blocks none, assuming rolls run from 1
      // to 100.
      return GetResistanceBasedOnTier(tier) >= chance;
    }

    protected int GetResistanceBasedOnTier(SoulTier tier)
    {
      switch (tier)
      {
        case SoulTier.Abundant:
          return abundantTierResistance;
        case SoulTier.Significant:
          return significantTierResistance;
        case SoulTier.Moderate:
          return moderateTierResistance;
        case SoulTier.Little:
          return littleTierResistance;
        default:
          return 0;
      }
    }
    #endregion

    #region Utilities
    protected bool IsVice(Ethic ethic)
    {
      return !IsVirtue(ethic);
    }
    protected bool IsVirtue(Ethic ethic)
    {
      switch (ethic)
      {
        case Ethic.Agape:
        case Ethic.Truth:
        case Ethic.Humility:
        case Ethic.Sacrifice:
          // return instead of bool member variables because they never change at runtime,
          // and so the memory space isn't well spent. Make it a function instead.
          return true;
        default:
          return false;
      }
    }

    protected SoulTier GetSoulTier(Ethic ethic)
    {
      // only when you've met the minimum amount should you get bonuses/pay penalties
      if (HasMetAbundantTierRequirements(ethic))
        return SoulTier.Abundant;


      int value = values[ethic];
      // The thresholds are checked from highest to lowest, so the first one reached decides the
      // tier. For example, 700 is Moderate.
      if (value >= significantTierThreshold)
        return SoulTier.Significant;
      else if (value >= moderateTierThreshold)
        return SoulTier.Moderate;
      else if (value >= littleTierThreshold)
        return SoulTier.Little;
      return SoulTier.Low;
    }

    protected virtual bool HasMetAbundantTierRequirements(Ethic ethic)
    {
      return values[ethic] >= abundantTierThreshold;
    }

    /**
    * Used to detect if a minimum threshold has occured in an ethic.
    * Shadow's bonus should jump in after crossing a certain minimum threshold.
    * Ghost's penalty should jump in after crossing a certain minimum threshold.
    * ...etc.
    */
    public bool isTierAboveEquals(Ethic ethic, SoulTier tier)
    {
      if (GetSoulTier(ethic) >= tier)
        return true;
      return false;
    }
    public bool isTierBelowEquals(Ethic ethic, SoulTier tier)
    {
      if (GetSoulTier(ethic) <= tier)
        return true;
      return false;
    }
    /**
     * Soul produces positive and negative outcomes depending on where their values
     * rest compared to each other, and not on an area-by-area basis.
     */
    #endregion

    #region Gameplay
    public int CalculateSkillCheckModifier(Stat stat)
    {
      if (stat == Stat.Stealth)
        return deceptionStealthBonus * (int)GetSoulTier(Ethic.Deception);
      if (stat == Stat.Perform)
        return pridePerformanceBonus * (int)GetSoulTier(Ethic.Pride);
      return 0;
    }

    public void OnBirthday()
    {
      foreach (Ethic ethic in values.Keys.ToList())
      {
        // Virtues lose 20% each birthday and vices gain 20%, but always at least 2. Integer
        // division means that, for example, virtue 4 stays 4 and vice 4 grows to 6.
        if (IsVirtue(ethic))
          values[ethic] -= values[ethic] * originalSinPercentage / 100;
        else
        {
          // vices get a minimum increase on birthday
          int minimumIncrease = values[ethic] * originalSinPercentage / 100;
          minimumIncrease = Math.Max(minimumIncreaseAmountForVice, minimumIncrease);
          values[ethic] += minimumIncrease;
        }
      }
    }
    public int GetSoulCompatability(Soul other)
    {
      int rangeToDivideBy = baseMaximumSoulCompatability - baseMinimumSoulCompatability;

      // With the defaults, the range of 40 split over 8 ethics gives 5 per ethic, and integer
      // halving makes that ±2 for each match or mismatch.
      int effectPerTier = rangeToDivideBy / values.Count;
      int biggerGoodEffect = effectPerTier / 2;
      int biggerBadEffect = -(effectPerTier / 2);

      int compatability = 0;
      foreach (Ethic ethic in values.Keys)
      {
        SoulTier thisTier = this.GetSoulTier(ethic);
        int otherTier = (int)other.GetSoulTier(ethic);

        int difference = Math.Abs((int)thisTier - otherTier);
        // A tier gap of exactly 2 counts neither way. Gaps of 0–1 add 2 and gaps of 3 or more
        // subtract 2.
        if (difference >= LargeSoulDifference)
          compatability += biggerBadEffect;
        else if (difference <= smallSoulDifference)
          compatability += biggerGoodEffect;
      }

      // Only this soul's Pride is checked, so A compared with B can differ from B compared with A.
      if (isTierAboveEquals(Ethic.Pride, SoulTier.Significant))
        compatability -= significantPrideRelationshipModifier;

      return compatability;
    }
    #endregion
  }
}
