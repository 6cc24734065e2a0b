/*
 * Grows rival scores in step with the player's recent gains. Process runs once per rival for each
 * update period: it finds the score in which the rival trails the player most, then adds to every
 * score an amount from GetAdjustment. That amount is the player's gain in the score scaled by a
 * random percentage, either a catch-up boost or a weighted outcome from Settings, and held at or
 * above a rolled per-score minimum. GetLegacyPayload turns a rival's stored scores into the same
 * payload shape used for the player.
 */
using System;
using System.Collections.Generic;
using Archmage.NPCs;
using Defiance;
using Random = UnityEngine.Random;

namespace Archmage.Legacy
{
    public static class RivalLegacyExtensions
    {
        public static LegacyPayload GetLegacyPayload(this RivalLegacy rivalLegacy)
        {
            Character rivalCharacter = Characters.GetCharacterById(rivalLegacy.characterId);
            LegacyPayload legacyPayload = new LegacyPayload();
            // CreateNewLegacy puts all four score keys in, so these lookups find them for legacies
            // made there.
            legacyPayload.baseLegacyScore = rivalLegacy.scores[LegacyScoreType.BaseLegacy];
            legacyPayload.affluenceScore = rivalLegacy.scores[LegacyScoreType.Affluence];
            legacyPayload.renownScore = rivalLegacy.scores[LegacyScoreType.Renown];
            legacyPayload.powerScore = rivalLegacy.scores[LegacyScoreType.Power];
            legacyPayload.character = rivalCharacter;
            legacyPayload.legacyScore = LegacyManager.GetFullLegacyScore(legacyPayload.baseLegacyScore,
                legacyPayload.renownScore, legacyPayload.affluenceScore, legacyPayload.powerScore);
            return legacyPayload;
        }
        
        public static void Process(this RivalLegacy rivalLegacy, Dictionary<string, int> valueChanges, Dictionary<string, int> currentValues, string scoreWithLargestIncrease)
        {
            Character character = rivalLegacy.GetCharacter();
            // A dead rival's scores stay frozen.
            if (!character.IsAlive)
            {
                return;
            }

            string playersBest = null;
            int increaseOverPrevious = 0;
            //Get Player's Best
            foreach (KeyValuePair<string, int> valueChange in valueChanges)
            {
                rivalLegacy.scores.TryGetValue(valueChange.Key, out int rivalsPreviousValue);
                int currentPlayerValue = currentValues[valueChange.Key];
                int increaseForPlayer = currentPlayerValue - rivalsPreviousValue;
                // Only gaps of zero or more count, and ties go to the later key because of <=; if
                // the rival leads in every score, playersBest stays null. Example: player Power
                // 500 against rival Power 200 is a gap of 300.
                if (increaseOverPrevious <= increaseForPlayer)
                {
                    increaseOverPrevious = increaseForPlayer;
                    playersBest = valueChange.Key;
                }
            }
            
            //Add value in our normal way for each score.
            foreach (KeyValuePair<string, int> valueChange in valueChanges)
            {
                // scoreWithLargestIncrease is the score the player gained most in this period,
                // chosen by the caller.
                var isPlayersBest = valueChange.Key == scoreWithLargestIncrease;
                bool isFurthestBehindPlayerIn = valueChange.Key == playersBest;
                // This holds the player's current value for the score being processed.
                int scoreWithLargestIncreaseValue = currentValues[valueChange.Key];
                // Adds the key at 0 if it is missing, so the += below always finds it.
                rivalLegacy.scores.TryAdd(valueChange.Key, 0);
                rivalLegacy.scores[valueChange.Key] += rivalLegacy.GetAdjustment(valueChange.Key, valueChange.Value, scoreWithLargestIncreaseValue, isPlayersBest, isFurthestBehindPlayerIn);
            }
        }

