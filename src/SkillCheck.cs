/*
 * Runs d20 skill checks for narrative events and packages the outcome for display. Perform sums
 * the roll with stat values and modifiers, classifies the total against the difficulty, grants
 * stat experience on success unless suppressed, and returns a SkillTestResult. That result stores
 * the numbers, builds the label and value lines for the card, and ranks the total into a tier.
 */
using Archmage.Combat;
using Archmage.Stats;
using Defiance;
using Defiance.SaveSystem;
using static Archmage.DeveloperTools;

namespace Archmage;

/// <summary>
/// Construct a new skill check and use it in narrative. Includes global modifiers from the extra skill, so if the
/// primary skill matters, you'll need to consider that when making your base modifier.
/// </summary>
public class SkillCheck
{
    [Design] public Stat stat;
    /// <summary>
    /// Compared against the total as a float, but the result object receives it cast to int, so
    /// 12.7 shows as 12.
    /// </summary>
    [Design] public float difficulty;
    [Design] public float baseModifier;
    [Design] public bool suppressSkillUp;
    [Design] public bool showSkillCheck = true;
    /// <summary>
    /// GetCardImage prefers this over the stat's default image whenever it is not empty.
    /// </summary>
    [Design] public string cardImageOverride;

    public SkillCheck(Stat skill, float difficulty, float baseModifier, bool suppressSkillUp = false)
    {
        stat = skill;
        this.difficulty = difficulty;
        this.baseModifier = baseModifier;
        this.suppressSkillUp = suppressSkillUp;
    }

    public SkillTestResult Perform()
    {
        return Perform(Game.Instance.player, utility.d20());
    }

    public SkillTestResult Perform(int d20Value)
    {
        return Perform(Game.Instance.player, d20Value);
    }
        
    /// <summary>
    /// Because modifier subtracts skill, skill cancels out of total: roll 12, baseModifier 2, a
    /// GetAmount value of 5 and skill 3 give modifier 4 and total 12 + StatDefaultUntrained + 3 +
    /// 4, the same as 12 + StatDefaultUntrained + 2 + 5. primaryStatValue is added only when the
    /// checked stat is not its own primary stat.
    /// </summary>
    public SkillTestResult Perform(Character character, int d20Value)
    {
        Stat primaryStat = StatsManager.GetPrimaryStat(stat);
        int primaryStatValue = (int) character.GetRawStatValue(primaryStat);
        int roll = GetRoll(d20Value);
        StatData statData = Combat.Stats.Find(stat);
        // consider things that aren't just from character stats and skills.
        // can't use GetCurrentStatValue due to floating point weirdness
        int armorAmount = statData.GetPlayerArmorAmount();
        int skill = (int) character.GetRawStatValue(stat) + armorAmount;
        // The stat amount is read for Game.Instance.player even when Perform is called for another
        // character.
        int modifier = (int)baseModifier + statData.GetAmount(null, Game.Instance.player, Game.Instance.player.GetOwnerContext()) - skill;
        int total = roll;
        total += Constants.StatDefaultUntrained;
        total += skill;
        total += modifier;

        if (primaryStat != stat)
        {
            total += primaryStatValue;
        }

        TestResult result = DetermineResult(roll, total);

        if (result.IsOneOf(TestResult.Success, TestResult.SuccessCritical) && !suppressSkillUp)
        {
            character.GetStats().AddStatExp(stat, 1);
        }
            
        return new SkillTestResult(result,stat, primaryStat, roll, modifier, skill, primaryStatValue, total, (int)difficulty);
    }
        
    public string GetCardImage()
    {
        if (!cardImageOverride.IsEmpty())
        {
            return cardImageOverride;
        }
            
        return EventCardManager.SkillImage(stat);
    }

    private int GetRoll(int d20Value)
    {
        // With the developer override on, a set D20Value replaces the roll and a null one keeps
        // the rolled value.
        if (DevPlayer.D20.isOverridingSkillChecks)
        {
            return DevPlayer.D20.D20Value ?? d20Value;
        }
        return d20Value;
    }
        
    private TestResult DetermineResult(int roll, int skillCheck)
    {
        // Order settles edge cases: a natural 1 fails critically whatever the total, and the
        // difficulty check runs before the natural 20, so with difficulty 15 a roll of 20 and
        // total 14 is a plain Fail while total 15 is SuccessCritical.
        if (roll == 1)
        {
            return TestResult.FailCritical;
        }
            
        if (skillCheck < difficulty)
        {
            return TestResult.Fail;
        }
            
        if (roll == 20)
        {
            return TestResult.SuccessCritical;
        }

        return TestResult.Success;
    }
}

public class SkillTestResult
{
    public TestResult testResult;
    public TestResult tier;
    public string resultString;
    public string resultLabels;
    public int roll;
    public int modifier;
    public int skill;
    public int primaryStatValue;
    public int total;
    public int difficulty;

    public string DisplayDifficulty => $"Difficulty: {difficulty}";
        
    public bool Success => testResult.IsOneOf(TestResult.Success, TestResult.SuccessCritical);
    public bool Fail => testResult.IsOneOf(TestResult.Fail, TestResult.FailCritical);
    public bool CritSuccess => testResult == TestResult.SuccessCritical;
    public bool CritFail => testResult == TestResult.FailCritical;
        
    public SkillTestResult()
    {
    }

    public SkillTestResult(TestResult testResult, Stat stat, Stat primaryStat, int roll, int modifier, int skill, int primaryStatValue, int total, int difficulty)
    {
        this.testResult = testResult;
        this.roll = roll;
        this.modifier = modifier;
        this.skill = skill;
        this.primaryStatValue = primaryStatValue;
        this.total = total;
        this.difficulty = difficulty;

            
        if (stat != primaryStat)
        {
            this.resultString = $"{skill}\n{primaryStatValue}\n{modifier}\n{roll}";
            this.resultLabels = $"{stat} Skill:\n{primaryStat}:\nModifiers:\nRoll:";
        }
        else
        {
            this.resultString = $"{skill}\n{modifier}\n{roll}";
            this.resultLabels = $"{stat} Skill:\nModifiers:\nRoll:";
        }

        // A natural 20 adds 20 to the compared value, then each later threshold overwrites the
        // earlier tier; with difficulty 10 and total 30, 30 clears 25 for SuccessTier2 but not 45.
        var checkForTier = total;

        if (roll == 1)
        {
            tier = TestResult.Fail1;
            return;
        }

        if (roll == 20)
        {
            checkForTier += 20;
        }

        // A Fail can still end in a success tier when a natural 20 lifts the compared value: total
        // 8 against difficulty 15 with roll 20 compares 28, giving SuccessTier1.
        if (testResult == TestResult.Fail)
        {
            tier = TestResult.Fail2;
        }

        if (checkForTier >= difficulty)
        {
            tier = TestResult.SuccessTier1;
        }

        if (checkForTier >= difficulty + 15)
        {
            tier = TestResult.SuccessTier2;
        }

        if (checkForTier >= difficulty + 35)
        {
            tier = TestResult.SuccessTier3;
        }

        if (checkForTier >= difficulty + 55)
        {
            tier = TestResult.SuccessTier4;
        }

        if (checkForTier >= difficulty + 75)
        {
            tier = TestResult.SuccessTier5;
        }
    }

    public void Refresh()
    {
        // Rewrites the value lines in the three-line form; resultLabels is left as it was.
        resultString = $"{skill}\n{modifier}\n{roll}";
    }
}
