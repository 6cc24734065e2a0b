/*
 * Runs one magic experiment for the player: it loads tuning data once from a JSON resource, then,
 * through the screen fade helper, picks a random school, grants delayed XP, passes hours and may
 * roll a random event. The combined text goes to a summary window and the log. The parsed data
 * sits in a static field that AttemptGainXp and both event methods read, so GetData must have
 * filled it before the experiment action runs. Random events are chosen by a weighted pick over
 * config entries, and the picked name is matched against fixed strings.
 */
using System;
using System.Collections.Generic;
using Defiance;
using UnityEngine;
using System.Linq;
using Archmage;
using static Defiance.DLogger;

namespace Archmage
{
    public static class MagicExperiment
    {
        /// <summary>
        /// Filled lazily by GetData and then reused. It stays null until a load succeeds.
        /// </summary>
        private static MagicExperimentData data; //serialization class
        /// <summary>
        /// Overwritten on each AttemptGainXp call with the XP amount that call queued.
        /// </summary>
        private static int xpGained;

        public static MagicExperimentData GetData()
        {
            // The resource is only read while the cache is empty. If parsing yields null, the next
            // call tries again.
            if(data == null)
                data = JsonUtility.FromJson<MagicExperimentData>(Archmage.GameSaveSystems.ResourceLoader.GetFileContents("Data/Misc/MagicExperimentation"));

            if(data != null)
                return data;

            // Callers get null after the error is logged. Experiment ignores the return value.
            DLogger.Error(885, "Couldn't load magic experimentation data", ProcessTag.General);
            return null;
        }

        public static void Experiment()
        {
            // Called only to fill the static data field. The lambda below reads that field, not
            // this return value.
            GetData();

            // The whole experiment is wrapped so it can be handed to the fade helper. XP, time
            // passing, the event roll and the result window all happen inside this action.
            Action action = () =>
            {
                School school = schools.ChooseOne();                                                                            //pick a random school
                // XP and hours are applied before the event roll, so an event such as being
                // knocked out adds its days on top of the experiment hours.
                string xpText = AttemptGainXp(school);                                                                          //attempt to award XP and prepare some text
                (string description, string effects) = AttemptRandomEvent(school);                                              //get more result text (only includes things if they happened)
                System.Text.StringBuilder sb = new System.Text.StringBuilder();                                                 //some text formatting
                sb.AppendLine(description);
                // AppendLine("\n") writes two line breaks, leaving a blank gap between the
                // description and the XP text. When effects is empty, it adds only one more line
                // break.
                sb.AppendLine("\n");
                sb.AppendLine(xpText);
                sb.AppendLine(effects);

                // The same built text is shown in the window and written to the log.
                WindowSummary.Create("Experiment Complete", sb.ToString());

                LoggerEx.Log(sb.ToString());

            };

            // The helper receives the action plus two TimePassingSFE effects, the second built
            // with a named string.
            Game.Instance.screenFadeManager.FadeHelper(
            action,
            new TimePassingSFE(),
            new TimePassingSFE("UI_Tower_Room_Experiment"));
        }


        /// <summary>
        /// These are the five schools an experiment draws from. Events that switch to "another
        /// school" pick from the four left after removing the current one.
        /// </summary>
        static List<School> schools = new()
        {
            School.Arcane,
            School.Fire,
            School.Ice,
            School.Storm,
            School.Earth,
        };

