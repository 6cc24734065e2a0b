using System.Collections.Generic;
using System.Linq;
using Archmage.BuffSystem;
using Archmage.Combat;
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage
{
    /// <summary>
    /// Progression bar that is used to display spells that a player has unlocked,
    /// the upgrades and buffs of the school, and the level / XP of the player.
    /// </summary>
    public class SpellSchoolProgressionRow : MonoBehaviour
    {
        [SerializeField][GetByTag("SpellsContainer")] public GameObject spellContainer;
        [SerializeField] [GetByTag("UpgradeContainer")] public GameObject upgradeContainer;
        [SerializeField] [GetByTag("UpgradeButtonContainer")] public Transform upgradeButtonContainer;
        [SerializeField] [GetByTag("CurrentExperienceTextbox")] public TMP_Text currentExperienceText;
        [SerializeField] [GetByTag("CurrentLevelTextbox")] public TMP_Text currentLevelText;

        /// <summary>
        /// Rebuilds the whole row for one school: spell buttons first, then upgrade buttons, then
        /// the level and experience labels read from the player's experience controller for that
        /// school.
        /// </summary>
        public void Initialize (
            List<SpellButtonUnlockData> spellButtons,
            List<string> unlockedUnlockedSpellGuids,
            List<SchoolUpgradeStatus> unlockedUpgradeGuids,
            List<Buff> minorUpgrades,
            bool hasLockedSpells,
            School school
        )
        {
            AddSpellButtons (spellButtons, unlockedUnlockedSpellGuids, hasLockedSpells, school);
            AddUpgradeButtons (unlockedUpgradeGuids, minorUpgrades, school);
            
            // Add level and ending experience numbers
            ExpController exp = Game.Instance.player.statExp.GetExpController (school);
            currentLevelText.text = $"{exp.GetLevel ()}";
            // Shows progress toward the next level, for example "120 of 300".
            currentExperienceText.text = $"{exp.Get()} of {exp.GetTotalXPForNextLevel ()}";
            
        }

        /// <summary>
        /// Spell buttons are added in a fixed order: unlocked spells, then locked buttons, then at
        /// most one unknown-spells button, so the container's child order follows that sequence.
        /// </summary>
        private void AddSpellButtons (
            List<SpellButtonUnlockData> spellButtons,
            List<string> unlockedUnlockedSpellGuids,
            bool hasLockedSpells,
            School school
        )
        {
            // Clears earlier buttons so calling Initialize again does not stack duplicates.
            spellContainer.transform.DestroyAllChildren ();

            // Create buttons for each of the unlocked spells
            foreach (string spell in unlockedUnlockedSpellGuids)
            {
                // The unlocked list can hold spells from every school, so each one is looked up
                // and filtered by its template's school.
                var template = Spells.GetSpellTemplate (spell);

                // Don't add spells to display that aren't from this school
                if (template.GetSchool () != school)
                {
                    continue;
                }

                // Add the spell button
                UnlockedSpellButton.Create (spellContainer.transform, school, spell);
            }

            // Add locked spells
            foreach (SpellButtonUnlockData spellButton in spellButtons)
            {
                // Check to see if this button displays any unlocked spells, in which case it
                // shouldn't be shown as a spell to unlock.
                bool shouldUnlock = false;
                // A button counts as unlocked as soon as any one of its spells is in the unlocked
                // list, so a two-choice button disappears once either choice is taken.
                foreach (SpellUnlockData spellUnlock in spellButton.unlockSpells)
                {
                    // List.Contains is a linear scan, so this check costs the button's spell count
                    // times the unlocked list's length.
                    if (unlockedUnlockedSpellGuids.Contains (spellUnlock.spellGuid))
                    {
                        shouldUnlock = true;
                        break;
                    }
                }

                // Continue if the button has an unlocked spell 
                if (shouldUnlock)
                {
                    continue;
                }

                // Create a locked spell button
                if (spellButton.unlockSpells.Count == 2)
                {
                    LockedSplitSelectSpell.Create (spellContainer.transform, spellButton);
                }
                else
                {
                    LockedSpell.Create (spellContainer.transform, spellButton);
                }
            }

            // Create the "unknown spells" button if necessary
            if (hasLockedSpells)
            {
                UnknownSpells.Create (spellContainer.transform);
            }
        }

        private void AddUpgradeButtons (
            List<SchoolUpgradeStatus> unlockedUpgrades,
            List<Buff> minorUpgrades,
            School school
        )
        {
            // Only clearing is guarded against a missing container; the Create calls below still
            // receive it unchecked.
            if (upgradeButtonContainer != null)
            {
                upgradeButtonContainer.DestroyAllChildren ();
            }

            // Only the first batch whose unlockSpellSchool string equals the school's enum name is
            // used; later matches are ignored.
            var upgradeBatch = MagicProgressionConfig.Config.schoolMajorUpgradesData
                                                     .Where (x => x.unlockSpellSchool ==
                                                                 school.ToString ()).FirstOrDefault ();

            // return if there's nothing in that batch
            if (upgradeBatch == null)
            {
                return;
            }

            // Get the upgrade that corresponds with this batch
            var upgradeConfigData = upgradeBatch.upgradeUnlockDataList;

            // Add each buff byproduct that was created due to spell school upgrade usage as an icon
            foreach (Buff buff in minorUpgrades) {
                Sprite icon = SpriteCache.GetIcon (buff.icon);
                SchoolUpgradeButtonUnlocked.Create (
                    upgradeButtonContainer,
                    school.ToString(),
                    icon,
                    buff.stacks,
                    buff.template.HasValue("tooltip") ? buff.template.GetEvaluateValue("tooltip") : null,
                    buff.GetOwnerContext(),
                    showStackCount: true
                );
            }
            
            foreach (var upgradeStatus in upgradeConfigData)
            {
                // Check to see if the player had unlocked this upgrade
                var upgrade = unlockedUpgrades.Where (x => x.upgrade.guid == upgradeStatus.upgrade.guid)
                                              .FirstOrDefault ();

                if (upgrade == null)
                {
                    // Add locked upgrade button
                    SchoolUpgradeButtonLocked.Create (upgradeButtonContainer,
                                                      upgradeStatus.upgrade.unlockLevelRequisite);
                }
                else
                {
                    // Get the level of this upgrade
                    var level = Spells.GetPlayerMagicProgressionManager ().GetUpgradeLevel (upgrade);

                    
                    BuffSystem.BuffTemplate template;
                    // A level of 0 and a level of 1 both show the first buff in buffGuidsPerLevel;
                    // otherwise level N shows the buff at index N-1, so level 3 uses index 2.
                    if (level == 0)
                    {
                        template =
                            BuffSystem.Buffs.TryGetBuffTemplate (upgrade.upgrade.buffGuidsPerLevel[0]);
                    }
                    else
                    {
                        template =
                            BuffSystem.Buffs.TryGetBuffTemplate (upgrade.upgrade.buffGuidsPerLevel[level - 1]);
                    }

                    // Get the icon for this upgrade and add it to the option
                    Sprite icon = SpriteCache.GetIcon (template.Icon);
                    // The owner context comes from the player's own buff with this template id, so
                    // the player is expected to hold that buff.
                    Buff buff = Game.Instance.player.GetBuffByGuid(template.Id);
                    SchoolUpgradeButtonUnlocked.Create (
                        upgradeButtonContainer,
                        school.ToString (),
                        icon,
                        level,
                        template.HasValue("tooltip") ? template.GetEvaluateValue("tooltip") : null,
                        buff.GetOwnerContext(),
                        showStackCount: false
                    );
                }
            }
        }
    }
}