        private static int GetAdjustment(this RivalLegacy rivalLegacy, string legacyScoreType, int scoreAdjustment,
            int currentScoreValue, bool isPlayersBest, bool isFurthestBehindPlayerIn)
        {
            int randomPercentage = 100;
            int adjustment = 0;
            bool isCatchingUp = false;
            // When the player did not gain in this score, adjustment stays 0 and only the rolled
            // minimum below sets the change.
            if (scoreAdjustment > 0)
            {
                if (isFurthestBehindPlayerIn)
                {
                    rivalLegacy.scores.TryGetValue(legacyScoreType, out int value);
                    float distanceFromChaseToNow = currentScoreValue - value;
                    // The gap is measured in multiples of the player's gain. Example: player at
                    // 400, rival at 100 and a gain of 50 give 300 / 50 = 6, which is compared with
                    // the catch-up threshold from Settings.
                    float incrementalDistance = distanceFromChaseToNow / scoreAdjustment;
                    if (incrementalDistance > Settings.RivalCatchupIfDistanceFromPlayerInPercent.ToPercent() && Settings.RivalCatchupIfFarBehindChance.Roll())
                    {
                        randomPercentage += Settings.RivalCatchupIfFarBehindIncrease.GetRandomInt(utility.random);
                        isCatchingUp = true;
                    }
                }

                // A successful catch-up takes the place of the weighted random outcome rather than
                // adding to it.
                if (!isCatchingUp)
                {
                    LegacyScoreAdjustment randomAdjustment = GetRandomAdjustment(rivalLegacy, legacyScoreType, isPlayersBest);
                    randomPercentage += randomAdjustment.adjustmentRange.GetRandomInt(utility.random);
                }

                // Example: a gain of 40 with a Better roll of 7 gives randomPercentage 107, which
                // ToPercent turns into the multiplier; the product is cut to an int.
                adjustment = (int) (scoreAdjustment * randomPercentage.ToPercent());
            }

            int minimumAdjustment = Settings.LegacyScoreMinimumRanges[legacyScoreType].GetRandomInt(utility.random);
            // The result is utility.Max over the scaled adjustment and a minimum rolled from
            // LegacyScoreMinimumRanges for this score type.
            return utility.Max(new[] { adjustment, minimumAdjustment });
        }

        private static LegacyScoreAdjustment GetRandomAdjustment(RivalLegacy rivalLegacy, string legacyScoreType, bool isPlayersBest)
        {
            List<LegacyScoreAdjustment> legacyScoreAdjustments = Settings.LegacyScoreAdjustments;
            List<float> odds = new List<float>();

            // Weights are built in the same order as LegacyScoreAdjustments, so each weight lines
            // up with its outcome.
            for (int i = 0; i < legacyScoreAdjustments.Count; i++)
            {
                var legacyScoreAdjustment = legacyScoreAdjustments[i];
                var odd = legacyScoreAdjustment.oddsToGet;
                // Each modifier dictionary is looked up by outcome name, so it needs an entry for
                // every name in LegacyScoreAdjustments. Example: Worse for a struggling score that
                // is also the player's largest gain weighs 45 + 5 + 10 = 60.
                if (rivalLegacy.excelsInScore == legacyScoreType)
                {
                    odd += Settings.LegacyScoreExcelsAdjustments[legacyScoreAdjustment.name];
                }

                if (rivalLegacy.strugglesInScore == legacyScoreType)
                {
                    odd += Settings.LegacyScoreStrugglesAdjustments[legacyScoreAdjustment.name];
                }

                //We'll adjust a player's rival's score down if they're doing really well. This should help keep rivals from being too good compared to the player and should help the player feel successful.
                if (isPlayersBest)
                {
                    odd += Settings.LegacyScorePlayersLargestIncreaseAdjustments[legacyScoreAdjustment.name];
                }

                odds.Add(odd);
            }

            return utility.ChooseWeightedCustom(legacyScoreAdjustments, odds);
        }
    }
}
