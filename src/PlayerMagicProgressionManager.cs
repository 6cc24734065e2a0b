/*
 * Tracks which spells the player has unlocked and which school upgrades they hold, and plays out
 * level-up rewards as a queue of steps. AttemptLevelUp enqueues four actions: look up the next
 * unlock, then offer a minor upgrade, a spell and a major upgrade. LaunchNextLevelupNotification
 * runs one action at a time, guarded by waitForNotification, and each action or popup callback
 * must call StartNextStep to release the guard and start the next. The lookup step stores its
 * result in unlockData for the steps after it. PostLoadingStep rebuilds lockedSpells from config,
 * and that dictionary feeds the weighted random spell unlocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;

namespace Archmage
{
    [Serializable]
    public class PlayerMagicProgressionManager
    {
        /// <summary>
        /// Saved list of unlocked spell guids; PostLoadingStep skips these when it rebuilds
        /// lockedSpells.
        /// </summary>
        [UsedImplicitly]
        [SerializeField] public List<string> unlockedSpellsGuids = new List<string>();

        //Schoolname,
        [UsedImplicitly]
        [SerializeField] public SerializableDictionary<string, SerializableList<SchoolUpgradeStatus>> schoolUpgradeStatuses = new SerializableDictionary<string, SerializableList<SchoolUpgradeStatus>>();

        /// <summary>
        /// Keyed by spell guid and not saved, so it must be rebuilt by PostLoadingStep after each
        /// load.
        /// </summary>
        [NonSerialized]
        public Dictionary<string, ActivityUnlockedSpellData> lockedSpells = new Dictionary<string, ActivityUnlockedSpellData>();

        /// <summary>
        /// Written by the first queued step of AttemptLevelUp and read by the three steps after it.
        /// Because the queue is first-in first-out, a second level-up's lookup only overwrites it
        /// after the first level-up's steps have finished.
        /// </summary>
        [NonSerialized]
        private CumilativeLevelUnlockData unlockData;

        [NonSerialized]
        public Queue<Action> notificationsActions = new Queue<Action>() { };

        /// <summary>
        /// True from the moment a queued action starts until StartNextStep is called; while it is
        /// set, LaunchNextLevelupNotification does nothing.
        /// </summary>
        [NonSerialized]
        private bool waitForNotification = false;

        /// <summary>
        /// Must run after the saved data is loaded, because it depends on unlockedSpellsGuids being
        /// filled.
        /// </summary>
        public void PostLoadingStep()
        {
            //Create the total list of locked spells
            lockedSpells.Clear();

            foreach (SpellButtonUnlockData unlockSet in MagicProgressionConfig.Config.activityUnlockedSpells)
            {
                foreach (var spell in unlockSet.unlockSpells)
                {
                    if (unlockedSpellsGuids.Contains(spell.spellGuid)) continue;
                    // AddActivityLockedSpell ignores guids it already holds, so a spell listed in
                    // more than one set keeps the school and level of the first set.
                    AddActivityLockedSpell(unlockSet.unlockSpellSchool, unlockSet.unlockLevelRequisite, spell.spellGuid, spell.activityUnlockWeighting);
                }
            }

            return;
        }

        /// <summary>
        /// Nothing runs until LaunchNextLevelupNotification at the end. If an earlier level-up is
        /// still waiting on a popup, these four steps wait in the queue behind it.
        /// </summary>
        public void AttemptLevelUp(School spellSchool, int level, bool suppressPopup = false)
        {
            var school = spellSchool.ToString();

            // Makes sure the key exists so that schoolUpgradeStatuses[school] in the queued steps
            // can be read.
            if (!schoolUpgradeStatuses.ContainsKey(school))
            {
                schoolUpgradeStatuses.TryAdd(school, new SerializableList<SchoolUpgradeStatus>());
            }

            notificationsActions.Enqueue(() =>
            {
                // The lookup happens when the step runs, not when it is queued, so choices made
                // during an earlier level-up are already counted.
                unlockData = MagicProgressionConfig.Config.GetNextUnlock(spellSchool, level, unlockedSpellsGuids, schoolUpgradeStatuses[school].ToList());
                // This call synchronously dequeues and runs the next step from inside this one.
                StartNextStep();
            });

            notificationsActions.Enqueue(() =>
            {
                if (unlockData == null)
                {
                    StartNextStep();
                    return;
                }

                if (unlockData.minorUpgradeData == null)
                {
                    StartNextStep();
                    return;
                }

                // An empty buff guid means this level gives no minor upgrade, and the step passes
                // straight on.
                if (unlockData.minorUpgradeData.upgradeBuffGuid != "")
                {
                    if (suppressPopup)
                    {
                        MinorUpgradeSelected(unlockData.minorUpgradeData.upgradeBuffGuid, unlockData.minorUpgradeData.upgradeStacksAquired);
                        StartNextStep();
                    }
                    else
                    {
                        // The chain stalls until the popup invokes its close callback
                        // (StartNextStep); the selection callback applies the buff.
                        WindowMinorUpgradeLevelGainedNotificationPopup.Create(school, unlockData.minorUpgradeData.upgradeBuffGuid, unlockData.minorUpgradeData.upgradeStacksAquired, true, level,
                                                                              () => StartNextStep(), (buffGuid, stacksAdded) => MinorUpgradeSelected(buffGuid, stacksAdded));
                    }
                }
                else
                {
                    StartNextStep();
                }
            });

            notificationsActions.Enqueue(() =>
            {
                if (unlockData == null)
                {
                    StartNextStep();
                    return;
                }

                if (unlockData.unlockableSpellData != null)
                {
                    if (suppressPopup)
                    {
                        // With popups suppressed, the first spell in the set is taken;
                        // SpellSelected then returns the others to lockedSpells.
                        SpellSelected(unlockData.unlockableSpellData.unlockSpells.First().spellGuid, unlockData.unlockableSpellData);
                        StartNextStep();
                    }
                    else
                    {
                        WindowSpellUnlockedNotificationPopup.Create(unlockData.unlockableSpellData, () => StartNextStep(), (spellGuid, spellData) => SpellSelected(spellGuid, spellData));
                    }
                }
                else
                {
                    StartNextStep();
                }
            });

            notificationsActions.Enqueue(() =>
            {
                if (unlockData == null)
                {
                    StartNextStep();
                    return;
                }

                // The options come from a fresh GetNextUnlock call rather than from unlockData,
                // and ChooseMultiple narrows them to three. The popup is given those three wrapped
                // in schoolData.
                if (unlockData.unlockableMajorUpgradesData != null)
                {
                    //Get a list of 3 possible upgrades to unlock
                    var choice = Defiance.utility.ChooseMultiple<SchoolUpgradeStatus>(MagicProgressionConfig.Config.GetNextUnlock(spellSchool, level, unlockedSpellsGuids, schoolUpgradeStatuses[school].ToList()).unlockableMajorUpgradesData.upgradeUnlockDataList, 3);
                    var schoolData = new SchoolUpgradeUnlockData();
                    schoolData.unlockSpellSchool = school;
                    schoolData.upgradeUnlockDataList = choice;

                    if (suppressPopup)
                    {
                        // With popups suppressed, the first of the three choices is applied.
                        MajorUpgradeSelected(choice.First());
                        StartNextStep();
                    }
                    else
                    {
                        WindowMajorUpgradeUnlockedNotificationPopup.Create(schoolData, level, () => StartNextStep(), upgrade => MajorUpgradeSelected(upgrade));
                    }
                }
                else
                {
                    StartNextStep();
                }
            });

            LaunchNextLevelupNotification();
        }

        /// <summary>
        /// Adds the chosen spell to the unlocked list, notifies listeners, and puts every other
        /// spell from the same set into lockedSpells so activities can unlock it later.
        /// </summary>
        public void SpellSelected(string spellGuid, SpellButtonUnlockData spellData)
        {
            var magicProgression = Spells.GetPlayerMagicProgressionManager();
            magicProgression.unlockedSpellsGuids.Add(spellGuid);
            Spells.OnPlayerSpellsUpdated();
            
            foreach (var possibleSpell in spellData.unlockSpells)
            {
                if (possibleSpell.spellGuid != spellGuid)
                {
                    magicProgression.AddActivityLockedSpell(spellData.unlockSpellSchool, spellData.unlockLevelRequisite, possibleSpell.spellGuid, possibleSpell.activityUnlockWeighting);
                }
            }
        }
        public void MinorUpgradeSelected(string buffGuid, int stacksAdded)
        {
            var magicProgression = Spells.GetPlayerMagicProgressionManager();
            magicProgression.AddUpgradeBuff(buffGuid, stacksAdded);
        }
        /// <summary>
        /// Passes fromLevel = true, so the upgrade's levelsFromLevelProgression counter is raised.
        /// </summary>
        public void MajorUpgradeSelected(SchoolUpgradeStatus upgradeStatus)
        {
            var magicProgression = Spells.GetPlayerMagicProgressionManager();
            magicProgression.IncreaseUpgradeLevel(upgradeStatus, true);
        }

        /// <summary>
        /// Dequeues at most one action per call; the rest run as each action calls StartNextStep. A
        /// null entry is dropped without setting the guard.
        /// </summary>
        public void LaunchNextLevelupNotification()
        {
            if (notificationsActions.Count > 0)
            {
                if (waitForNotification)
                {
                    return;
                }
                var nextAction = notificationsActions.Dequeue();

                if (nextAction != null)
                {
                    waitForNotification = true;
                    nextAction.Invoke();
                }
            }
        }

        public void StartNextStep()
        {
            waitForNotification = false;
            LaunchNextLevelupNotification();
        }

        /// <summary>
        /// The first entry added for a guid wins; later calls with the same guid leave it
        /// unchanged.
        /// </summary>
        public void AddActivityLockedSpell(string unlockSpellSchool, int levelRequisite, string spellGuid, int unlockWeighting)
        {
            //If the spell is already in the locked list, don't add it again
            if (lockedSpells.ContainsKey(spellGuid)) return;
            
            var spellData = new ActivityUnlockedSpellData();
            spellData.unlockSpellSchool = unlockSpellSchool;
            spellData.unlockLevelRequisite = levelRequisite;
            spellData.spellGuid = spellGuid;
            spellData.activityUnlockWeighting = unlockWeighting;

            lockedSpells.Add(spellGuid, spellData);
        }

        public List<ActivityUnlockedSpellData> GetActivityLockedSpellsBySchool(string spellSchool)
        {
            var schoolSpells = new List<ActivityUnlockedSpellData>();

            foreach (var spellKvp in lockedSpells)
            {
                if (spellSchool == spellKvp.Value.unlockSpellSchool)
                {
                    schoolSpells.Add(spellKvp.Value);
                }
            }

            return schoolSpells;
        }

        /// <summary>
        /// Weighted pick from the locked spells of a school whose level requirement is at or below
        /// levelRequisite. With weights 2, 3 and 5 (total 10) and a roll of 4, the running totals
        /// are 2 and then 5, so the second spell is returned. With no candidates the total is 0,
        /// the loop never runs, and the result is null.
        /// </summary>
        public ActivityUnlockedSpellData GetRandomActivityLockedSpell(string spellSchool, int levelRequisite)
        {
            var schoolSpells = Spells.GetPlayerMagicProgressionManager().GetActivityLockedSpellsBySchool(spellSchool)
                .Where(spell => spell.unlockLevelRequisite <= levelRequisite).ToList();

            //Get a value between 0 and the total value of the elements of the list based on weighting
            var randomNumber = Defiance.utility.RandomRange(0, schoolSpells.Sum(x => x.activityUnlockWeighting));

            //get the number we're up to when counting down the weighted table
            //Will hit the total count
            var currentCount = 0;
            foreach (var schoolSpell in schoolSpells)
            {
                currentCount += schoolSpell.activityUnlockWeighting;

                if (currentCount >= randomNumber)
                {
                    return schoolSpell;
                }
            }

            return null;
        }

        /// <summary>
        /// Covers the minor upgrade data of every school in config, with no school filter.
        /// </summary>
        public List<Buff> GetAllMinorUpgradesBySchool()
        {
            return GetMinorUpgradeBuffs(MagicProgressionConfig.Config.schoolMinorUpgradesData);
        }

        public List<Buff> GetMinorUpgradesBySchool(string spellSchool)
        {
            var schoolUpgradeData = MagicProgressionConfig.Config.schoolMinorUpgradesData
                .Where(x => x.unlockSpellSchool == spellSchool).ToList();

            return GetMinorUpgradeBuffs(schoolUpgradeData);
        }

        /// <summary>
        /// Returns null for null or empty input; otherwise returns a list, possibly empty. Only the
        /// level-one buff (index 0) of each upgrade is looked up, and buffs the player does not
        /// have are left out.
        /// </summary>
        public List<Buff> GetMinorUpgradeBuffs(List<SchoolUpgradeUnlockData> schoolUpgradeData)
        {
            var buffs = new List<Buff>();

            if (schoolUpgradeData == null || schoolUpgradeData.Count <= 0)
            {
                return null;
            }

            foreach (var upgrade in schoolUpgradeData)
            {
                foreach (var upgradeStatus in upgrade.upgradeUnlockDataList)
                {
                    var upgradeBuff = Game.Instance.player.GetBuffByGuid(upgradeStatus.upgrade.buffGuidsPerLevel[0]);

                    if (upgradeBuff != null)
                    {
                        buffs.Add(upgradeBuff);
                    }
                }
            }

            return buffs;
        }

        /// <summary>
        /// Returns null and changes nothing when no spell qualifies. Otherwise it moves the spell
        /// from lockedSpells to unlockedSpellsGuids and notifies listeners.
        /// </summary>
        public ActivityUnlockedSpellData UnlockRandomSpellFoprSchool(string spellSchool, int levelRequisite)
        {
            var spellData = GetRandomActivityLockedSpell(spellSchool, levelRequisite);
            if (spellData == null) return null;
            lockedSpells.Remove(spellData.spellGuid);
            unlockedSpellsGuids.Add(spellData.spellGuid);
            Spells.OnPlayerSpellsUpdated();
            return spellData;
        }

        /// <summary>
        /// Expects the school key to exist already, as IncreaseUpgradeLevel ensures. It starts the
        /// upgrade at level 1 and grants one stack of its first-level buff.
        /// </summary>
        public void AddUpgrade(SchoolUpgradeStatus upgradeUnlockData)
        {
            upgradeUnlockData.currentLevel = 1;

            schoolUpgradeStatuses[upgradeUnlockData.school].Add(upgradeUnlockData);
            Spells.GetPlayerMagicProgressionManager().AddUpgradeBuff(upgradeUnlockData.upgrade.buffGuidsPerLevel[0], 1);
        }

        /// <summary>
        /// An upgrade not yet stored is added at level 1. A stored one at level 1 or 2 swaps its
        /// buff for the next level's: from level 1, buffGuidsPerLevel[0] is removed, the level
        /// becomes 2, and buffGuidsPerLevel[1] is added. At level 3 nothing changes apart from the
        /// counter.
        /// </summary>
        public void IncreaseUpgradeLevel(SchoolUpgradeStatus upgradeUnlockData, bool fromLevel)
        {
            if (!schoolUpgradeStatuses.ContainsKey(upgradeUnlockData.school))
            {
                schoolUpgradeStatuses.TryAdd(upgradeUnlockData.school, new SerializableList<SchoolUpgradeStatus>());
            }

            var upgrade = GetUpgradeStatus(upgradeUnlockData);

            // The counter is raised before the not-yet-stored branch, so an upgrade first gained
            // through a level-up is stored with the increment already applied.
            if (fromLevel)
            {
                // The stored status is the one the level-progression cap is checked against.
                (upgrade ?? upgradeUnlockData).levelsFromLevelProgression++;
            }

            if (upgrade == null)
            {
                AddUpgrade(upgradeUnlockData);
                return;
            }

            if (upgrade.currentLevel < 3 && upgrade.currentLevel >= 0)
            {
                RemoveUpgradeBuff(upgrade.upgrade.buffGuidsPerLevel[upgrade.currentLevel - 1]);
                upgrade.currentLevel++;
                AddUpgradeBuff(upgrade.upgrade.buffGuidsPerLevel[upgrade.currentLevel - 1], 1);
            }
        }

        /// <summary>
        /// Returns 0 both for a school with no entry and for an upgrade not held.
        /// </summary>
        public int GetUpgradeLevel(SchoolUpgradeStatus upgrade)
        {
            if (!schoolUpgradeStatuses.ContainsKey(upgrade.school))
            {
                return 0;
            }

            var upgradeStatus = GetUpgradeStatus(upgrade);

            if (upgradeStatus == null)
            {
                return 0;
            }
            else
            {
                return upgradeStatus.currentLevel;
            }
        }

        /// <summary>
        /// Callers must make sure the school key exists first, as GetUpgradeLevel and
        /// IncreaseUpgradeLevel do.
        /// </summary>
        public SchoolUpgradeStatus GetUpgradeStatus(SchoolUpgradeStatus upgrade)
        {
            return schoolUpgradeStatuses[upgrade.school].ToList().FirstOrDefault(x => x.guid == upgrade.guid);
        }

        /// <summary>
        /// As a side effect, adds an empty entry for a school that has none.
        /// </summary>
        public List<SchoolUpgradeStatus> GetUpgradeStatusForSchool(string school)
        {
            if (!schoolUpgradeStatuses.ContainsKey(school))
            {
                schoolUpgradeStatuses.TryAdd(school, new SerializableList<SchoolUpgradeStatus>());
            }

            return schoolUpgradeStatuses[school].ToList();
        }

        /// <summary>
        /// Creates a fresh buff from the template on each call and adds it with the given stack
        /// count.
        /// </summary>
        public void AddUpgradeBuff(string buffGuid, int stacks = 1)
        {
            Buff upgradeBuff = Buff.CreateFromTemplateId(buffGuid);
            Game.Instance.player.buffs.AddBuff(upgradeBuff, stacks, false);
        }

        public void RemoveUpgradeBuff(string buffGuid)
        {
            Game.Instance.player.buffs.RemoveBuffByTemplateGuid(buffGuid);
        }

        /// <summary>
        /// Logs the guid and returns 1 for any input.
        /// </summary>
        public int GetUpgradeBuffStacks(string buffGuid)
        {
            Defiance.DLogger.Log("Return the number of buff stacks for: " + buffGuid);
            return 1;
        }
    }
}