        private static string AttemptGainXp(School school)
        {
            // The base experiment XP uses the gain tier at index 2 of xpGainData. The positive
            // events use indices 2, 5 and 6 of the same array.
            MagicProgressionConfig config = MagicProgressionConfig.Config;
            MagicXPGainData magicXPGainData = config.xpGainData[2];
            string formattedSchoolText = Tag.Color(Tag.schoolColors[school], school.ToString());

            // The hours come from the loaded data's min and max, so this needs GetData to have
            // succeeded.
            int hours = utility.RandomRange(data.minHours, data.maxHours);
            xpGained = Game.Instance.player.statExp.GetXPRewardAmount(school, magicXPGainData);
            Game.Instance.player.statExp.AddDelay(Game.GetStatFromSchool(school), xpGained); //Delay the XP gain to give players a chance to find crash bugs (prevents popup manager popup from blocking other popups / not running when they should)
            Game.Instance.PassHours(hours);

            // The same colored school tag appears twice: once for the school worked on and once
            // for the XP type.
            return $"Performed experiments with {formattedSchoolText} for {hours.ToString()} hours and gained {xpGained} {formattedSchoolText} exp.";
        }
        /// <summary>
        /// Spooky scary stuff or helpful stuff from magic experiments.
        /// </summary>
        /// <returns>The description and the effects text of what happened.</returns>
        private static (string, string) AttemptRandomEvent(School school)
        {
            MagicProgressionConfig config = MagicProgressionConfig.Config;
            // A first roll decides whether any event happens. On a miss, only the flavor text
            // comes back, and the empty effects string leaves that line blank.
            if (!config.chanceOfExperimentEvent.Roll())
            {
                string normal = "You brace yourself as the moment after casting the spell, the moment before discovering whether you are a genius or a dead man, stretches on... and on... and finally you realize that nothing is going to happen. Not entirely sure whether you feel disappointed or relieved, you take a step back and ponder what you have learned.";

                return (normal, "");
            }

            // A second roll picks positive or negative. Only the positive branch needs the
            // experiment's school.
            if (config.chanceOfPositiveEvent.Roll())
                return RunPositiveEvent(school);
            else
                return RunNegativeEvent();
        }

