/*
 * Tracks one character's experience per stat through one ExpController per stat. Controllers are
 * created up front for every stat in Constants.allExpStats and on first request for any other
 * stat, and each School overload maps the school to its stat and forwards. Gains are applied at
 * once or summed in delayedAccrualExp until ApplyDelayedGains. Reward amounts come from a random
 * base scaled by the player's creativity, scholarship and buffs. DataRow saves current and
 * all-time experience per stat and rebuilds the controllers on load, and FillReference later
 * restores the owning character.
 */
using System.Collections.Generic;
using System.Linq;
using Archmage.Combat;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage;

public class StatExpManager : ISaveable
{
    public class DataRow : BaseDataRow
    {
        /// <summary>
        /// Save id of the owning character, or 0 when there is none.
        /// </summary>
        public ulong character;
        /// <summary>
        /// Parallel lists: index i of each value list belongs to statExpKeys[i].
        /// </summary>
        public List<Stat> statExpKeys = new List<Stat>();
        public List<float> statExpValues = new List<float>();
        public List<int> statExpTotalValues = new List<int>();

        public DataRow()
        {
            id = GameSaveSystem.GetNextId();
            rowType = typeof(DataRow).ToString();
        }

        /// <summary>
        /// Builds one controller per saved key and sets its current and all-time experience before
        /// recomputing its level and next-level requirement, so both reflect the loaded values. The
        /// character link is left for FillReference.
        /// </summary>
        public override ISaveable Extract()
        {
            var realObj = new StatExpManager();
            realObj.statExp = new Dictionary<Stat, ExpController>();

            for (int i = 0; i < statExpKeys.Count; i++)
            {
                var newExpController = new ExpController();
                newExpController.stat = statExpKeys[i];
                newExpController.Set(statExpValues[i]);
                newExpController.SetAllTime(GetExpTotalValue(i));
                newExpController.UpdateCurrentLevel();
                newExpController.UpdateNextLevelXPRequirement();
                realObj.statExp.Add(statExpKeys[i], newExpController);
            }

            return realObj;
        }


        /// <summary>
        /// Rows with no all-time entry at this index, including rows with no all-time list at all,
        /// fall back to the current value truncated to int, so 42.7 becomes 42.
        /// </summary>
        [ForBackwardsCompatabilityWith(0, 2, 5, "September 15, 2023")]
        private int GetExpTotalValue(int index)
        {
            if ((statExpTotalValues?.Count ?? 0) <= index)
            {
                return (int)statExpValues[index];
            }

            return statExpTotalValues[index];
        }
    }

    /// <summary>
    /// The serialization constructor leaves this unset, so Init or DataRow.Extract must fill it
    /// before any lookup.
    /// </summary>
    private Dictionary<Stat, ExpController> statExp;
    /// <summary>
    /// Pending gains per stat, summed by AddDelay and applied and cleared by ApplyDelayedGains.
    /// </summary>
    public Dictionary<Stat, float> delayedAccrualExp = new();

    private Character character; //The owner of this

    [ForSerializationOnly]
    public StatExpManager()
    {
    }

    public StatExpManager(Character character)
    {
        Init(character);
    }

    /// <summary>
    /// Replaces both dictionaries, which discards any earlier experience and pending gains.
    /// </summary>
    public void Init(Character character)
    {
        this.character = character;
        statExp = new Dictionary<Stat, ExpController>();
        delayedAccrualExp = new Dictionary<Stat, float>();

        foreach (var stat in Constants.allExpStats)
        {
            InitializeExpControllerForStat(stat);
        }
    }

    private void InitializeExpControllerForStat(Stat stat)
    {
        //First Initialization
        var newExpCon = new ExpController();
        newExpCon.stat = stat;
        newExpCon.UpdateNextLevelXPRequirement();
        statExp[stat] = newExpCon;
    }

    public float Get(Stat stat)
    {
        return GetExpController(stat).Get();
    }

    public float Get(School school)
    {
        Stat stat = Game.GetStatFromSchool(school);
        return Get(stat);
    }

    /// <summary>
    /// A missing stat gets a new controller that is stored, so later lookups return that same
    /// instance.
    /// </summary>
    public ExpController GetExpController(Stat stat)
    {
        if (statExp.TryGetValue(stat, out var expController))
        {
            return expController;
        }

        InitializeExpControllerForStat(stat);

        return statExp[stat];
    }

    public ExpController GetExpController(School school)
    {
        Stat stat = Game.GetStatFromSchool(school);
        return GetExpController(stat);
    }

    public int GetAllTime(Stat stat)
    {
        var expCon = GetExpController(stat);
        if (expCon != null)
            return expCon.GetAllTime();
        return 0;
    }

    public int GetAllTime(School school)
    {
        Stat stat = Game.GetStatFromSchool(school);
        return GetAllTime(stat);
    }

