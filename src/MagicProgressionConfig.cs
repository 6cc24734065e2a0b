/*
 * Holds the magic progression settings and chooses what a school unlocks at a given level.
 * LoadConfig stores the config in the static Config and runs Init, which indexes the
 * level-restricted spells by school. GetNextUnlockedSpell depends on that index, so Init must run
 * before it. GetNextUnlock asks for the next spell and the next major upgrades, and only when
 * neither exists does it draw a weighted random minor upgrade. The chance and XP fields are not
 * read by these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.Combat;
using Defiance;
using Newtonsoft.Json;
using UnityEngine;

namespace Archmage
{

					[Serializable]
					public class MagicProgressionConfig
					{
										public static MagicProgressionConfig Config;
										[SerializeField] public List<SpellButtonUnlockData> levelRestrictedSpells = new List<SpellButtonUnlockData>();
										/// <summary>
										/// Built by Init from levelRestrictedSpells and keyed by
										/// the school's string name; it is null until Init runs.
										/// </summary>
										public Dictionary<string, List<SpellButtonUnlockData>> levelRestrictedSpellsBySchool;
										[SerializeField] public List<SpellButtonUnlockData> activityUnlockedSpells = new List<SpellButtonUnlockData>();
										[SerializeField] public List<SchoolUpgradeUnlockData> schoolMajorUpgradesData = new List<SchoolUpgradeUnlockData>();
										[SerializeField] public List<SchoolUpgradeUnlockData> schoolMinorUpgradesData = new List<SchoolUpgradeUnlockData>();
										[SerializeField] public List<ExperimentEventData> positiveExperimentEventData = new List<ExperimentEventData>();
										[SerializeField] public List<ExperimentEventData> negativeExperimentEventData = new List<ExperimentEventData>();
										[SerializeField] public List<MagicXPGainData> xpGainData = new List<MagicXPGainData>();
										[SerializeField] public float xpOnCastChance;
										[SerializeField] public float xpOnCastingChanceStudiousBonus;
										[SerializeField] public float xpOnCastingChanceCreativeBonus;
										[SerializeField] public float xpOnCastingChanceSkillBonus;
										[SerializeField] public float xpOnExperimentChance;
										[SerializeField] public float xpOnExperimentChanceStudiousBonus;
										[SerializeField] public float xpOnExperimentChanceCreativeBonus;
										[SerializeField] public float xpOnExperimentChanceSkillBonus;
										[SerializeField] public float chanceOfExperimentEvent;
										[SerializeField] public float chanceOfPositiveEvent;
										[SerializeField] public float baseLevelXPRequirement;
										[SerializeField] public float additionalPerLevelXP;
										[SerializeField] public float perLevelScaler;

										public void Init()
										{
															levelRestrictedSpellsBySchool = new Dictionary<string, List<SpellButtonUnlockData>>();
															// Each school's list keeps the order of
															// levelRestrictedSpells, which sets the order in
															// which GetNextUnlockedSpell checks entries.
															foreach (SpellButtonUnlockData currentLevelRestrictedSpell in levelRestrictedSpells)
															{
																				if (levelRestrictedSpellsBySchool.ContainsKey(currentLevelRestrictedSpell.unlockSpellSchool))
																				{
																									levelRestrictedSpellsBySchool[currentLevelRestrictedSpell.unlockSpellSchool].Add(currentLevelRestrictedSpell);
																				}
																				else
																				{
																									levelRestrictedSpellsBySchool.Add(currentLevelRestrictedSpell.unlockSpellSchool, new List<SpellButtonUnlockData>(){currentLevelRestrictedSpell});
																				}
															}
										}

										public SpellButtonUnlockData GetNextUnlockedSpell(School spellSchool, int level, List<String> currentlyUnlockedSpellGuids)
										{
															// Schools are matched by their ToString name, and a
															// school without entries unlocks no spell.
															if (!levelRestrictedSpellsBySchool.ContainsKey(spellSchool.ToString()))
															{
																				return null;
															}
															// Returns the first entry, in list order, whose
															// required level is at most level and none of whose
															// spells are already unlocked. At level 3, take an
															// entry needing level 1 whose spell is unlocked,
															// followed by one needing level 2 whose spell is
															// not; the second is returned.
															foreach (SpellButtonUnlockData spellButtonUnlockData in levelRestrictedSpellsBySchool[spellSchool.ToString()])
															{
																				if (spellButtonUnlockData.unlockLevelRequisite <= level)
																				{
																									bool spellAlreadyUnlocked = false;
																									// One already unlocked spell marks the whole entry
																									// as taken.
																									foreach (SpellUnlockData unlockData in spellButtonUnlockData.unlockSpells)
																									{
																														if (currentlyUnlockedSpellGuids.Contains(unlockData.spellGuid))
																														{
																																			spellAlreadyUnlocked = true;
																																			break;
																														}
																									}

																									if (!spellAlreadyUnlocked)
																									{
																														return spellButtonUnlockData;
																									}
																				}

															}
															return null;
										}

										public SchoolUpgradeUnlockData GetNextUnlockedUpgrade(School spellSchool, int level, List<SchoolUpgradeStatus> currentUpgradeStatusList)
										{
																			// A null status list means no major upgrade is
																			// offered.
																			if (currentUpgradeStatusList == null)
																			{
																									return null;
																			}
										    SchoolUpgradeUnlockData toReturn = new SchoolUpgradeUnlockData();
										    toReturn.unlockSpellSchool = spellSchool.ToString();

												// Only the first major-upgrade entry for the school
												// is searched.
												SchoolUpgradeUnlockData upgradeWrapper = schoolMajorUpgradesData
	                             .Where(x => x.unlockSpellSchool == spellSchool.ToString())
	                             .FirstOrDefault();

											if(upgradeWrapper == null)
	                        {
	                        	return null;
	                        }

	                        foreach (SchoolUpgradeStatus upgradeStatus in upgradeWrapper.upgradeUnlockDataList)
	                        {
		                        // An upgrade within the level is offered when it has no current
		                        // status. It is also offered when a current status with the same
		                        // guid still has fewer levels from level progression than the
		                        // upgrade's maximum; a maxed upgrade is left out.
		                        if (upgradeStatus.upgrade.unlockLevelRequisite <= level)
		                        {
			                        if (currentUpgradeStatusList.Contains(upgradeStatus))
			                        {			                        
				                        SchoolUpgradeStatus status = currentUpgradeStatusList.
					                        Where(x => x.guid == upgradeStatus.guid && x.levelsFromLevelProgression < upgradeStatus.upgrade.MaximumLevelsFromLevelProgression)
						                        .FirstOrDefault();
				                        if (status != null)
				                        {
					                        toReturn.upgradeUnlockDataList.AddIfDistinct(upgradeStatus);
				                        }
			                        }
			                        else
			                        {
				                        toReturn.upgradeUnlockDataList.AddIfDistinct(upgradeStatus);
			                        }
		                        }
	                        }
	                        
	                        // The collected upgrades come back in a new wrapper for the school, or
	                        // null when none qualify.
	                        if(toReturn.upgradeUnlockDataList.Count>0)
	                            return toReturn;
		                    return null;
										}

										public MinorUpgradeDataObject GetStackableUpgradeFromPool(School spellSchool, int level, bool usedInLevelup = true,
															bool usedInExperimentation = false)
										{
										    MinorUpgradeDataObject toReturn = new MinorUpgradeDataObject();

												SchoolUpgradeUnlockData upgradeWrapper = schoolMinorUpgradesData
	                             .Where(x => x.unlockSpellSchool == spellSchool.ToString())
	                             .FirstOrDefault();
										    
												// Each eligible upgrade gets a band of the wheel as
												// wide as its weight, laid end to end from 0.
												Dictionary<Range,UpgradeUnlockData> spinWheel = new Dictionary<Range, UpgradeUnlockData>();

												if(upgradeWrapper == null)
	                        {
	                        	return null;
	                        }

										    int max = 0;
										    int previousMax = 0;
	                        foreach (SchoolUpgradeStatus upgrade in upgradeWrapper.upgradeUnlockDataList)
	                        {
		                        if (level >= upgrade.upgrade.unlockLevelRequisite)
		                        {
																// An upgrade gets no band if it needs a higher level
																// or is barred from the current use. That use is
																// level-up by default, or experimentation when
																// asked.
																if ((usedInLevelup && upgrade.upgrade.canUseInLevelup == false)
																	 || (usedInExperimentation && upgrade.upgrade.canUseForExperimentation == false))
																{
																	continue;
																}

			                        // With weights 3, 1 and 2, the bands are 0 to 3, 3 to 4 and 4
			                        // to 6, and max becomes 6.
			                        max += upgrade.upgrade.weight;
			                        spinWheel.Add(new Range(previousMax,max), upgrade.upgrade);
			                        previousMax = max;
		                        }
	                        }

		                        
		                    // The draw spans 0 to the total weight, and the band that contains it
		                    // picks the upgrade.
		                    int random = utility.RandomRange(0, max);

		                    foreach (var curRange in spinWheel)
		                    {
			                    if (curRange.Key.Contains(random))
			                    {
				                  	// The buff comes from the first per-level guid. The stack
				                  	// count is drawn between the upgrade's minimum and maximum
				                  	// added stacks.
				                  	toReturn.upgradeBuffGuid = curRange.Value.buffGuidsPerLevel[0];
				                  	toReturn.upgradeStacksAquired =
													                        utility.RandomRange(curRange.Value.minimumAddedStacks,  curRange.Value.maximumAddedStacks);
				                    return toReturn;
			                    }
		                    }
		                    // Null when no band contains the draw.
		                    return null;
										}

					  
                      
										/// <summary>
										/// Always returns an object, whose spell and major-upgrade
										/// fields are null when nothing is available. The minor
										/// upgrade is drawn, with level-up rules, only when both
										/// are null.
										/// </summary>
										public CumilativeLevelUnlockData GetNextUnlock(School spellSchool, int level, List<string> currentlyUnlockedSpellGuids, List<SchoolUpgradeStatus> currentUpgrades)
										{
															CumilativeLevelUnlockData toReturn = new CumilativeLevelUnlockData();
											                
											toReturn.unlockableSpellData = GetNextUnlockedSpell(spellSchool, level, currentlyUnlockedSpellGuids);
											toReturn.unlockableMajorUpgradesData = GetNextUnlockedUpgrade(spellSchool,level, currentUpgrades);

											if (toReturn.unlockableSpellData == null && toReturn.unlockableMajorUpgradesData == null)
											{
												toReturn.minorUpgradeData = GetStackableUpgradeFromPool(spellSchool,level);
											}
										    
				                            return toReturn;
										}

										/// <summary>
										/// Replaces the static Config and indexes its spells, so
										/// the config passed in must be non-null.
										/// </summary>
										public static void LoadConfig(MagicProgressionConfig config)
										{
															Config = config;
															Config.Init();
										}

										public static void DisposeConfig()
										{
															// After this, code reading Config sees null until
															// LoadConfig runs again.
															Config = null;
										}

					}
}
