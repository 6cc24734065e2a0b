/*
 * Runs character creation as one encounter: birth text, choice of sex and name, and then one of
 * two paths. The quick path applies one of three preset starting bundles. The long path picks a
 * childhood mentor, queues ten tagged school encounters and then runs one epilogue. Each step is a
 * menu callback that clears EncounterMenu and adds the entries leading to the next step, so
 * control moves from method to method as the player clicks. On the long path, PhaseResult objects
 * hold deferred actions and tooltip text that SetupCustomCharacterEncounter attaches to menu
 * items, and the encounter manager's queue-finished event calls QueueUpFinalEncounter and then
 * OnFinishEncounterEncounterManagerQueue in turn. Both paths collect entries in the shared rewards
 * list, which CloseCharacterCreation passes to the summary window before it starts the tower
 * quest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Defiance;
using System.Text.RegularExpressions;
using DarkTonic.MasterAudio;
using Archmage.UI.CharacterCreation;
using Archmage.BuffSystem;
using Archmage.DataStructure;
using Archmage.Bard.Shared;

namespace Archmage
{
    /// <summary>
    /// Instance state lives for one run of character creation: the mentors rolled in Setup, the
    /// texts chosen at birth, and the rewards gathered on the way. The callbacks below read and
    /// write these fields in the order the player clicks through them.
    /// </summary>
    public class EncounterCharacterCreation : Encounter
    {
        /// <summary>
        /// Picked once in StartMenu and used again in ConfirmName, so the midwife's second
        /// announcement repeats the same description.
        /// </summary>
        private string adjective;
        /// <summary>
        /// Set in ChooseSex to "boy" or "girl" and read only when ConfirmName builds the full-name
        /// announcement.
        /// </summary>
        private string genderName;
        /// <summary>
        /// Holds the midwife's line from StartMenu; ChooseSex swaps its "..." for the chosen word.
        /// </summary>
        private string line = "";

        /// <summary>
        /// Each of these five flags is rolled on its own in Setup and decides whether InterestList
        /// offers that mentor; the village children option does not depend on them.
        /// </summary>
        private bool ranger;
        private bool bard;
        private bool innkeeper;
        private bool scholar;
        private bool tailor;

        public static bool skip = false;      //an option for skipping character creation entirely, for testing purposes

        /// <summary>
        /// Copied from Game.Instance in the constructor, so the queued encounters, the epilogue
        /// choice and the rival choice all read the same quest variables.
        /// </summary>
        private Quest characterCreationQuest;
        /// <summary>
        /// Filled by InitializeStartingBundles during Setup, in the order the quick path lists the
        /// bundles.
        /// </summary>
        private List<StartingBundle> bundles = new List<StartingBundle>();
        /// <summary>
        /// Collects item, gold, spell, upgrade and relationship rewards from whichever path runs;
        /// the whole list is handed to CloseCharacterCreation for the summary window.
        /// </summary>
        private List<CharacterCreationReward> rewards = new List<CharacterCreationReward>();
        /// <summary>
        /// Title and body text for the summary window that CloseCharacterCreation opens.
        /// </summary>
        private static readonly string summaryTitle = "Your Youth Draws to a Close";
        private static readonly string summaryDescription = "One chapter of your life is over. Another is about to begin. You pause to reflect on all that has happened and prepare yourself for what is to come.\n\nYour destiny is approaching.";
        private static readonly int xpGainUpgradeStacks = 4;        // This is an arbitrary amount that was observed to give the player roughly one interest-calibrated level-up through the first year of character creation.
        private static readonly int resistanceUpgradeStacks = 4;    // This is the max number of stacks for these upgrades
        private const int WeaponCreationSkill = 3;

        // Encounter-specific random value thresholds
        private const int HIGH = 6;
        /// <summary>
        /// Besides being thresholds, these constants are the switch labels in
        /// PickFinalEncounterTag, where LOW maps a score to Between(0, 1), MEDIUM to Between(2, 3)
        /// and HIGH to Between(4, 6). The label values are never compared with a score directly.
        /// </summary>
        private const int MEDIUM = 3;
        private const int LOW = 0;

        /// <summary>
        /// Runs before Setup. The quest is stored on Game.Instance, and the clone only happens
        /// while that slot is null, so a later instance of this encounter reuses the same quest and
        /// classmates instead of cloning a new one.
        /// </summary>
        public EncounterCharacterCreation()
        {
            isParchmentClean = true;

            // The Character Creation quest, which holds the classmates (student1-3), is made when creation first starts.
            if (Game.Instance.characterCreationQuest == null)
            {
                Game.Instance.characterCreationQuest = QuestSystem.GetCloneQuestByGUID("4d9decd9bb084d5291065f8ad80f0ba7");
                Game.Instance.characterCreationQuest.InitializeQuestVariables(null);
            }

            characterCreationQuest = Game.Instance.characterCreationQuest;
        }

        /// <summary>
        /// Pairs a deferred action with tooltip text. The text is added to a menu item's tooltip
        /// when the encounter is prepared, while the action runs only if the player picks that
        /// item.
        /// </summary>
        private class PhaseResult
        {
            public Action action;
            public string tooltipAddition;
            public EvaluateValue tooltipEvaluate;
            public Context context;

            public PhaseResult(Action action, string tooltipAddition)
            {
                this.action = action;
                this.tooltipAddition = tooltipAddition;
            }

            /// <summary>
            /// Looks up the buff template now, to build the tooltip, but adds the stacks to the
            /// magic progression manager only when the action runs. The tooltip is "+ ", then the
            /// template name, then the template's magicType value and " Magic".
            /// </summary>
            public static PhaseResult CreateFromUpgrade(string guid, int stacks)
            {
                var buffTemplate = Buffs.TryGetBuffTemplate(guid);
                var result = new PhaseResult(() =>
                {
                    Spells.GetPlayerMagicProgressionManager().AddUpgradeBuff(guid, stacks);
                }, "");
                result.tooltipAddition = $"+ {buffTemplate.Name} with {buffTemplate.GetTemplateValue<string>("magicType")} Magic";
                return result;
            }

            /// <summary>
            /// Builds a result that adds increase to the player's experience in stat when invoked.
            /// For an increase of 50 the tooltip starts with "+50 ", followed by the stat and " Xp
            /// Gain".
            /// </summary>
            public static PhaseResult Stat(Stat stat, int increase)
            {
                Action action = () =>
                {
                    Game.Instance.player.statExp.Add(stat, increase, true);
                };

                string tooltip = $"+{increase} {stat} Xp Gain";

                return new PhaseResult(action, tooltip);
            }
        }

        /// <summary>
        /// Built in QueueUpChildEncountersFromBard and used later by QueueUpFinalEncounter for the
        /// epilogue's menu items. It stays null on the quick path, which never builds it.
        /// </summary>
        private List<PhaseResult> exitBundles;

        /// <summary>
        /// When skip is set, it is cleared first, so only one start is affected, and the method
        /// returns false before any setup. Otherwise it prepares the action point system, rolls the
        /// mentors and builds the quick-start bundles before StartMenu shows any text.
        /// </summary>
        public override bool Setup()
        {
            if (skip)
            {
                skip = false;
                return false;
            }

            SetupActionPointSystem(false, false);
            titleText = "First Day";

            Game.Instance.characterCreation = false;

            // Arbitrarily determine which optional characters will be present at age 1 in this run-through
            if (utility.d3() >= 2)
            {
                ranger = true;
            }

            if (utility.d3() >= 2)
            {
                bard = true;
            }

            if (utility.d3() >= 2)
            {
                innkeeper = true;
            }

            if (utility.d3() >= 2)
            {
                scholar = true;
            }

            if (utility.d3() >= 2)
            {
                tailor = true;
            }

            // The bundles are built here, before the first menu, so QuickStart can show their
            // tooltips. Their weapons are rolled now, not when a bundle is picked.
            InitializeStartingBundles();

            return true;
        }

        /// <summary>
        /// Convenience collection of item, stat, and interest selections that the player makes in one run-through of the fast character
        ///  creation process.
        /// 
        /// These selections are randomized!
        /// </summary>
        public class StartingBundle
        {
            /// <summary>
            /// Used as the label of this bundle's menu entry in QuickStart.
            /// </summary>
            public string bundleTitle;

            /// <summary>
            /// In Apply, each positive interest gets a random weight, and each negative interest
            /// gets the same kind of roll negated.
            /// </summary>
            public List<string> positiveInterests = new List<string>();
            public List<string> negativeInterests = new List<string>();
            public Dictionary<Stat, float> statAdjustments = new Dictionary<Stat, float>();
            public Dictionary<Stat, float> statExpAdjustments = new Dictionary<Stat, float>();
            /// <summary>
            /// Keys are upgrade buff template ids and values are stack counts, both passed
            /// unchanged to AddUpgradeBuff.
            /// </summary>
            public Dictionary<string, int> upgradeBuffs = new Dictionary<string, int>();
            /// <summary>
            /// The same Item instances are put into the inventory by Apply and wrapped in
            /// ItemReward entries in rewards, so the summary shows the exact items the player
            /// holds.
            /// </summary>
            public List<Item> items = new List<Item>();
            public int gold;
            /// <summary>
            /// Item and gold rewards are added here when the bundle is built; Apply adds spell and
            /// upgrade rewards after them.
            /// </summary>
            public List<CharacterCreationReward> rewards = new List<CharacterCreationReward>();
            /// <summary>
            /// Cache filled by GetTooltip; it stays null until the first call.
            /// </summary>
            private string tooltip;

            /// <summary>
            /// Replaces the player's interests rather than adding to them, then applies stats, stat
            /// experience, upgrade stacks, items and gold in that order. The spell and
            /// minor-upgrade rewards are gathered last, so they include the upgrades just added.
            /// Each call adds another set of spell and upgrade rewards to the list.
            /// </summary>
            public void Apply()
            {
                var player = Game.Instance.player;

                // Clearing first leaves only this bundle's interests. If a name were in both
                // lists, the later negative write through the indexer would decide its value.
                player.Interests.interests.Clear();

                foreach (var interest in positiveInterests)
                {
                    player.Interests.interests[interest] = new Interest(interest, utility.d6());
                }

                foreach (var interest in negativeInterests)
                {
                    player.Interests.interests[interest] = new Interest(interest, -utility.d6());
                }

                foreach (Stat stat in statAdjustments.Keys)
                {
                    player.AdjustStat(stat, statAdjustments[stat]);
                }

                foreach (Stat stat in statExpAdjustments.Keys)
                {
                    Game.Instance.player.statExp.Add(stat, statExpAdjustments[stat], true);
                }

                foreach (string guid in upgradeBuffs.Keys)
                {
                    Spells.GetPlayerMagicProgressionManager().AddUpgradeBuff(guid, upgradeBuffs[guid]);
                }

                foreach (Item item in items)
                {
                    Game.Instance.player.inventory.Add(item, true);
                }

                // When gold is zero or less, AddGold is not called.
                if (gold > 0)
                {
                    Game.Instance.player.inventory.AddGold(gold, false);
                }

                // For each school's minor upgrade unlock entry, takes the buff id of its first
                // level; ?[0] gives null where the per-level list is null. The query is lazy and
                // runs again inside Contains for every buff checked below.
                var minorUpgrades = MagicProgressionConfig.Config.schoolMinorUpgradesData.SelectMany(data => data.upgradeUnlockDataList).Select(data => data.upgrade.buffGuidsPerLevel?[0]);
                // Only active buffs that have a template whose id is one of those first-level ids
                // become UpgradeReward entries.
                var minorUpgradesBuffs = Game.Instance.player.GetAllActiveBuffs().Where(buff => buff.template != null).Where(buff => minorUpgrades.Contains(buff.template.Id));

                // Adds a SpellReward for every unlocked spell guid the manager holds, not only
                // those this bundle unlocked.
                foreach (var spell in Spells.GetPlayerMagicProgressionManager().unlockedSpellsGuids)
                {
                    rewards.Add(new SpellReward(spell));
                }

                foreach (var buff in minorUpgradesBuffs)
                {
                    rewards.Add(new UpgradeReward(buff));
                }
            }

            /// <summary>
            /// Builds the text on the first call and returns the cached string after that. A bundle
            /// with nothing to list produces an empty string, which fails the whitespace check, so
            /// it is rebuilt on every call.
            /// </summary>
            public string GetTooltip()
            {
                if (string.IsNullOrWhiteSpace(tooltip))
                {
                    GenerateTooltip();
                }

                return tooltip;
            }

            /// <summary>
            /// Writes one line per non-empty category, always in the order interests, stats,
            /// experience, upgrades, gear, gold. Within a line, entries are joined with ", " and
            /// the last entry ends the line with "\n". The gold part comes last and has no newline.
            /// </summary>
            private void GenerateTooltip()
            {
                var sb = new StringBuilder();
                
                if (positiveInterests.Any() || negativeInterests.Any())
                {
                    // For the Hermit bundle the total is 4 + 2 = 6: entries one to five are
                    // followed by ", " and the sixth by "\n". The negatives therefore continue on
                    // the same line as the positives.
                    int interestTotal = positiveInterests.Count + negativeInterests.Count;
                    int interestCounter = 0;

                    sb.Append("Interests: ");

                    foreach (var interest in positiveInterests)
                    {
                        sb.Append("+" + interest);
                        interestCounter++;

                        if (interestCounter == interestTotal)
                        {
                            sb.Append("\n");
                        }
                        else
                        {
                            sb.Append(", ");
                        }
                    }

                    foreach (var interest in negativeInterests)
                    {
                        sb.Append("-" + interest);
                        interestCounter++;

                        if (interestCounter == interestTotal)
                        {
                            sb.Append("\n");
                        }
                        else
                        {
                            sb.Append(", ");
                        }
                    }
                }

                if (statAdjustments.Any())
                {
                    int statTotal = statAdjustments.Keys.Count;
                    int statCounter = 0;

                    sb.Append("Stats: ");

                    foreach (Stat stat in statAdjustments.Keys)
                    {
                        // Only the sign character is chosen here. With Survival at 5 the entry is
                        // the spaced stat name, a space and "+5".
                        var isPositive = statAdjustments[stat] >= 0;
                        sb.Append($"{stat.ToSpacedString(' ')} {(isPositive ? '+' : '-')}{statAdjustments[stat]}");
                        statCounter++;

                        if(statCounter == statTotal)
                        {
                            sb.Append("\n");
                        }
                        else
                        {
                            sb.Append(", ");
                        }
                    }
                }

                if (statExpAdjustments.Any())
                {
                    int statExpTotal = statExpAdjustments.Keys.Count;
                    int statExpCounter = 0;

                    sb.Append("Exp: ");

                    foreach (Stat stat in statExpAdjustments.Keys)
                    {
                        // Experience entries always get "+". With 600 Ice experience the entry is
                        // the spaced stat name, a space and "+600".
                        sb.Append($"{stat.ToSpacedString(' ')} +{statExpAdjustments[stat]}");
                        statExpCounter++;

                        if(statExpCounter == statExpTotal)
                        {
                            sb.Append("\n");
                        }
                        else
                        {
                            sb.Append(", ");
                        }
                    }
                }

                if (upgradeBuffs.Any())
                {
                    int upgradeTotal = upgradeBuffs.Keys.Count;
                    int upgradeCounter = 0;

                    sb.Append("Upgrades: ");

                    foreach (string guid in upgradeBuffs.Keys)
                    {
                        // The buff's name already names its school, such as "Ice Resistance".
                        Buff upgradeBuff = Buff.CreateFromTemplateId(guid);
                        // If no buff comes back for the id, the null-conditional writes nothing
                        // for the name, and the entry is just " +" and the stack count.
                        sb.Append($"{upgradeBuff?.name} +{upgradeBuffs[guid]}");
                        upgradeCounter++;

                        if (upgradeCounter == upgradeTotal)
                        {
                            sb.Append("\n");
                        }
                        else
                        {
                            sb.Append(", ");
                        }
                    }
                }

                if (items.Any())
                {
                    int itemTotal = items.Count;
                    int itemCounter = 0;

                    sb.Append("Gear: ");

                    foreach (Item item in items)
                    {
                        // Each item is listed by its GetName.
                        sb.Append(item.GetName());
                        itemCounter++;

                        if (itemCounter == itemTotal)
                        {
                            sb.Append("\n");
                        }
                        else
                        {
                            sb.Append(", ");
                        }
                    }
                }

                if (gold > 0)
                {
                    // The Hermit bundle ends with "Gold: 240".
                    sb.Append($"Gold: {gold}");
                }

                tooltip = sb.ToString();                
            }
        }

        // This gets run at character creation start
        // Defines three starting bundles
        private void InitializeStartingBundles()
        {
            // Start an additional wave of Xp 
            int statXpAdjustment = 600;

            // Bundle 1 - Ice Mage
            StartingBundle bundle1 = new StartingBundle();
            // Each bundle has the same shape: four positive and two negative interests, two stats
            // raised by 5, 600 experience in one magic stat, two resistance upgrades with one of
            // them doubled, three XP gain upgrades, some gear and an amount of gold.
            bundle1.bundleTitle = "Hermit";
            bundle1.positiveInterests.Add(Interests.Nature);
            bundle1.positiveInterests.Add(Interests.Hunting);
            bundle1.positiveInterests.Add(Interests.Fishing);
            bundle1.positiveInterests.Add(Interests.Riding);
            bundle1.negativeInterests.Add(Interests.Astronomy);
            bundle1.negativeInterests.Add(Interests.Politics);
            bundle1.statAdjustments.Add(Stat.Survival, 5f);
            bundle1.statAdjustments.Add(Stat.Athletics, 5f);
            bundle1.statExpAdjustments.Add(Stat.Ice, statXpAdjustment);
            // With resistanceUpgradeStacks at 4, Ice resistance gets 4 stacks and Storm resistance
            // on the next line gets 8.
            bundle1.upgradeBuffs.Add("IceUpgrade_IceResistance", resistanceUpgradeStacks);
            bundle1.upgradeBuffs.Add("StormUpgrade_StormResistance", resistanceUpgradeStacks * 2);
            bundle1.upgradeBuffs.Add("ArcaneUpgrade_ArcaneXPGain", xpGainUpgradeStacks);
            bundle1.upgradeBuffs.Add("IceUpgrade_IceXPGain", xpGainUpgradeStacks);
            bundle1.upgradeBuffs.Add("StormUpgrade_StormXPGain", xpGainUpgradeStacks);
            // The weapon is rolled here with utility.random, so the bow named in the tooltip is
            // the same one added to the inventory when the bundle is applied.
            var bow = Weapon.CreateWeapon(utility.random, WeaponType.Bow, 0, false, false);
            bundle1.items.Add(bow);
            // Each item and the gold are also recorded in rewards for the summary, while Apply
            // adds the items and gold themselves to the player.
            bundle1.rewards.Add(new ItemReward(bow));
            var pickaxe = Gear.CreateGear(Gear.GearType.Pickaxe);
            bundle1.items.Add(pickaxe);
            bundle1.rewards.Add(new ItemReward(pickaxe));
            var camp = new ItemCamp();
            bundle1.items.Add(camp);
            bundle1.rewards.Add(new ItemReward(camp));
            var rations = new TrailRations();
            bundle1.items.Add(rations);
            bundle1.rewards.Add(new ItemReward(rations));
            int gold1 = 240;
            bundle1.gold = gold1;
            bundle1.rewards.Add(new GoldReward(gold1));
            // Bundles are added in order, which sets the order of the QuickStart menu entries.
            bundles.Add(bundle1);

            // Bundle 2 - Earth-Fire Mage
            StartingBundle bundle2 = new StartingBundle();
            bundle2.bundleTitle = "Pilgrim";
            bundle2.positiveInterests.Add(Interests.Brewing);
            bundle2.positiveInterests.Add(Interests.Adventuring);
            bundle2.positiveInterests.Add(Interests.Travel);
            bundle2.positiveInterests.Add(Interests.Food);
            bundle2.negativeInterests.Add(Interests.Philosophy);
            bundle2.negativeInterests.Add(Interests.Fashion);
            bundle2.statAdjustments.Add(Stat.Strength, 5f);
            bundle2.statAdjustments.Add(Stat.HandleAnimal, 5f);
            bundle2.statExpAdjustments.Add(Stat.Storm, statXpAdjustment);
            // Here the doubled resistance is Earth, at 8 stacks, while Fire stays at 4.
            bundle2.upgradeBuffs.Add("EarthUpgrade_EarthResistance", resistanceUpgradeStacks * 2);
            bundle2.upgradeBuffs.Add("FireUpgrade_FireResistance", resistanceUpgradeStacks);
            bundle2.upgradeBuffs.Add("StormUpgrade_StormXPGain", xpGainUpgradeStacks);
            bundle2.upgradeBuffs.Add("EarthUpgrade_EarthXPGain", xpGainUpgradeStacks);
            bundle2.upgradeBuffs.Add("FireUpgrade_FireXPGain", xpGainUpgradeStacks);
            var sword = Weapon.CreateWeapon(utility.random, WeaponType.Sword1H, 0, false, false);
            bundle2.items.Add(sword);
            bundle2.rewards.Add(new ItemReward(sword));
            var lockpicks = Gear.CreateGear(Gear.GearType.Lockpick);
            bundle2.items.Add(lockpicks);
            bundle2.rewards.Add(new ItemReward(lockpicks));
            var antidote = new Antidote();
            bundle2.items.Add(antidote);
            bundle2.rewards.Add(new ItemReward(antidote));
            var torch = Gear.CreateGear(Gear.GearType.Torch);
            bundle2.items.Add(torch);
            bundle2.rewards.Add(new ItemReward(torch));
            int gold2 = 280;
            bundle2.gold = gold2;
            bundle2.rewards.Add(new GoldReward(gold2));
            bundles.Add(bundle2);

            // Bundle 3 - Arcane-Fire Mage
            StartingBundle bundle3 = new StartingBundle();
            bundle3.bundleTitle = "Arcanist";
            bundle3.positiveInterests.Add(Interests.Politics);
            bundle3.positiveInterests.Add(Interests.Philosophy);
            bundle3.positiveInterests.Add(Interests.History);
            bundle3.positiveInterests.Add(Interests.Astronomy);
            bundle3.negativeInterests.Add(Interests.Tales);
            bundle3.negativeInterests.Add(Interests.FightingArts);
            bundle3.statAdjustments.Add(Stat.Scholarship, 5f);
            bundle3.statAdjustments.Add(Stat.Persuasion, 5f);
            bundle3.statExpAdjustments.Add(Stat.Arcane, statXpAdjustment);
            bundle3.upgradeBuffs.Add("ArcaneUpgrade_ArcaneResistance", resistanceUpgradeStacks);
            // Here the doubled resistance is Fire, at 8 stacks, with Arcane at 4.
            bundle3.upgradeBuffs.Add("FireUpgrade_FireResistance", resistanceUpgradeStacks * 2);
            bundle3.upgradeBuffs.Add("ArcaneUpgrade_ArcaneXPGain", xpGainUpgradeStacks);
            bundle3.upgradeBuffs.Add("FireUpgrade_FireXPGain", xpGainUpgradeStacks);
            bundle3.upgradeBuffs.Add("EarthUpgrade_EarthXPGain", xpGainUpgradeStacks);
            var staff = Weapon.CreateWeapon(utility.random, WeaponType.Staff, 0, false, false);
            bundle3.items.Add(staff);
            bundle3.rewards.Add(new ItemReward(staff));
            var axe = Weapon.CreateWeapon(utility.random, WeaponType.Axe, 0, false, false);
            bundle3.items.Add(axe);
            bundle3.rewards.Add(new ItemReward(axe));
            var bandage = new Bandage();
            bundle3.items.Add(bandage);
            bundle3.rewards.Add(new ItemReward(bandage));
            // At 200 gold this bundle gives the least of the three, against 240 and 280.
            int gold3 = 200;
            bundle3.gold = gold3;
            bundle3.rewards.Add(new GoldReward(gold3));
            bundles.Add(bundle3);
        }

        /// <summary>
        /// Picks the adjective, shows the birth text with two choices whose payload strings
        /// ChooseSex compares, and starts the character creator music loop.
        /// </summary>
        public override void StartMenu(object payload = null)
        {
            string line1 = "A warm darkness surrounds you.\nSuddenly the walls begin to close in. You are being pressed from all sides. Just before it seems like the weight of the world will crush you, it relents. You twist away, seeking peace. It returns. You wriggle and writhe as this irresistible force thrusts you from your sanctuary.\n\nThen a deluge of sound crashes over you. Light floods your eyes.";

            // The adjective chosen here stays fixed for the rest of the encounter, because
            // ConfirmName reads the field instead of choosing again.
            adjective = utility.Choose("a beautiful", "a healthy", "a sickly", "a splotchy", "a large", "a small", "an active", "a wonderful", "a stunning", "an ugly");
            line = "\n\nThe midwife joyfully announces, \"It's " + adjective + " baby ...\"";
            text = line1 + line;

            EncounterMenu.Clear();

            // "boy" is the exact string ChooseSex tests for; "girl" simply takes its else branch.
            EncounterMenu.MenuAdd("Boy!", ChooseSex, "boy");
            EncounterMenu.MenuAdd("Girl!", ChooseSex, "girl");

            UpdateText(text);
            MasterAudio.PlaySoundAndForget("MX_CharacterCreator_Loop");
        }

        /// <summary>
        /// Any payload other than "boy", null included, is treated as girl. The gender is stored on
        /// the player before the name fields open. The fields get generator functions instead of
        /// fixed names, so each call gives a new random name from the player's race or the world's
        /// last-name list.
        /// </summary>
        private void ChooseSex(object payload = null)
        {
            var gender = payload as string;
            bool isMale;
            if (gender == "boy")
            {
                genderName = "boy";
                line = line.Replace("...", "boy!");
                isMale = true;
            }
            else
            {
                genderName = "girl";
                line = line.Replace("...", "girl!");
                isMale = false;
            }

            text = "The baby " + gender + "'s name is ...";

            Player player = Game.Instance.player;
            player.Set(Facts.gender, isMale);

            // Which first-name function is used follows the sex just stored; the family-name
            // function is the same for both.
            Func<string> firstNameGenerator = isMale
                ? ()=>player.Race.GetCharacterFirstNameMale(utility.random)
                : ()=>player.Race.GetCharacterFirstNameFemale(utility.random);

            Func<string> lastNameGenerator = () => WorldGenerator.names.GenerateLastName(utility.random);

            HUDController.Instance.encounterManagerUI.ShowInputFields(firstNameGenerator, lastNameGenerator);


            EncounterMenu.Clear();

            EncounterMenu.MenuAdd("Continue", ConfirmName);

            UpdateText(text);
        }
        
        /// <summary>
        /// Reads the two input fields, first name then family name, and replaces blank ones with
        /// "Nameless" and "Nobody". The quickCharacterCreation setting decides whether Continue
        /// leads to the starting bundles or to the mentor menu.
        /// </summary>
        private void ConfirmName(object payload = null)
        {
            var names = HUDController.Instance.encounterManagerUI.HideInputFields();

            string first = names[0];
            string last = names[1];

            if (first.IsEmpty()) { first = "Nameless"; }
            if (last.IsEmpty()) { last = "Nobody"; }

            Game.Instance.player.Set(Facts.firstName, first);
            // Both names are stored before FullName is read for the midwife's announcement below.
            Game.Instance.player.FamilyImmediate.SetFamilyName(last);

            text = "The midwife proclaims, \"It's " + adjective + " baby " + genderName + " named " + Game.Instance.player.FullName + "!\"";

            EncounterMenu.Clear();

            if(ApplicationMaster.Instance.Settings.quickCharacterCreation)
            {
                EncounterMenu.MenuAdd("Continue", QuickStart);
            }
            else
            {
                EncounterMenu.MenuAdd("Continue", ChooseInterests);
            }
            
            UpdateText(text);
        }

        /// <summary>
        /// Adds one entry per bundle in list order, with its cached tooltip and the bundle itself
        /// as payload, so StartingOption knows which one was picked.
        /// </summary>
        private void QuickStart(object payload = null)
        {
            titleText = "Growing Up Fast";

            text = "You are visited by the gift of magic at an extraordinarily early age and by the time you are old enough to study under a mage, you are tired of waiting. Adventure is calling your name. You know you'll miss the opportunity to make lifelong friends and allies if you skip school, but you've always learned better the hard way. At dawn, you fill a burlap sack with a few things from around the house, leave a hasty note for your parents, and head out into the wide world.";

            EncounterMenu.Clear();

            for (int i = 0; i < bundles.Count; i++)
            {
                EncounterMenu.MenuAdd(bundles[i].bundleTitle, bundles[i].GetTooltip(), StartingOption, true, bundles[i]);
            }

            UpdateText(text);
        }

        /// <summary>
        /// The payload must be a StartingBundle. Apply runs before AddRange, so the spell and
        /// upgrade rewards that Apply appends are copied along with the item and gold rewards.
        /// </summary>
        private void StartingOption(object payload = null)
        {
            StartingBundle bundle = payload as StartingBundle;

            bundle.Apply();
            rewards.AddRange(bundle.rewards);

            FinishQuickStart();
        }

        /// <summary>
        /// Finishes the quick path: marks every interest known, makes the owner of the hometown
        /// Conclave the teacher, gives the three classmates jobs and relationship rewards, names a
        /// rival and closes character creation.
        /// </summary>
        private void FinishQuickStart()
        {
            Player player = Game.Instance.player;
            foreach (var interest in player.Interests.interests.Values)
            {
                interest.known = true;
            }

            Building building = Game.Instance.player.Hometown.GetBuildingOfBuildingType(BuildingType.Conclave);
            // Positions are filled before Owner is read, and that owner becomes the teacher.
            building.FillPositions();
            Character teacher = building.Owner;

            player.Meet(teacher);
            // Records the same CCTeacher memory type that SetUpRewards looks up at the end of the
            // long path.
            player.brain.Remember(MemoryType.CCTeacher, player, "Took lessons from this teacher.", teacher);
            Relationship relationshipWithTeach = teacher.RelationshipWithPlayer();
            rewards.Add(new RelationshipReward(teacher, relationshipWithTeach.GetState(), (int)relationshipWithTeach.strength));

            var students = new List<Character>()
            {
                characterCreationQuest.GetVariable<Character>("student1"),
                characterCreationQuest.GetVariable<Character>("student2"),
                characterCreationQuest.GetVariable<Character>("student3")
            };

            foreach (var student in students)
            {
                // Each classmate gets a new HouseMage job and a Conclave in their hometown, and is
                // met before their relationship is read for the reward.
                Job job = Job.Create(JobType.HouseMage);
                student.StartNewJob(utility.random, job);
                EnsureStudentHasConclave(student);

                player.Meet(student);
                Relationship relationshipWithStudent = student.RelationshipWithPlayer();
                rewards.Add(new RelationshipReward(student, relationshipWithStudent.GetState(), (int)relationshipWithStudent.strength));
            }

            // The rival is picked from the three with ChooseOne, not by relationship strength as
            // DetermineRival does on the long path.
            Character rival = students.ChooseOne();
            player.Meet(rival);
            player.brain.Remember(MemoryType.CCRival, player, "Became rivals in school.", rival);

            // Passing rewards makes CloseCharacterCreation apply the delayed gains, open the
            // summary and equip gear; EndEncounter follows.
            CloseCharacterCreation(rewards);

            EndEncounter();
        }

        /// <summary>
        /// Only forwards to InterestList, which is also the target of every Back entry on the
        /// mentor pages.
        /// </summary>
        private void ChooseInterests(object payload = null)
        {
            InterestList();
        }

        /// <summary>
        /// Builds the mentor menu from the flags rolled in Setup. The village children entry is
        /// always added, so the menu is never empty even if no mentor was rolled.
        /// </summary>
        private void InterestList(object payload = null)
        {
            titleText = "Childhood Interests";

            text = "As you grow, so do your chores. The life of a peasant is not an easy one. Still, your days are full and your nights are quiet and your companions are never far away. \nWho do you spend the most time with in the village?";

            EncounterMenu.Clear();

            if (ranger)
            {
                // Each mentor entry carries its tooltip string and opens an info page; the same
                // string is shown again on that page.
                EncounterMenu.MenuAdd("Larnahan the Ranger - Rugged and solitary man of action.", RangerTooltip(), RangerInfo);
            }

            if (bard)
            {
                EncounterMenu.MenuAdd("Tamlenia the Bard - Life of the feast.", BardTooltip(), BardInfo);
            }

            if (innkeeper)
            {
                EncounterMenu.MenuAdd("Oriward the Innkeeper - Retired adventurer.", InnkeeperTooltip(), InnkeeperInfo);
            }

            if (scholar)
            {
                EncounterMenu.MenuAdd("Alidona the Scholar - Disciple of the written word.", ScholarTooltip(), ScholarInfo);
            }

            if (tailor)
            {
                EncounterMenu.MenuAdd("Jakman the Tailor - Master craftsman.", TailorTooltip(), TailorInfo);
            }

            EncounterMenu.MenuAdd("Village Children - Random interests, dislikes, and skills.", VillageKidsTooltip(), RandomInfo);

            UpdateText(text);
        }

        #region Ranger
        /// <summary>
        /// This text and the values applied in RangerSelection are separate literals, so changing
        /// one does not change the other.
        /// </summary>
        private string RangerTooltip() => "Skills: Survival +5, Athletics +5\nConversation Interests: +Nature, +Hunting, +Fishing, +Riding, -Astronomy, -Politics";
        private void RangerInfo(object payload = null)
        {
            titleText = "Larnahan the Ranger";
            
            text = "Tough, confident, and cunning, Larnahan has survived by trusting his senses. He speaks to you only when he has something worth saying and the two of you spend many wordless hours in the wilderness.";
            text += $"\n\n{RangerTooltip()}";

            EncounterMenu.Clear();

            EncounterMenu.MenuAdd("Choose Larnahan", RangerSelection);
            EncounterMenu.MenuAdd("Back", InterestList);

            UpdateText(text);
        }

        /// <summary>
        /// Replaces all interests with six entries, four with random positive weights and two with
        /// negated ones, adds 5 to two stats, then hands off to InterestChoice.
        /// </summary>
        private void RangerSelection(object payload = null)
        {
            Player player = Game.Instance.player;
            player.Interests.interests.Clear();
            player.Interests.interests[Interests.Nature] = new Interest(Interests.Nature, utility.d6());
            player.Interests.interests[Interests.Hunting] = new Interest(Interests.Hunting, utility.d6());
            player.Interests.interests[Interests.Fishing] = new Interest(Interests.Fishing, utility.d6());
            player.Interests.interests[Interests.Riding] = new Interest(Interests.Riding, utility.d6());
            player.Interests.interests[Interests.Astronomy] = new Interest(Interests.Astronomy, -utility.d6());
            player.Interests.interests[Interests.Politics] = new Interest(Interests.Politics, -utility.d6());
            player.AdjustStat(Stat.Survival, 5);
            player.AdjustStat(Stat.Athletics, 5);

            InterestChoice();
        }
        #endregion

        #region Bard
        private string BardTooltip() => "Skills: Perform +5, Stealth +5\nConversation Interests: +Music, +SmallTalk, +Tales, +Gambling, -Monsters, -Hunting";
        private void BardInfo(object payload = null)
        {
            titleText = "Tamlenia the Bard";

            text = "Tamlenia hasn't yet met the person she couldn't win over with charm or wit. Every night in the inn, she delights with songs and stories of peaceful days long past and you drink up every skillful word.";
            text += $"\n\n{BardTooltip()}";

            EncounterMenu.Clear();
            EncounterMenu.MenuAdd("Choose Tamlenia", BardSelection);
            EncounterMenu.MenuAdd("Back", InterestList);

            UpdateText(text);
        }

        /// <summary>
        /// Same pattern as the ranger, with the bard's six interests and 5 added to Perform and
        /// Stealth.
        /// </summary>
        private void BardSelection(object payload = null)
        {
            Player player = Game.Instance.player;
            player.Interests.interests.Clear();
            player.Interests.interests[Interests.Music] = new Interest(Interests.Music, utility.d6());
            player.Interests.interests[Interests.SmallTalk] = new Interest(Interests.SmallTalk, utility.d6());
            player.Interests.interests[Interests.Tales] = new Interest(Interests.Tales, utility.d6());
            player.Interests.interests[Interests.Gambling] = new Interest(Interests.Gambling, utility.d6());
            player.Interests.interests[Interests.Monsters] = new Interest(Interests.Monsters, -utility.d6());
            player.Interests.interests[Interests.Hunting] = new Interest(Interests.Hunting, -utility.d6());
            player.AdjustStat(Stat.Perform, 5);
            player.AdjustStat(Stat.Stealth, 5);

            InterestChoice();
        }           
        #endregion

        #region Innkeeper
        private string InnkeeperTooltip() => "Skills: Strength +5, Handle Animal +5\nConversation Interests: +Brewing, +Food, +Travel, +Adventure, -Philosophy, -Fashion";
        private void InnkeeperInfo(object payload = null)
        {
            titleText = "Oriward the Innkeeper";

            text = "Oriward left the life of an adventurer behind when he sustained an arrow injury to his knee. Now you help him in the stable and the kitchen and he lives vicariously through travelers' tales of the wide world.";
            text += $"\n\n{InnkeeperTooltip()}";

            EncounterMenu.Clear();
            EncounterMenu.MenuAdd("Choose Oriward", InnkeeperSelection);
            EncounterMenu.MenuAdd("Back", InterestList);

            UpdateText(text);
        }

        /// <summary>
        /// Same pattern, with 5 added to Strength and HandleAnimal.
        /// </summary>
        private void InnkeeperSelection(object payload = null)
        {
            Player player = Game.Instance.player;
            player.Interests.interests.Clear();
            player.Interests.interests[Interests.Brewing] = new Interest(Interests.Brewing, utility.d6());
            player.Interests.interests[Interests.Adventuring] = new Interest(Interests.Adventuring, utility.d6());
            player.Interests.interests[Interests.Travel] = new Interest(Interests.Travel, utility.d6());
            player.Interests.interests[Interests.Food] = new Interest(Interests.Food, utility.d6());
            player.Interests.interests[Interests.Philosophy] = new Interest(Interests.Philosophy, -utility.d6());
            player.Interests.interests[Interests.Fashion] = new Interest(Interests.Fashion, -utility.d6());
            player.AdjustStat(Stat.Strength, 5);
            player.AdjustStat(Stat.HandleAnimal, 5);

            InterestChoice();
        }
        #endregion

        #region Scholar
        private string ScholarTooltip() => "Skills: Scholarship +5, Persuasion +5\nConversation Interests: +Politics, +Philosophy, +History, +Astronomy, -Tales, -Fighting Arts";
        private void ScholarInfo(object payload = null)
        {
            titleText = "Alidona the Scholar";

            text = "Alidona is a meticulous scholar with a sharp mind and a subtle tongue. 'Glory may be shaped with steel but it is tempered with the pen', she reminds you as you help her compile her notes on the Fall of Lost Narcedon.";
            text += $"\n\n{ScholarTooltip()}";

            EncounterMenu.Clear();
            EncounterMenu.MenuAdd("Choose Alidona", ScholarSelection);
            EncounterMenu.MenuAdd("Back", InterestList);

            UpdateText(text);
        }

        /// <summary>
        /// The stats are raised before the interests are cleared here, unlike the other mentors.
        /// </summary>
        private void ScholarSelection(object payload = null)
        {
            Player player = Game.Instance.player;

            player.AdjustStat(Stat.Scholarship, 5);
            player.AdjustStat(Stat.Persuasion, 5);

            player.Interests.interests.Clear();
            player.Interests.interests[Interests.Politics] = new Interest(Interests.Politics, utility.d6());
            player.Interests.interests[Interests.Philosophy] = new Interest(Interests.Philosophy, utility.d6());
            player.Interests.interests[Interests.History] = new Interest(Interests.History, utility.d6());
            player.Interests.interests[Interests.Astronomy] = new Interest(Interests.Astronomy, utility.d6());
            player.Interests.interests[Interests.Tales] = new Interest(Interests.Tales, -utility.d6());
            player.Interests.interests[Interests.FightingArts] = new Interest(Interests.FightingArts, -utility.d6());

            InterestChoice();
        }
        #endregion

        #region Tailor
        private string TailorTooltip() => "Skills: Perception +10\nConversation Interests: +Needlepoint, +Commerce, +Fashion, +Art, -Small Talk, -Brewing";
        private void TailorInfo(object payload = null)
        {
            titleText = "Jakman the Tailor";

            text = "Do it once, do it right, do it well. Jakman would often mutter these words as you held the fabric in place. A man of keen eye and exquisite taste with the business acumen to pay for it.";
            text += $"\n\n{TailorTooltip()}";

            EncounterMenu.Clear();
            EncounterMenu.MenuAdd("Choose Jakman", TailorSelection);
            EncounterMenu.MenuAdd("Back", InterestList);

            UpdateText(text);
        }

        /// <summary>
        /// The only mentor that puts all its stat bonus into one stat: 10 added to Perception.
        /// </summary>
        private void TailorSelection(object payload = null)
        {
            Player player = Game.Instance.player;
            player.Interests.interests.Clear();
            player.Interests.interests[Interests.Needlepoint] = new Interest(Interests.Needlepoint, utility.d6());
            player.Interests.interests[Interests.Commerce] = new Interest(Interests.Commerce, utility.d6());
            player.Interests.interests[Interests.Fashion] = new Interest(Interests.Fashion, utility.d6());
            player.Interests.interests[Interests.Art] = new Interest(Interests.Art, utility.d6());
            player.Interests.interests[Interests.SmallTalk] = new Interest(Interests.SmallTalk, -utility.d6());
            player.Interests.interests[Interests.Brewing] = new Interest(Interests.Brewing, -utility.d6());
            player.AdjustStat(Stat.Perception, 10);

            InterestChoice();
        }
        #endregion

        #region Random
        /// <summary>
        /// Like the other tooltips, this is a separate literal from what RandomSelection does.
        /// </summary>
        private string VillageKidsTooltip() => "Skills: Three random skills +3\nConversation Interests: Four random interests.";
        private void RandomInfo(object payload = null) // Player's friend are all the village kids
        {
            titleText = "Village Children";
            
            text = "You bounce around the village, spending your time with someone different every day. Some make more of an impression than others.";
            text += $"\n\n{VillageKidsTooltip()}";

            EncounterMenu.Clear();
            EncounterMenu.MenuAdd("Choose Village Children", RandomSelection);
            EncounterMenu.MenuAdd("Back", InterestList);

            UpdateText(text);
        }

        /// <summary>
        /// GenerateInterests fills the cleared set. The three skill picks are independent, so one
        /// skill can come up two or three times and gain 6 or 9 instead of 3.
        /// </summary>
        private void RandomSelection(object payload = null)
        {
            Player player = Game.Instance.player;
            player.Interests.interests.Clear();
            player.Interests.GenerateInterests(utility.random);
            player.AdjustStat(utility.ChooseOne<Stat>(utility.random, Constants.allPlayerUsefulSkills), 3);
            player.AdjustStat(utility.ChooseOne<Stat>(utility.random, Constants.allPlayerUsefulSkills), 3);
            player.AdjustStat(utility.ChooseOne<Stat>(utility.random, Constants.allPlayerUsefulSkills), 3);

            InterestChoice();
        }
        #endregion

        /// <summary>
        /// Every mentor choice ends here. All current interests are marked known before the school
        /// encounters are queued.
        /// </summary>
        private void InterestChoice()
        {
            // The bard owns all known interests; make whatever is picked in charcreate "Known"
            foreach (var interest in Game.Instance.player.Interests.interests.Values)
            {
                interest.known = true;
            }
            
            QueueUpChildEncountersFromBard();
        }

        /// <summary>
        /// Builds the reward results, queues ten tagged encounters with rewards attached to some of
        /// them, and subscribes QueueUpFinalEncounter to run when the queue is done. This encounter
        /// then ends.
        /// </summary>
        private void QueueUpChildEncountersFromBard()
        {
            // Five resistance results of 4 stacks each; the one list is reused by all three
            // resistanceUpgrade encounters.
            var arcaneResistance = PhaseResult.CreateFromUpgrade("ArcaneUpgrade_ArcaneResistance", resistanceUpgradeStacks);
            var fireResistance = PhaseResult.CreateFromUpgrade("FireUpgrade_FireResistance", resistanceUpgradeStacks);
            var iceResistance = PhaseResult.CreateFromUpgrade("IceUpgrade_IceResistance", resistanceUpgradeStacks);
            var stormResistance = PhaseResult.CreateFromUpgrade("StormUpgrade_StormResistance", resistanceUpgradeStacks);
            var earthResistance = PhaseResult.CreateFromUpgrade("EarthUpgrade_EarthResistance", resistanceUpgradeStacks);

            List<PhaseResult> resistance = new List<PhaseResult>
            {
                arcaneResistance,
                fireResistance,
                iceResistance,
                stormResistance,
                earthResistance
            };
            
            // The five XP gain results are likewise shared by all three xpUpgrade encounters.
            var arcaneXP = PhaseResult.CreateFromUpgrade("ArcaneUpgrade_ArcaneXPGain", xpGainUpgradeStacks);
            var fireXP = PhaseResult.CreateFromUpgrade("FireUpgrade_FireXPGain", xpGainUpgradeStacks);
            var iceXP = PhaseResult.CreateFromUpgrade("IceUpgrade_IceXPGain", xpGainUpgradeStacks);
            var stormXP = PhaseResult.CreateFromUpgrade("StormUpgrade_StormXPGain", xpGainUpgradeStacks);
            var earthXP = PhaseResult.CreateFromUpgrade("EarthUpgrade_EarthXPGain", xpGainUpgradeStacks);

            List<PhaseResult> xpGain = new List<PhaseResult>
            {
                arcaneXP,
                fireXP,
                iceXP,
                stormXP,
                earthXP
            };

            // Kept in the field because the epilogue is picked only after the queue finishes, when
            // QueueUpFinalEncounter attaches these twelve to its menu items.
            exitBundles = new List<PhaseResult>
            {
                CreateExpelledBundle1(),
                CreateExpelledBundle2(),
                CreateExpelledBundle3(),
                CreateExpelledBundle4(),
                CreateExpelledBundle5(),
                CreateExpelledBundle6(),
                CreateExpelledBundle7(),
                CreateExpelledBundle8(),
                CreateExpelledBundle9(),
                CreateExpelledBundle10(),
                CreateExpelledBundle11(),
                CreateExpelledBundle12()
            };

            // Ten slots. Fall, Winter and Spring each appear twice, so the filter below keeps a
            // repeated tag from giving the same encounter twice.
            var encounterTags = new List<string> { "Vision", "Year1", "Fall", "Winter", "Year2", "Winter", "Spring", "Year3", "Fall", "Spring" };
            // Matched to encounterTags by index: slots 2, 5 and 8 get xpUpgrade, slots 3, 6 and 9
            // get resistanceUpgrade, and an empty string leaves that encounter's menu as it is.
            var rewardBundles = new List<string> { "", "", "xpUpgrade", "resistanceUpgrade", "", "xpUpgrade", "resistanceUpgrade", "", "xpUpgrade", "resistanceUpgrade" };

            // On a length mismatch it logs and returns before anything is queued, the final
            // encounter is subscribed or EndEncounter is called.
            if(encounterTags.Count != rewardBundles.Count)
            {
                DLogger.Error(830, $"Character creation encounter templates are out of sync. Content: {encounterTags.Count} Rewards: {rewardBundles.Count}");
                return;
            }

            var encounters = new List<EncounterCustom>();

            for (int t = 0; t < encounterTags.Count; t++)
            {
                // Draws from the encounters with this tag that were not already chosen for an
                // earlier slot.
                EncounterCustom encounter = (from x in RandomEncounters.GetEncountersWithTag(encounterTags[t]) where !encounters.Contains(x) select x).ChooseOne();
                if (rewardBundles[t] != "")
                {
                    // The nested conditional maps the reward name to its list. Any other non-empty
                    // name passes null, which SetupCustomCharacterEncounter treats as no change.
                    encounter = SetupCustomCharacterEncounter(encounter, rewardBundles[t] == "xpUpgrade" ? xpGain : rewardBundles[t] == "resistanceUpgrade" ? resistance : rewardBundles[t] == "exit" ? exitBundles : null);
                }
                encounters.Add(encounter);
                // Each queued encounter is linked to characterCreationQuest, the same quest the
                // epilogue and rival choice read.
                encounter.quest = characterCreationQuest;
                HUDController.Instance.encounterManagerUI.QueueEncounter(encounter);
            }

            // Subscribed after all ten are queued; QueueUpFinalEncounter removes itself on its
            // first call, so it runs once.
            HUDController.Instance.encounterManagerUI.onFinishEncounterQueue += QueueUpFinalEncounter;

            EndEncounter();
        }

        /// <summary>
        /// Finds the menu items that lead to a stage granting a character creation reward, and
        /// gives each one the action and tooltip text of the next phase result. The encounter
        /// object is changed in place, and the method returns that same object in every branch.
        /// </summary>
        private EncounterCustom SetupCustomCharacterEncounter(EncounterCustom encounter, List<PhaseResult> phaseResults = null)
        {
            if (phaseResults != null)
            {
                var itemsOfInterest = new List<QuestMenuItem>();
                foreach(var stage in encounter.stages)
                {
                    foreach (var q in stage.menuItems)
                    {
                        foreach (var effect in q.effectsSuccess.OfType<EncounterEffectMoveToStage>().ToList())
                        {
                            // The effect's target stage is looked up in the same encounter. One
                            // matching effect is enough, and the break stops the same item from
                            // being added twice.
                            if (encounter.stages[effect.stage].stageEnterQuestEffects.OfType<QuestEffectCustom>().Any(x => x.type == QuestEffectTypeCustom.GetCharacterCreationReward))
                            {
                                itemsOfInterest.Add(q);
                                break;
                            }
                        }                        
                    }
                }

                // Works on a copy, so taking entries for this encounter leaves the caller's list,
                // which other encounters also use, as it was.
                var phasesOrdered = new List<PhaseResult>(phaseResults);

                // More reward items than results is logged as fatal and the encounter is returned
                // unchanged. Fewer is allowed: a list of five against three reward items uses
                // three and ignores the rest.
                if (itemsOfInterest.Count > phaseResults.Count)
                {
                    DLogger.Error(824, $"Not enough {nameof(phaseResults)} ({phaseResults.Count}) for the menu items in {nameof(encounter.stages)} ({encounter.stages.Count}). {encounter.titleText} (id: {encounter.id}). Returning the {nameof(EncounterCustom)} as-is.", ErrorSeverity.Fatal, ProcessTag.Quest);
                    return encounter;
                }

                for (int i = 0, count = itemsOfInterest.Count; i < count; i++)
                {
                    var item = itemsOfInterest[i];

                    // Each item takes its own entry from the copy, so two items in one encounter
                    // never get the same result.
                    var multiPhaseResult = phasesOrdered.Take();

                    // Existing QuestEffectAction entries are removed so the item runs only the new
                    // action; its other success effects stay.
                    item.effectsSuccess.RemoveAll(x => x is QuestEffectAction);

                    item.effectsSuccess.Add(new QuestEffectAction(multiPhaseResult.action));
                    // The regex removes "<s></s>" and the text after it on that line, then the
                    // marker and new text are added. "Study<s></s>+ Old" becomes "Study" and then
                    // "Study<s></s>+ New", so the text is replaced rather than stacked.
                    item.tooltip = Regex.Replace(item.tooltip, (@"<s><\/s>.+"),"");
                    item.tooltip = item.tooltip+"<s></s>"+multiPhaseResult.tooltipAddition;
                }
            }
                
            return encounter;
        }

        /// <summary>
        /// Removes itself from the queue-finished event first, then picks the epilogue tag from the
        /// quest scores and prepares one encounter with that tag.
        /// </summary>
        private void QueueUpFinalEncounter()
        {
            HUDController.Instance.encounterManagerUI.onFinishEncounterQueue -= QueueUpFinalEncounter;

            string encounterType = PickFinalEncounterTag(characterCreationQuest);

            EncounterCustom encounter = RandomEncounters.GetEncountersWithTag(encounterType).ChooseOne();

            // When no encounter has the tag, the scores are logged, and closing without a payload
            // skips the delayed gains, summary window and equipment step, but still starts the
            // tower quest.
            if (encounter == null)
            {
                int HEART = characterCreationQuest.GetVariable<int>("HEART");
                int BODY = characterCreationQuest.GetVariable<int>("BODY");
                int MIND = characterCreationQuest.GetVariable<int>("MIND");

                DLogger.Error(845, $"No final encounter could be found for '{encounterType}'. Heart: {HEART} Body: {BODY} Mind: {MIND}.", ErrorSeverity.Fatal, ProcessTag.Quest);
                CloseCharacterCreation();
                return;
            }

            // The return value is not needed, because the encounter is changed in place. This
            // relies on exitBundles having been built earlier in QueueUpChildEncountersFromBard.
            SetupCustomCharacterEncounter(encounter, exitBundles);

            encounter.quest = characterCreationQuest;

            // The queue has just finished, so this last encounter is run, not queued. The handler
            // subscribes before it runs, so it runs when this encounter finishes the queue.
            HUDController.Instance.encounterManagerUI.onFinishEncounterQueue += OnFinishEncounterEncounterManagerQueue;
            HUDController.Instance.encounterManagerUI.RunEncounter(encounter);
        }

        /// <summary>
        /// Runs once the epilogue finishes the queue. Rewards are gathered first, then the rival
        /// step adds the classmate rewards, then the summary opens; the handler removes itself
        /// last, so it runs once.
        /// </summary>
        public void OnFinishEncounterEncounterManagerQueue()
        {
            SetUpRewards();
            DetermineRival();
            CloseCharacterCreation(rewards);
            HUDController.Instance.encounterManagerUI.onFinishEncounterQueue -= OnFinishEncounterEncounterManagerQueue;
        }

        /// <summary>
        /// Applies delayed experience gains, then adds rewards for all unlocked spells, for active
        /// first-level minor-upgrade buffs, and for the teacher relationship.
        /// </summary>
        private void SetUpRewards()
        {
            // Delayed gains are applied here and again inside CloseCharacterCreation.
            Game.Instance.player.statExp.ApplyDelayedGains(true);

            var minorUpgrades = MagicProgressionConfig.Config.schoolMinorUpgradesData.SelectMany(data => data.upgradeUnlockDataList).Select(data => data.upgrade.buffGuidsPerLevel?[0]);
            var minorUpgradesBuffs = Game.Instance.player.GetAllActiveBuffs().Where(buff => buff.template != null).Where(buff => minorUpgrades.Contains(buff.template.Id));

            foreach (var spell in Spells.GetPlayerMagicProgressionManager().unlockedSpellsGuids)
            {
                rewards.Add(new SpellReward(spell));
            }

            foreach (var buff in minorUpgradesBuffs)
            {
                rewards.Add(new UpgradeReward(buff));
            }

            // The teacher is whoBy of the first CCTeacher memory; First throws if that memory list
            // is empty.
            var teacher = (Character)Game.Instance.player.brain.memories[MemoryType.CCTeacher].First().whoBy;
            Relationship relationshipWithTeacher = teacher.RelationshipWithPlayer();
            rewards.Add(new RelationshipReward(teacher, relationshipWithTeacher.GetState(), (int)relationshipWithTeacher.strength));
        }

        /// <summary>
        /// Gives each classmate a HouseMage job and a Conclave, adds their relationship rewards,
        /// and records as rival the classmate with the weakest relationship.
        /// </summary>
        private void DetermineRival()
        {
            Player player = Game.Instance.player;

            var students = new List<Character>()
            {
                characterCreationQuest.GetVariable<Character>("student1"),
                characterCreationQuest.GetVariable<Character>("student2"),
                characterCreationQuest.GetVariable<Character>("student3")
            };

            foreach (var student in students)
            {
                Job job = Job.Create(JobType.HouseMage);
                student.StartNewJob(utility.random, job);
                EnsureStudentHasConclave(student);

                Relationship relationshipWithStudent = student.RelationshipWithPlayer();
                rewards.Add(new RelationshipReward(student, relationshipWithStudent.GetState(), (int)relationshipWithStudent.strength));
            }

            // Starting from the first classmate, a later one replaces the rival only if strictly
            // weaker. With strengths 10, -5 and -5 the second classmate becomes rival; the tie
            // with the third keeps the earlier one.
            Character rival = students[0];
            float relationship = students[0].RelationshipWithPlayer().strength;

            for (int i = 1; i < students.Count; i++)
            {
                float max = students[i].RelationshipWithPlayer().strength;

                if (max >= relationship)
                {
                    continue;
                }

                rival = students[i];
                relationship = max;
            }

            // Only the rival memory is recorded here. The teacher memory read by SetUpRewards is
            // expected to exist already.
            player.brain.Remember(MemoryType.CCRival, player, "Became rivals in school.", rival);
        }

        /// <summary>
        /// Make sure the student has a Conclave nearby.
        /// </summary>
        /// <param name="student"></param>
        private void EnsureStudentHasConclave(Character student)
        {
            // The building type is added to the town's list if it is missing, whether or not
            // buildings exist yet.
            var town = student.Hometown;
            if (!town.buildingTypes.Contains(BuildingType.Conclave))
            {
                town.buildingTypes.Add(BuildingType.Conclave);
            }
            // When Buildings is null or empty only the type is recorded. A Conclave is built at
            // once only when buildings already exist and none of them is a Conclave.
            if (town.Buildings != null && town.Buildings.Count > 0)
            {
                if (!town.Buildings.OfType<Conclave>().Any())
                {
                    town.ForceBuildBuilding(new Conclave(), town);
                }
            }
        }

        /// <summary>
        /// Static, and has the same object-payload shape as the menu callbacks. It plays the end
        /// music and switches the town view on every call.
        /// </summary>
        public static void CloseCharacterCreation(object payload = null)
        {
            MasterAudio.PlaySoundAndForget("MX_CharacterCreator_End");
            Messenger<TownVicinity>.Broadcast(Events.TownVicinityChanged, TownVicinity.TownLocationView);

            // Only a reward list as payload leads to the delayed gains, the summary window and
            // equipping the best gear; null or any other payload skips all three.
            if (payload is List<CharacterCreationReward> rewards)
            {
                Game.Instance.player.statExp.ApplyDelayedGains(true);
                CharacterCreationSummaryWindow.Create(summaryTitle, summaryDescription, rewards);
                Game.Instance.player.EquipBestEquipment();
            }

            // The tower quest starts on every call, including the failure path in
            // QueueUpFinalEncounter.
            TowerQuestSystem.StartTowerQuest();
        }

        // Helper function to select which epilogue encounter will be presented at the end of a normal character creation run
        private string PickFinalEncounterTag(Quest quest)
        {
            // Maps a score to a tier through the constants used as labels: LOW to Between(0, 1),
            // MEDIUM to Between(2, 3), HIGH to Between(4, 6). Any other type value returns false.
            bool matches(int x, int type)
            {
                switch (type)
                {
                    case LOW:
                        return x.Between(0, 1); 
                    case MEDIUM:
                        return x.Between(2, 3);
                    case HIGH:
                        return x.Between(4, 6);
                    default:
                        return false;
                }
            }

            // Example: HEART 5, MIND 0 and BODY 2 give HIGH, LOW and MEDIUM, which matches the
            // first row, "Civil War".
            var endingScores = DefineEndingScores();
            int HEART = quest.GetVariable<int>("HEART");
            int BODY = quest.GetVariable<int>("BODY");
            int MIND = quest.GetVariable<int>("MIND");

            // The tuple is taken apart as title, heart, mind, body, and each score is checked
            // against the column of the same name, whatever order the columns are written in.
            foreach (var (title, heart, mind, body) in endingScores)
            {
                if (matches(HEART, heart) && matches(BODY, body) && matches(MIND, mind))
                {
                    return title;
                }
            }

            // Score combinations that match no row fall back to "Expelled".
            return "Expelled";
        }

        /// <summary>
        /// Defines epilogue encounters and their respective end requirement stat encounter tiers.<br/>
        /// FIRST OPTION WINS!
        /// </summary>
        /// <returns></returns>
        private static List<(string title, int heart, int mind, int body)> DefineEndingScores()
        {
            // Rows are tried from the top and the first full match wins. The twelve rows cover 12
            // of the 27 tier combinations. All three scores HIGH, for example, matches no row and
            // falls back to "Expelled", the same tag as the HIGH, LOW, LOW row.
            return new List<(string title, int heart, int mind, int body)>()
            {
              // |          Title           | Heart | Mind  | Body |
                 ("Civil War",                  HIGH,LOW,MEDIUM),
                 ("Mage Killed",                HIGH,MEDIUM,LOW),
                 ("Expelled",                   HIGH,LOW,LOW),
                 ("Monster Attack",             MEDIUM,HIGH,LOW),
                 ("Top Of The Class",           LOW,HIGH,MEDIUM),
                 ("Corruption in Conclave",     LOW,HIGH,LOW),
                 ("Comet",                      MEDIUM,LOW,HIGH),
                 ("Renegade Attack",            LOW,MEDIUM,HIGH),
                 ("Barely Passed",              LOW,LOW,HIGH),
                 ("Recruited by Renegades",     MEDIUM,LOW,MEDIUM),
                 ("Recruited by Fourth Order",  MEDIUM,MEDIUM,LOW),
                 ("Friendless",                 LOW,MEDIUM,MEDIUM)
            };
        }

        #region Expelled Bundle Creation
        /// <summary>
        /// Every expelled bundle follows this pattern: when the action runs it creates new items,
        /// adds each to the inventory and to rewards, and then adds gold. The tooltip text is fixed
        /// when the result is built and is kept separately from the action.
        /// </summary>
        private PhaseResult CreateExpelledBundle1()
        {
            return new PhaseResult(() =>
            {
                var sword = Weapon.CreateWeapon(utility.random, WeaponType.Sword1H, 0, false, false);
                Game.Instance.player.inventory.Add(sword, true);
                rewards.Add(new ItemReward(sword));

                var pickaxe = Gear.CreateGear(Gear.GearType.Pickaxe);
                Game.Instance.player.inventory.Add(pickaxe, true);
                rewards.Add(new ItemReward(pickaxe));

                var camp = new ItemCamp();
                Game.Instance.player.inventory.Add(camp, true);
                rewards.Add(new ItemReward(camp));

                var rations = new TrailRations();
                Game.Instance.player.inventory.Add(rations, true);
                rewards.Add(new ItemReward(rations));

                int gold = 240;
                Game.Instance.player.inventory.AddGold(gold, true);
                rewards.Add(new GoldReward(gold));
            }, $"Sword, Pickaxe, Camp, Trail Rations, {Tag.Gold(240)}");
        }

        /// <summary>
        /// Same pattern with 280 gold, the most of the twelve.
        /// </summary>
        private PhaseResult CreateExpelledBundle2()
        {
            return new PhaseResult(() =>
            {
                var axe = Weapon.CreateWeapon(utility.random, WeaponType.Axe, 0, false, false);
                Game.Instance.player.inventory.Add(axe, true);
                rewards.Add(new ItemReward(axe));

                var lockpicks = Gear.CreateGear(Gear.GearType.Lockpick);
                Game.Instance.player.inventory.Add(lockpicks, true);
                rewards.Add(new ItemReward(lockpicks));

                var antidote = new Antidote();
                Game.Instance.player.inventory.Add(antidote, true);
                rewards.Add(new ItemReward(antidote));

                var torch = Gear.CreateGear(Gear.GearType.Torch);
                Game.Instance.player.inventory.Add(torch, true);
                rewards.Add(new ItemReward(torch));

                int gold = 280;
                Game.Instance.player.inventory.AddGold(gold, true);
                rewards.Add(new GoldReward(gold));
            }, $"Axe, Lockpicks, Antidote, Torch, {Tag.Gold(280)}");
        }

        /// <summary>
        /// Two weapons here, bow and axe, with 200 gold.
        /// </summary>
        private PhaseResult CreateExpelledBundle3()
        {
            return new PhaseResult(() =>
            {
                var bow = Weapon.CreateWeapon(utility.random, WeaponType.Bow, 0, false, false);
                Game.Instance.player.inventory.Add(bow, true);
                rewards.Add(new ItemReward(bow));

                var axe = Weapon.CreateWeapon(utility.random, WeaponType.Axe, 0, false, false);
                Game.Instance.player.inventory.Add(axe, true);
                rewards.Add(new ItemReward(axe));

                var bandage = new Bandage();
                Game.Instance.player.inventory.Add(bandage, true);
                rewards.Add(new ItemReward(bandage));

                int gold = 200;
                Game.Instance.player.inventory.AddGold(gold, true);
                rewards.Add(new GoldReward(gold));
            }, $"Bow, Wood Axe, Bandages, {Tag.Gold(200)}");
        }

        /// <summary>
        /// The first bundle with armor: a cloth head piece and cloth feet piece from
        /// Armor.CreateArmor, each rolled with utility.random when the action runs.
        /// </summary>
        private PhaseResult CreateExpelledBundle4()
        {
            return new PhaseResult(() =>
            {
                var dagger = Weapon.CreateWeapon(utility.random, WeaponType.Dagger, 0, false, false);
                Game.Instance.player.inventory.Add(dagger, true);
                rewards.Add(new ItemReward(dagger));

                var hat = Armor.CreateArmor(utility.random, Material.Cloth, Slot.Head, 0);
                Game.Instance.player.inventory.Add(hat, true);
                rewards.Add(new ItemReward(hat));

                var shoes = Armor.CreateArmor(utility.random, Material.Cloth, Slot.Feet, 0);
                Game.Instance.player.inventory.Add(shoes, true);
                rewards.Add(new ItemReward(shoes));

                int gold = 100;
                Game.Instance.player.inventory.AddGold(gold, true);
                rewards.Add(new GoldReward(gold));
            }, $"Dagger, Cloth Hat, Cloth Shoes, {Tag.Gold(100)}");
        }

        /// <summary>
        /// Same pattern with four items and 260 gold.
        /// </summary>
        private PhaseResult CreateExpelledBundle5()
        {
            return new PhaseResult(() =>
            {
                var sword = Weapon.CreateWeapon(utility.random, WeaponType.Sword1H, 0, false, false);
                Game.Instance.player.inventory.Add(sword, true);
                rewards.Add(new ItemReward(sword));

                var bandage = new Bandage();
                Game.Instance.player.inventory.Add(bandage, true);
                rewards.Add(new ItemReward(bandage));

                var torch = Gear.CreateGear(Gear.GearType.Torch);
                Game.Instance.player.inventory.Add(torch, true);
                rewards.Add(new ItemReward(torch));

                var camp = new ItemCamp();
                Game.Instance.player.inventory.Add(camp, true);
                rewards.Add(new ItemReward(camp));

                int gold = 260;
                Game.Instance.player.inventory.AddGold(gold, true);
                rewards.Add(new GoldReward(gold));
            }, $"Sword, Bandages, Torch, Camp, {Tag.Gold(260)}");
        }

        /// <summary>
        /// 50 gold, the least of the twelve; the two-handed sword comes from WeaponType.Sword2H.
        /// </summary>
        private PhaseResult CreateExpelledBundle6()
        {
            return new PhaseResult(() =>
            {
                var greatsword = Weapon.CreateWeapon(utility.random, WeaponType.Sword2H, 0, false, false);
                Game.Instance.player.inventory.Add(greatsword, true);
                rewards.Add(new ItemReward(greatsword));

                var torch = Gear.CreateGear(Gear.GearType.Torch);
                Game.Instance.player.inventory.Add(torch, true);
                rewards.Add(new ItemReward(torch));

                var camp = new ItemCamp();
                Game.Instance.player.inventory.Add(camp, true);
                rewards.Add(new ItemReward(camp));

                var rations = new TrailRations();
                Game.Instance.player.inventory.Add(rations, true);
                rewards.Add(new ItemReward(rations));

                int gold = 50;
                Game.Instance.player.inventory.AddGold(gold, true);
                rewards.Add(new GoldReward(gold));
            }, $"Two-handed Sword, Torch, Camp, Trail Rations, {Tag.Gold(50)}");
        }

        /// <summary>
        /// The only bundle with cloth body armor, made for Slot.Body.
        /// </summary>
        private PhaseResult CreateExpelledBundle7()
        {
            return new PhaseResult(() =>
            {
                var bow = Weapon.CreateWeapon(utility.random, WeaponType.Bow, 0, false, false);
                Game.Instance.player.inventory.Add(bow, true);
                rewards.Add(new ItemReward(bow));

                var armor = Armor.CreateArmor(utility.random, Material.Cloth, Slot.Body, 0);
                Game.Instance.player.inventory.Add(armor, true);
                rewards.Add(new ItemReward(armor));

                var pickaxe = Gear.CreateGear(Gear.GearType.Pickaxe);
                Game.Instance.player.inventory.Add(pickaxe, true);
                rewards.Add(new ItemReward(pickaxe));

                int gold = 190;
                Game.Instance.player.inventory.AddGold(gold, true);
                rewards.Add(new GoldReward(gold));
            }, $"Bow, Cloth Armor, Pickaxe, {Tag.Gold(190)}");
        }

        /// <summary>
        /// The Polearm weapon type is shown as "Spear" in this tooltip.
        /// </summary>
        private PhaseResult CreateExpelledBundle8()
        {
            return new PhaseResult(() =>
            {
                var spear = Weapon.CreateWeapon(utility.random, WeaponType.Polearm, 0, false, false);
                Game.Instance.player.inventory.Add(spear, true);
                rewards.Add(new ItemReward(spear));

                var pickaxe = Gear.CreateGear(Gear.GearType.Pickaxe);
                Game.Instance.player.inventory.Add(pickaxe, true);
                rewards.Add(new ItemReward(pickaxe));

                var antidote = new Antidote();
                Game.Instance.player.inventory.Add(antidote, true);
                rewards.Add(new ItemReward(antidote));

                var torch = Gear.CreateGear(Gear.GearType.Torch);
                Game.Instance.player.inventory.Add(torch, true);
                rewards.Add(new ItemReward(torch));

                int gold = 260;
                Game.Instance.player.inventory.AddGold(gold, true);
                rewards.Add(new GoldReward(gold));
            }, $"Spear, Pickaxe, Antidote, Torch, {Tag.Gold(260)}");
        }

        /// <summary>
        /// The only bundle with wine, paired with 75 gold.
        /// </summary>
        private PhaseResult CreateExpelledBundle9()
        {
            return new PhaseResult(() =>
            {
                var sword = Weapon.CreateWeapon(utility.random, WeaponType.Sword1H, 0, false, false);
                Game.Instance.player.inventory.Add(sword, true);
                rewards.Add(new ItemReward(sword));

                var hat = Armor.CreateArmor(utility.random, Material.Cloth, Slot.Head, 0);
                Game.Instance.player.inventory.Add(hat, true);
                rewards.Add(new ItemReward(hat));

                var drink = new Wine();
                Game.Instance.player.inventory.Add(drink, true);
                rewards.Add(new ItemReward(drink));

                int gold = 75;
                Game.Instance.player.inventory.AddGold(gold, true);
                rewards.Add(new GoldReward(gold));
            }, $"Sword, Cloth Hat, Wine, {Tag.Gold(75)}");
        }

        /// <summary>
        /// Shares its 75 gold with bundle nine but has four items instead of three.
        /// </summary>
        private PhaseResult CreateExpelledBundle10()
        {
            return new PhaseResult(() =>
            {
                var greatsword = Weapon.CreateWeapon(utility.random, WeaponType.Sword2H, 0, false, false);
                Game.Instance.player.inventory.Add(greatsword, true);
                rewards.Add(new ItemReward(greatsword));

                var shoes = Armor.CreateArmor(utility.random, Material.Cloth, Slot.Feet, 0);
                Game.Instance.player.inventory.Add(shoes, true);
                rewards.Add(new ItemReward(shoes));

                var rations = new TrailRations();
                Game.Instance.player.inventory.Add(rations, true);
                rewards.Add(new ItemReward(rations));

                var torch = Gear.CreateGear(Gear.GearType.Torch);
                Game.Instance.player.inventory.Add(torch, true);
                rewards.Add(new ItemReward(torch));

                int gold = 75;
                Game.Instance.player.inventory.AddGold(gold, true);
                rewards.Add(new GoldReward(gold));
            }, $"Two-handed Sword, Cloth Shoes, Trail Rations, Torch, {Tag.Gold(75)}");
        }

        /// <summary>
        /// Same pattern with three items and 200 gold.
        /// </summary>
        private PhaseResult CreateExpelledBundle11()
        {
            return new PhaseResult(() =>
            {
                Weapon axe = Weapon.CreateWeapon(utility.random, WeaponType.Axe, 0, false, false);
                Game.Instance.player.inventory.Add(axe, true);
                rewards.Add(new ItemReward(axe));

                var shoes = Armor.CreateArmor(utility.random, Material.Cloth, Slot.Feet, 0);
                Game.Instance.player.inventory.Add(shoes, true);
                rewards.Add(new ItemReward(shoes));

                var torch = Gear.CreateGear(Gear.GearType.Torch);
                Game.Instance.player.inventory.Add(torch, true);
                rewards.Add(new ItemReward(torch));

                int gold = 200;
                Game.Instance.player.inventory.AddGold(gold, true);
                rewards.Add(new GoldReward(gold));
            }, $"Axe, Cloth Shoes, Torch, {Tag.Gold(200)}");
        }

        /// <summary>
        /// The Polearm type again, shown as "Spear", with 240 gold.
        /// </summary>
        private PhaseResult CreateExpelledBundle12()
        {
            return new PhaseResult(() =>
            {
                var polearm = Weapon.CreateWeapon(utility.random, WeaponType.Polearm, 0, false, false);
                Game.Instance.player.inventory.Add(polearm, true);
                rewards.Add(new ItemReward(polearm));

                var pickaxe = Gear.CreateGear(Gear.GearType.Pickaxe);
                Game.Instance.player.inventory.Add(pickaxe, true);
                rewards.Add(new ItemReward(pickaxe));

                var camp = new ItemCamp();
                Game.Instance.player.inventory.Add(camp, true);
                rewards.Add(new ItemReward(camp));

                var bandage = new Bandage();
                Game.Instance.player.inventory.Add(bandage, true);
                rewards.Add(new ItemReward(bandage));

                int gold = 240;
                Game.Instance.player.inventory.AddGold(gold, true);
                rewards.Add(new GoldReward(gold));
            }, $"Spear, Pickaxe, Camp, Bandages, {Tag.Gold(240)}");
        }
        #endregion
    }
}