    /// <summary>
    /// Sums bonuses from active buffs that match the stat. XP-gain stat adjustments whose school
    /// maps to this stat count once per stack, and skill-experience adjustments for this stat or
    /// Stat.Any count once. Example: a buff with 2 stacks of 10 plus a skill bonus of 5 gives a
    /// multiplier of 25. The result is amount plus amount times multiplier.ToPercent(), truncated
    /// to an int even though the return type is float.
    /// </summary>
    float CalculateActualValueWithModifiers(Stat stat, float amount)
    {
        var multiplier = 0f;
        var floatedAmount = amount;

        foreach (var eachBuff in character.GetUpdateAllActiveBuffs())
        {
            if (!eachBuff.characterStatsAdjustments.IsEmpty())
            {
                foreach (var characterModifier in eachBuff.characterStatsAdjustments)
                {
                    var xpGainStat = characterModifier.Key as XPGainStat;
                    if (xpGainStat != null)
                    {
                        if (Game.GetStatFromSchool(xpGainStat.associatedSchool) == stat)
                        {
                            multiplier += eachBuff.stacks * characterModifier.Value;
                        }
                    }
                }
            }

            if (!eachBuff.skillExpAdjustments.IsEmpty())
            {
                foreach (var skillModifier in eachBuff.skillExpAdjustments)
                {
                    if (skillModifier.Key == stat || skillModifier.Key == Stat.Any)
                    {
                        multiplier += skillModifier.Value;
                    }
                }
            }
        }

        floatedAmount += amount * multiplier.ToPercent();
        return (int)floatedAmount;
    }

    public int GetXPRewardAmount(School school, MagicXPGainData xpData)
    {
        var creativity = (int)Game.Instance.player.GetTotalStatValue(Stat.Creativity);
        var studious = (int)Game.Instance.player.GetTotalStatValue(Stat.Scholarship);

        var baseAmount = utility.RandomRange(xpData.minimumXPGained, xpData.maximumXPGained);

        // creativity / 100 is integer division, so the bonus counts only whole hundreds:
        // creativity 250 counts as 2, and anything below 100 adds nothing. The same holds for
        // scholarship.
        var amountFromCreative = xpData.creativeBonus * (creativity / 100) * baseAmount;
        var amountFromStudious = xpData.studiousBonus * (studious / 100) * baseAmount;

        baseAmount += (int)amountFromCreative;
        baseAmount += (int)amountFromStudious;

        //Sum up any buffs and add their percentage bonus.
        baseAmount = (int)CalculateActualValueWithModifiers(Game.GetStatFromSchool(school), baseAmount);
        return baseAmount;
    }

    /// <summary>
    /// Returns the amount actually granted, after the random roll and all modifiers.
    /// </summary>
    public int Add(School school, MagicXPGainData xpData, bool suppressPopup = false)
    {
        var amount = GetXPRewardAmount(school, xpData);
        Add(school, amount, suppressPopup);
        return amount;
    }

    public void Add(Stat stat, float amount, bool suppressPopup = false)
    {
        GetExpController(stat).Add(amount, suppressPopup);
    }

    public void AddDelay(Stat stat, float amount)
    {
        delayedAccrualExp.AddAccumulate(stat, amount);
    }

    public void Add(School school, float amount, bool suppressPopup = false)
    {
        Stat stat = Game.GetStatFromSchool(school);
        Add(stat, amount, suppressPopup);
    }

    public void AddDelay(School school, float amount)
    {
        Stat stat = Game.GetStatFromSchool(school);
        AddDelay(stat, amount);
    }

    /// <summary>
    /// Each pending gain goes through its controller, which is created if needed, and then the
    /// whole queue is emptied.
    /// </summary>
    public void ApplyDelayedGains(bool suppressPopup = false)
    {
        foreach (var eachStat in delayedAccrualExp.Keys)
        {
            GetExpController(eachStat).Add(delayedAccrualExp[eachStat], suppressPopup);
        }

        delayedAccrualExp.Clear();
    }

    public void Spend(Stat stat, float amount)
    {
        GetExpController(stat).Spend(amount);
    }

    public void Spend(School school, float amount)
    {
        Stat stat = Game.GetStatFromSchool(school);
        Spend(stat, amount);
    }

    /// <summary>
    /// Returns the existing id when visitedObjects already holds this manager, so a manager reached
    /// again during one save is written only once.
    /// </summary>
    public virtual ulong CreateDataRow()
    {
        if (GameSaveSystem.visitedObjects.ContainsKey(this))
        {
            return GameSaveSystem.visitedObjects[this];
        }

        var saveRow = new DataRow();
        GameSaveSystem.SaveRow(saveRow, this);
        saveRow.character = character?.CreateDataRow() ?? 0;
        saveRow.statExpKeys = statExp.Keys.ToList();
        foreach (var eachKey in saveRow.statExpKeys)
        {
            // Current and all-time values are appended in key order, which keeps the three lists
            // aligned by index.
            saveRow.statExpValues.Add(statExp[eachKey].Get());
            saveRow.statExpTotalValues.Add(statExp[eachKey].GetAllTime());
        }

        return saveRow.id;
    }

    /// <summary>
    /// Restores the owning character from its saved id, which Extract leaves unset; the row is
    /// expected to be a DataRow.
    /// </summary>
    public virtual void FillReference(BaseDataRow row)
    {
        var realRow = row as DataRow;
        character = GameSaveSystem.GetById(realRow.character) as Character;
    }
}
