/*
 * Runs the Explore action on the player's current location as a Survival check. The check's
 * difficulty is the location's current ExploredAmount, and the result can then raise that amount.
 * ProcessInternal hands the check to EventCardManager with CompleteExplore as the callback.
 * CompleteExplore first searches for an undiscovered lair, then raises ExploredAmount and reveals
 * resources on success, or applies crit-fail damage. It finally shows the result card ahead of any
 * extra cards and refreshes the location stats and menu. Rain lowers the check by rainingModifier
 * and shapes the crit-fail outcome.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Archmage
{
    public class Explore : Interaction
    {
        /// <summary>
        /// Chance passed to Roll after a critical fail to decide whether the player also gains an
        /// injury; 16 by default.
        /// </summary>
        [Design]
        private int criticalFailInjuryChance = 16;
        /// <summary>
        /// Added to the Survival check in CompleteExplore when it rains, and shown in the tooltip
        /// by Modifier.
        /// </summary>
        private int rainingModifier = -4;
        /// <summary>
        /// Costs are charged by Interaction.Process right after ProcessInternal returns: 20 stamina
        /// and PassHours(8).
        /// </summary>
        public Explore() : base()
        {
            menuToAppearIn.Add("HEXSTART");
            title = "Explore";
            description = "Explore the surrounding area for anything of interest.\nExploration results are based on your best skill check.  To discover more, exceed your previous skill check.";
            successOther = "Uncover resources, wildlife, features, locations, and other hidden elements.";
            failOther = "Critical fails can result in damage, becoming lost, or being attacked.";
            skill = Stat.Survival;
            staminaCost = 20.0f;
            duration = 8;
            canSucceed = true;
            canFail = true;
            recordInteraction = false;
        }

        /// <summary>
        /// Ignores commandString, npc and the base SpecialRequirementsMet check; visibility depends
        /// only on the current location's CanExplore.
        /// </summary>
        public override bool ShowInMenu(string commandString, Character npc)
        {
            return Game.Instance.player.currentLocation.CanExplore;
        }

        /// <summary>
        /// Tooltip text only; the penalty itself is applied to the check in CompleteExplore.
        /// </summary>
        protected override string Modifier(Character npc)
        {
            if (Game.Instance.player.currentLocation.isRaining)
            {
                return $"\n\t{rainingModifier.GoodBadNumber()} modifier in rain.";
            }
            return "";
        }

        /// <summary>
        /// Difficulty is the location's current ExploredAmount, so each attempt is measured against
        /// the level already reached. The result arrives later through CompleteExplore.
        /// </summary>
        protected override void ProcessInternal()
        {
            difficulty = Game.Instance.player.currentLocation.ExploredAmount;
            EventCardManager.CardSkillCheck(
                skill, difficulty, CompleteExplore);
        }

        /// <summary>
        /// Callback for the card skill check; roll is fed into SkillCheck together with the rain
        /// modifier and ExploredAmount as difficulty.
        /// </summary>
        public void CompleteExplore(int roll)
        {
            List<EventCardData> cardDatas = new List<EventCardData>();
            Location location = Game.Instance.player.currentLocation;

            // Runs before the check, so a hidden lair is found whatever the roll, at most one per
            // call. The result only changes the text on a plain or critical fail, and cancels
            // crit-fail damage.
            bool foundLair =
                SearchForLair(location);

            int modifier = 0;
            if (location.isRaining)
            {
                modifier += rainingModifier;
            }
            SkillTestResult result =
                Game.Instance.player.SkillCheck(
                    Stat.Survival, location.ExploredAmount, modifier, roll);

            string replyText = "";
            string cardOutput = "skillup";
            string resultText = "Success!";
            // Any result except a critical fail raises the stored level when its total is higher,
            // e.g. stored 10 and total 13 gives 13; a lower total leaves it unchanged.
            if (!result.CritFail && result.total > location.ExploredAmount)
            {
                location.ExploredAmount = result.total;
            }
            // On success ExploredAmount takes the check total, a child location is discovered, and
            // resources are then revealed against the new level.
            if (result.Success)
            {
                location.ExploredAmount = result.total;
                replyText = $"You spend the day exploring.\n"
                          + $"Explored now {location.ExploredAmount}";
                location.DiscoverChildLocation();

                // A critical success adds 20 to the total before storing it, e.g. a total of 15
                // stores 35, which can reveal resources far above the normal result; Survival also
                // rises by 1.
                if (result.testResult == TestResult.SuccessCritical)
                {
                    resultText = "Critical Success!";
                    result.modifier += 20;
                    result.total += 20;
                    result.Refresh();

                    location.ExploredAmount = result.total;
                    replyText = $"Inspired, you explore a large portion " +
                                $"of the area!\n" +
                                $"Survival Skill +1";
                    Game.Instance.player.AdjustStat(Stat.Survival, 1f);
                }

                // Marks a resource known once the stored level reaches its knownSkillRequired,
                // e.g. required 30 with ExploredAmount 35; Harvest only lists known resources
                // whose requirement is met. Resources that are already known are not unmarked
                // here.
                foreach (Resource resource in location.resources)
                {
                    if (resource.creates.knownSkillRequired <= location.ExploredAmount)
                    {
                        resource.known = true;
                    }
                }

                // Only with the KnowledgeSystem toggle on and when d3() returns 3: records a
                // Travel memory, stores a nature knowledge built on it, and queues an extra card
                // that follows the result card.
                if (Constants.FeatureToggles.KnowledgeSystem && utility.d3() == 3)
                {
                    Memory memory =
                        new Memory(
                            Game.Instance.GetNextId(),
                            Game.Instance.player,
                            "You are struck by the beauty of nature around you",
                            0,
                            location,
                            MemoryType.Travel,
                            null,
                            Game.Instance.Now);
                    Game.Instance.knowledgeManager.Add(
                        new KnowledgeNature(
                            memory,
                            "Majesty of Nature",
                            "You are struck by the beauty of nature around you",
                            "earth"));
                    cardDatas.Add(new EventCardData(
                        "Majesty of Nature",
                        "earth",
                        "You are struck by the beauty of nature around you",
                        EventCardAction.None));

                    Debug.Log("Nature Knowledge added!");
                }
            }
            // Plain failures change only the text; ExploredAmount may still have risen above if
            // the total beat it.
            if (result.testResult == TestResult.Fail)
            {
                if (foundLair)
                {
                    resultText = "Partial Success";
                    replyText = $"You found the location of a lair.";
                }
                else
                {
                    resultText = "No Improvement";
                    replyText = $"You learned nothing new about this place.";
                }
            }
            // Critical fail: the injury comes from RandomRange(1, 3) as Physical damage. The reply
            // text is picked by checks in order, each later match overwriting the earlier one, so
            // a location with both Ocean and Lake ends with the Lake text.
            if (result.testResult == TestResult.FailCritical)
            {
                cardOutput = "skilldown";
                int injury = utility.RandomRange(1, 3);
                List<DamageType> damageTypes = new List<DamageType> { DamageType.Physical };
                if (foundLair)
                {
                    resultText = "Partial Success";
                }
                else
                {
                    resultText = "Critical Fail!";
                }
                replyText = 
                    $"You slip while climbing " +
                    $"{utility.Choose("a tree", "a ravine", "a waterfall", "some rocks")} " +
                    $"taking {injury} damage.";
                if (location.Environment.environment == BaseEnvironments.Bog)
                {
                    replyText = $"You barely escape some quicksand and take {injury} damage.";
                }
                if (location.features.Contains(EnvironmentFeatures.Ocean))
                {
                    replyText = $"You fall in the water, hit your head, and take {injury} damage.";
                    // Ocean in rain triples the injury, e.g. 2 becomes 6, adds Storm damage and
                    // teaches Storm power +1. A later Lake match replaces only the text, not these
                    // effects.
                    if (location.isRaining)
                    {
                        injury *= 3;
                        damageTypes.Add(DamageType.Storm);
                        replyText = $"You are struck by lightning! Take {injury} damage. Learned Storm magic +1.";
                        Game.Instance.player.LearnPower(School.Storm, 1f);
                    }
                }
                if (location.features.Contains(EnvironmentFeatures.Lake))
                {
                    replyText = $"You fall in the water, hit your head, and take {injury} damage.";
                }
                // A found lair replaces the whole crit-fail text and skips the damage, but the
                // injury roll below still happens.
                if (foundLair)
                {
                    replyText = $" You discovered a lair.";
                }
                else
                {
                    Game.Instance.player.TakeDamage(new Damage(injury, damageTypes));
                }
                if (criticalFailInjuryChance.Roll())
                {
                    Game.Instance.player.GenerateInjury($"Exploring {location}");
                }
            }
            DLogger.Log($"Exploration result: {resultText} {replyText} ({result.resultString})");

            // Inserted at index 0 so the outcome card shows before any card added earlier in this
            // call.
            cardDatas.Insert(0, new EventCardData(
                    resultText,
                    cardOutput,
                    replyText,
                    EventCardAction.None,
                    null,
                    "",
                    true,
                    result.resultString,
                    result.total.ToString(),
                    result.resultLabels,
                    result.DisplayDifficulty));
            EventCardManager.DisplayMultipleCards(cardDatas);

            location.DisplayLocationStats();
            Menu.Refresh();
        }

        /// <summary>
        /// Picks one random child location that is an unknown Lair, marks it and its dungeon
        /// discovered, and reports it. Returns false with no side effects when no such lair
        /// remains.
        /// </summary>
        private bool SearchForLair(Location location)
        {
            List<Location> lairs = location.Locations
                .Where(x => !x.IsKnown() && x is Lair)
                .ToList();
            if (lairs.Count > 0)
            {
                Lair found = lairs.ChooseOne() as Lair;
                found.Discover();
                found.dungeon.Discover();
                Game.Instance.Notice("Discovered " + found.dungeon.name);
                Player.Log($"Player discovered lair {found.dungeon.name}");
                return true;
            }
            return false;
        }
    }
}
