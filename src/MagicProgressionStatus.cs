/*
 * Plain data records for magic progression, each marked [Serializable] with public fields so Unity
 * can store them: a school paired with a stacking buff, a school's pool of upgrade options, the
 * saved state of one upgrade, and a group of spells that unlock together at a level requirement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
namespace Archmage
{

    [Serializable]
    public class SchoolLevelStackingBuffData
    {
        [UnityEngine.SerializeField]
        public string school = "";

        [UnityEngine.SerializeField]
        public string buffGuid = "";
    }


    [Serializable]
    public class SchoolUpgradeUnlockData
    {
        [UnityEngine.SerializeField]
        public string unlockSpellSchool = "";

        [UnityEngine.SerializeField]
        public List<SchoolUpgradeStatus> upgradeUnlockDataList = new List<SchoolUpgradeStatus>();
    }

    [Serializable]
    public class SchoolUpgradeStatus
    {
        [UnityEngine.SerializeField]
        public UpgradeUnlockData upgrade;

        [UnityEngine.SerializeField]
        public string school;

        /// <summary>
        /// PlayerMagicProgressionManager sets this to 1 when an upgrade is first added and raises
        /// it to at most 3, reading buffGuidsPerLevel[currentLevel - 1] as the buff for the current
        /// level.
        /// </summary>
        [UnityEngine.SerializeField]
        public int currentLevel;

        [UnityEngine.SerializeField]
        public int levelsFromLevelProgression;

        [UnityEngine.SerializeField]
        public int levelsFromActivityUnlocks;

        [UnityEngine.SerializeField]
        public int levelsFromBooks;

        /// <summary>
        /// Identity of the upgrade; GetUpgradeStatus finds the stored status for a school by
        /// comparing this value.
        /// </summary>
        [UnityEngine.SerializeField]
        public string guid;
    }

    [Serializable]
    public class SpellButtonUnlockData
    {
        /// <summary>
        /// A set only becomes a candidate for GetRandomActivityLockedSpell when this is at or below
        /// the requested level.
        /// </summary>
        [UnityEngine.SerializeField]
        public int unlockLevelRequisite;

        [UnityEngine.SerializeField]
        public string unlockSpellSchool = "";

        [UnityEngine.SerializeField]
        public List<SpellUnlockData> unlockSpells = new List<SpellUnlockData>();
    }
}
