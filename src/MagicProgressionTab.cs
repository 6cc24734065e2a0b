/*
 * Fills the five school rows of the magic-progression tab from the player's progression manager.
 * LoadWindow takes the level-restricted spell list from the config and filters it once per school
 * by comparing each spell's unlockSpellSchool with the School enum name. Every row receives the
 * same set of unlocked guids, along with that school's upgrade status and minor upgrades. It also
 * gets a flag for whether the school has any activity-locked spells. Rows are initialized
 * independently, in the fixed order Arcane, Fire, Earth, Storm, Ice.
 */
using Defiance;
using Archmage;
using System;
using System.Linq;
using UnityEngine;

namespace Archmage {
[Serializable]
public class MagicProgressionTab : MonoBehaviour {
    /// <summary>
    /// Each row field must be assigned, by tag or in the inspector, before LoadWindow runs, because
    /// LoadWindow calls Initialize on all five without null checks.
    /// </summary>
    [GetByTag("ArcaneRow")][SerializeField] public SpellSchoolProgressionRow arcaneRowRoot;
    [GetByTag("FireRow")][SerializeField] public SpellSchoolProgressionRow fireRowRoot;
    [GetByTag("EarthRow")][SerializeField] public SpellSchoolProgressionRow earthRowRoot;
    [GetByTag("StormRow")][SerializeField] public SpellSchoolProgressionRow stormRowRoot;
    [GetByTag("IceRow")][SerializeField] public SpellSchoolProgressionRow iceRowRoot;

    public void LoadWindow() {
        var manager = Spells.GetPlayerMagicProgressionManager();
        var unlockedSpellGuids = manager.unlockedSpellsGuids;
        var upgradeStatuses = manager.schoolUpgradeStatuses;
        var lockedSpells = manager.lockedSpells;

        // One shared list feeds every row; each row gets only a filtered copy made by ToList.
        var allSpells = MagicProgressionConfig.Config.levelRestrictedSpells;

        // Matching is exact string equality with the enum name. A spell whose unlockSpellSchool is
        // spelled differently, such as "fire", or names a school outside these five, appears in no
        // row. The activity-locked list is reduced to a bool by Count > 0, so the row learns only
        // whether any exist, not which.
        arcaneRowRoot.Initialize(allSpells.Where(x => x.unlockSpellSchool == School.Arcane.ToString()).ToList(),
            unlockedSpellGuids,
            manager.GetUpgradeStatusForSchool(School.Arcane.ToString()),
            manager.GetMinorUpgradesBySchool(School.Arcane.ToString()),
            manager.GetActivityLockedSpellsBySchool(School.Arcane.ToString()).Count > 0,
            School.Arcane);
        // Same pattern as Arcane, with every School.Fire lookup kept consistent; editing one
        // argument's school without the others mixes data from two schools into one row.
        fireRowRoot.Initialize(allSpells.Where(x => x.unlockSpellSchool == School.Fire.ToString()).ToList(),
            unlockedSpellGuids,
            manager.GetUpgradeStatusForSchool(School.Fire.ToString()),
            manager.GetMinorUpgradesBySchool(School.Fire.ToString()),
            manager.GetActivityLockedSpellsBySchool(School.Fire.ToString()).Count > 0,
            School.Fire
        );
        earthRowRoot.Initialize(allSpells.Where(x => x.unlockSpellSchool == School.Earth.ToString()).ToList(),
            unlockedSpellGuids,
            manager.GetUpgradeStatusForSchool(School.Earth.ToString()),
            manager.GetMinorUpgradesBySchool(School.Earth.ToString()),
            manager.GetActivityLockedSpellsBySchool(School.Earth.ToString()).Count > 0,
            School.Earth
            );
        stormRowRoot.Initialize(allSpells.Where(x => x.unlockSpellSchool == School.Storm.ToString()).ToList(),
            unlockedSpellGuids,
            manager.GetUpgradeStatusForSchool(School.Storm.ToString()),
            manager.GetMinorUpgradesBySchool(School.Storm.ToString()),
            manager.GetActivityLockedSpellsBySchool(School.Storm.ToString()).Count > 0,
            School.Storm
        );
        iceRowRoot.Initialize(allSpells.Where(x => x.unlockSpellSchool == School.Ice.ToString()).ToList(),
            unlockedSpellGuids,
            manager.GetUpgradeStatusForSchool(School.Ice.ToString()),
            manager.GetMinorUpgradesBySchool(School.Ice.ToString()),
            manager.GetActivityLockedSpellsBySchool(School.Ice.ToString()).Count > 0,
            School.Ice
        );
    }
}
}