        private static (string,string) RunPositiveEvent(School school)
        {
            int gaveBoon = utility.d100(); //Doesn't actually do anything special. It's randomly selected the same way.
            MagicProgressionConfig config = MagicProgressionConfig.Config;
            // Names and weights are built from the same list in the same order, so index i of each
            // describes one config entry.
            List<string> positiveNames = config.positiveExperimentEventData.Select(x => x.rewardType).ToList();
            List<int> positiveWeights = config.positiveExperimentEventData.Select(x => x.weighting).ToList();
            // The picked name must match one of the fixed strings below. An unmatched name falls
            // through to an empty result pair.
            string positiveResultType = utility.GetRandomValueWeighted(positiveNames, positiveWeights);


            if (positiveResultType == "SparkOfInspiration")
            {
                // Spark of Inspiration sends its bonus to a different school than the experiment
                // one, using the same gain tier as the base XP.
                List<School> otherSchools = schools.Where(x => x != school).ToList();
                school = otherSchools.ChooseOne();

                MagicXPGainData xpGainData = config.xpGainData[2];

                //Grant things;
                var xp = Game.Instance.player.statExp.Add(school, xpGainData, false);

                //Format;
                string normalResult = "The experiment, though inconclusive, leaves the air tense and heavy. It weighs upon you like the foretaste of a thunderstorm, filling the chamber with the deep hum of latent magical power. You crack your knuckles. Progress.";
                string effects = $"You had a spark of Creative Inspiration and gained a bonus {xp} exp in {Tag.Color(Tag.schoolColors[school], school.ToString())}!";

                return (normalResult, effects);
            }
            else if (positiveResultType == "Inspiration")
            {
                List<School> otherSchools = schools.Where(x => x != school).ToList();
                school = otherSchools.ChooseOne();

                // Inspiration also switches school but uses the larger tier at index 5.
                MagicXPGainData xpGainData = config.xpGainData[5];

                //Grant things;
                var xp = Game.Instance.player.statExp.Add(school, xpGainData, false);

                //Format;
                string normalResult = "As you run your fingers through your hair and turn over the parchment to begin yet another diagram, you have a brief moment of clarity. You see it all as plainly as if the spell were already cast. The vision fades, but your quill is already flying across the page.";
                string effects = $"You had Creative Inspiration and gained a bonus {xp} exp in {Tag.Color(Tag.schoolColors[school], school.ToString())}!";

                return (normalResult, effects);
            }
            else if (positiveResultType == "GreaterInspiration")
            {
                // Greater Inspiration keeps the experiment's own school and uses tier index 6.
                MagicXPGainData xpGainData = config.xpGainData[6];

                //Grant things;
                var xp = Game.Instance.player.statExp.Add(school, xpGainData, false);

                //Format;
                string normalResult = "You didn�t have much hope for the spell, but the moment it left your hands, you knew it was a resounding success. The deafening crack of its ignition is still echoing through the recesses of your mind, revealing paths and possibilities you had hitherto only dreamt of.";
                string effects = $"You had a Greater Creative Inspiration and gained a bonus {xp} exp in {Tag.Color(Tag.schoolColors[school], school.ToString())}!";

                return (normalResult, effects);
            }
            else if (positiveResultType == "MinorBreakthrough")
            {
                ExpController controller = Game.Instance.player.statExp.GetExpController(Game.GetStatFromSchool(school));
                // The upgrade is drawn from the pool for this school at the controller's current
                // level.
                MinorUpgradeDataObject upgradeDataObject = config.GetStackableUpgradeFromPool(school, controller.GetLevel(), false, true);

                int numStacksGranted = utility.RandomRange(2, 3);

                // The stacks are only applied when the popup invokes this callback, which receives
                // the buff guid and the stack count to add.
                WindowMinorUpgradeLevelGainedNotificationPopup.Create(school.ToString(), upgradeDataObject.upgradeBuffGuid, numStacksGranted, false, controller.GetLevel(), null, (string buffGuid, int stacksAdded) =>
                {
                    Spells.GetPlayerMagicProgressionManager().AddUpgradeBuff(buffGuid, stacksAdded);
                });

                string normalResult = $"The experiment didn�t do exactly what you expected, but the ringing in your ears tells you that you are on the right track. You note the pitches, the tones, the harmony, the dissonance. Armed with this information, you refine your diagrams and begin again.";
                // No effects text is returned because the popup shows the reward.
                return (normalResult, "");
            }
            else if (positiveResultType == "SlightlyRicher")
            {
                // The gold amount comes from the loaded data's range and is added straight to the
                // inventory.
                int customGoldAmount = utility.RandomRange(data.getSlightlyRichMinGold, data.getSlightlyRichMaxGold);
                Game.Instance.player.inventory.AddGold(customGoldAmount);

                string normalResult = "As you take stock of the aftermath and scribble some hasty notes, you hear something clinking in the folds of your cloak. Odd. Your pockets were empty before. You give the garment a shake - and a glittering shower of gold coins dances across the floor. Somehow, though you are never able to explain it, your experiment has produced gold.";

                string effects = "You created " + Tag.Gold(customGoldAmount) + " gold!";

                return (normalResult, effects);
            }

            // Reached when the weighted name matches no branch above, so the summary gets blank
            // description and effects lines.
            return ("", "");
        }
        private static (string, string) RunNegativeEvent()
        {

            MagicProgressionConfig config = MagicProgressionConfig.Config;
            List<string> negativeNames = config.negativeExperimentEventData.Select(x => x.rewardType).ToList();
            List<int> negativeWeights = config.negativeExperimentEventData.Select(x => x.weighting).ToList();
            // This follows the same weighted pick as the positive events, over the negative config
            // entries.
            string negativeResultType = utility.GetRandomValueWeighted(negativeNames, negativeWeights);

            if (negativeResultType == "GetHurt")
            {
                // The damage is drawn from the data's hurt range. The single DamageType slot holds
                // the enum's default value.
                int customHpDamage = utility.RandomRange(data.getHurtMinHp, data.getHurtMaxHp);
                Damage d = new Damage(customHpDamage, new DamageType[1]);
                Game.Instance.player.TakeDamage(d, "Died from magic experimentation");

                string normalResult = $"The intricate experiment collapsed in a convulsion of magical energy that knocked you to the floor and scattered your work. As the dust clears and your papers flutter to the floor, you are thankful to find that you have only sustained a handful of scratches. Your pride will heal more slowly.";

                // Only this branch reports the amount. GetInjured uses the same range but shows no
                // number.
                string effects = $"You took {customHpDamage} damage from your experiments.";

                return (normalResult, effects);
            }
            else if (negativeResultType == "GetInjured")
            {
                Damage d = new Damage(utility.RandomRange(data.getHurtMinHp, data.getHurtMaxHp), new DamageType[1]);
                Game.Instance.player.TakeDamage(d, "Died from magic experimentation");
                // Damage lands first and the minor injury is added afterwards.
                Game.Instance.player.buffs.ReceiveMinorInjury();

                string normalResult = $"The discord of your failed experiment is so awful and so overwhelming, that you don�t even notice your injuries at first. But as the din recedes and the smoke disperses, all that remains is pain. And the pain is significant.";

                return (normalResult, "");
            }
            else if (negativeResultType == "GetStinky")
            {
                // The Stinky buff is built from its template id each time, so repeated experiments
                // add a new instance.
                Buff newBuff = Buff.CreateFromTemplateId("Stinky");
                Game.Instance.player.AddBuff(newBuff, false);

                string normalResult = $"Everything seemed to be going well - right up until you noticed the smell. Now you can think of nothing else. It�s everywhere and in everything, and it shows no signs of leaving any time soon.";

                return (normalResult, "");
            }
            else if (negativeResultType == "GetKnockedOut")
            {
                // This takes the town nearest to the player's current location whose building
                // types include Healer. It is null when no town lists one.
                Town town = Game.Instance.world.towns.Where(x => x.buildingTypes.Contains(BuildingType.Healer)).OrderBy(x => Game.Instance.player.currentLocation.DistanceTo(x)).FirstOrDefault();

                if (town != null)
                {
                    Building healer;
                    // If the town has no buildings yet, or no healer among them, a healer instance
                    // is built there first so the player has somewhere to land.
                    if (town.Have(Facts.buildings) && town.Buildings.Any(x => x.buildingType == BuildingType.Healer))
                    {
                        healer = town.GetBuildingByType<Healer>();
                    }
                    else
                    {
                        healer = Building.GetBuildingInstance(BuildingType.Healer);
                        town.ForceBuildBuilding(healer, town);
                    }

                    if (healer != null)
                        Game.Instance.TravelTo(healer);
                    else
                        DLogger.Error(886, "Couldn't find a nearby healer to send the player to.", ProcessTag.Buildings);
                }
                // The days pass whether or not a town or healer was found.
                Game.Instance.PassDays(data.getKnockedOutDurationDays);

                string normalResult = $"The last thing you remember, you were working in the blast chamber. Now you�re lying on a bed in a healer�s shop looking like you haven�t eaten in a week, trying to recall how you got here and how that last experiment turned out. Judging by your bandaged head, it didn�t go well.";

                return (normalResult, "");
            }
            else if (negativeResultType == "GetCarriedAway")
            {
                // Working from the top-level location means the landmass lookup uses the enclosing
                // place rather than a building inside it.
                Location currentLocation = Game.Instance.player.currentLocation.GetTopLevelLocation();

                // Any location on the same landmass can be picked, and the current one is not
                // excluded.
                Location randomLocationOnLandmass = Game.Instance.world.GetLandmass(currentLocation).locations.ChooseOne();

                Game.Instance.TravelTo(randomLocationOnLandmass);

                string normalResult = $"You were so engrossed in the experiment that you didn�t notice the tendrils of arcane energy gathering around you until it was too late. A violet shroud of power engulfed you, the ground trembled beneath your feet, and now the veil parts to reveal a strange place far from home. You have left your tower far behind.";

                return (normalResult, "");
            }

            // Only reached when the picked negative name matches none of the five branches.
            Debug.Log("Reached the end of random negative effects without choosing anything. Make sure your effect chances add up to 100%");

            return ("", "");
        }

    }
}
