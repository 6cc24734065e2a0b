/*
 * Builds layered character portrait descriptions from settings read out of a JSON resource into
 * one shared static instance. Generate picks a head variation by sex and id, then fills a
 * PortraitDisplayData with image names made from the variation prefix, a per-layer name part and a
 * number chosen by seeded noise, plus age thresholds and desaturation values. Optional layers
 * depend on chance rolls, and a layer with no options is left null. The static members wrap the
 * shared instance; GenerateFromCharacter also keeps one noise generator seeded from the player
 * until Dispose clears it.
 */
using System.Collections.Generic;
using System.Linq;
using SquirrelNoise5;
using UnityEngine;
using Defiance;
using Archmage.Bard.Shared;

#pragma warning disable 0649

namespace Archmage
{
    [System.Serializable]
    public class PortraitGenerator
    {
        public const string FileNameSettings = "PortraitGeneratorSettings";        
        /// <summary>
        /// Settings below are filled from the JSON by field name; any key the JSON lacks leaves its
        /// field at its default of zero or null.
        /// </summary>
        public int backgroundOptions;        
        public int flipChance;
        public int facialHairChance;        
        public int accessoryFrontChance;
        public int accessoryBackChance;
        public int ageHairStartMin;
        public int ageHairStartMax;
        public int ageHairEndMin;
        public int ageHairEndMax;
        public int ageSkinStartMin;
        public int ageSkinStartMax;
        public int ageSkinEndMin;
        public int ageSkinEndMax;
        public int ageWrinklesYoungStartMin;
        public int ageWrinklesYoungStartMax;
        public int ageWrinklesYoungEndMin;
        public int ageWrinklesYoungEndMax;
        public int ageWrinklesOldStartMin;
        public int ageWrinklesOldStartMax;
        public int ageWrinklesOldEndMin;
        public int ageWrinklesOldEndMax;
        public int minSkinDesaturation;
        public int maxSkinDesaturation;
        public int youngHairCrossoverPercentWithOldHair;

        /// <summary>
        /// Seed values passed to each draw so that different layers and ranges do not share one set
        /// of arguments.
        /// </summary>
        public int optionBackgroundSeed;
        public int optionHeadSeed;
        public int optionHairSeed;
        public int optionMouthSeed;
        public int optionEyebrowsSeed;
        public int optionEyesSeed;
        public int optionFacialHairSeed;
        public int optionNoseSeed;
        public int optionClothingSeed;
        public int optionFacialHairChanceSeed;
        public int accessoryFrontChanceSeed;
        public int accessoryBackChanceSeed;
        public int optionAccessoryFrontSeed;
        public int optionAccessoryBackSeed;
        public int optionWrinklesYoungSeed;
        public int optionWrinklesOldSeed;
        public int hairStartAgeSeed;
        public int hairEndAgeSeed;
        public int skinAgeStartSeed;
        public int skinAgeEndSeed;
        public int wrinklesYoungStartSeed;
        public int wrinklesYoungEndSeed;
        public int wrinklesOldStartSeed;
        public int wrinklesOldEndSeed;
        public int flipChanceSeed;

        // asset image names
        public string imageNameBackground;
        public string imageNameHead;
        public string imageNameWrinklesYoung;
        public string imageNameWrinklesOld;
        public string imageNameClothing;
        public string imageNameMouth;
        public string imageNameEyes;
        public string imageNameNose;        
        public string imageNameEyebrows;
        public string imageNameAccessoryBack;
        public string imageNameFacialHair;
        public string imageNameFacialHairOld;
        public string imageNameHair;
        public string imageNameHairOld;
        public string imageNameAccessoryFront;
        public string imageNameSuffixNeutral;
        public string imageNameSuffixAngry;
        public string imageNameSuffixHappy;
        public string imageNameSuffixSad;
        // portrait variations
        public PortraitVariation[] heads;

        #region Data

        /// <summary>
        /// Built during type initialization, so the settings are loaded before the static members
        /// first reach it.
        /// </summary>
        static private PortraitGenerator instance = new PortraitGenerator();
        /// <summary>
        /// Shared by GenerateFromCharacter and created lazily there; Dispose resets it.
        /// </summary>
        static RandomSquirrelNoise randomSquirrelNoise;

        #endregion

        #region Methods

        /// <summary>
        /// Each construction reads the settings resource again and overwrites matching public
        /// fields, so the JSON must contain the heads array for Generate to work.
        /// </summary>
        public PortraitGenerator()
        {
            string json = Defiance.UnityUtility.LoadResourceInEditor<TextAsset>("Data/PortraitGeneratorSettings", "json").text;
            JsonUtility.FromJsonOverwrite(json, this);
        }

        public PortraitDisplayData Generate(RandomSquirrelNoise random, int characterId, bool isMale, int variationId)
        {
            // First throws if no head matches both sex and id, so the pair must exist in the
            // settings.
            PortraitVariation variation = heads.First(x => x.isMale == isMale && x.id == variationId);
            PortraitDisplayData portraitData = new PortraitDisplayData();
            // Unlike the layer draws, the background draw passes no character id, only its own
            // seed.
            int backgroundID = random.RandomRange(1, backgroundOptions, optionBackgroundSeed);
            portraitData.background = string.Format("{0}{1}", "background", backgroundID);

            // A male variation with id 3 gives the prefix "M3/M3-", which starts every layer name
            // below.
            string skinTone = string.Format("{0}{1}", (variation.isMale ? "M" : "F"), variation.id);
            portraitData.variationName = skinTone + "/" + skinTone + "-";

            var headShape = portraitData.variationName;

            // If imageNameHead were "Head" and the draw returned 2, head would be "M3/M3-Head2".
            portraitData.head = GetVariation(characterId, headShape, imageNameHead, variation.headOptions, random, optionHeadSeed);
            portraitData.wrinklesYoung = GetVariation(characterId, headShape, imageNameWrinklesYoung, variation.wrinklesYoungOptions, random, optionWrinklesYoungSeed);
            portraitData.wrinklesOld = GetVariation(characterId, headShape, imageNameWrinklesOld, variation.wrinklesOldOptions, random, optionWrinklesOldSeed);
            portraitData.clothing = GetVariation(characterId, headShape, imageNameClothing, variation.clothingOptions, random, optionClothingSeed);
            portraitData.mouth = GetVariation(characterId, headShape, imageNameMouth, variation.mouthOptions, random, optionMouthSeed);
            portraitData.eyes = GetVariation(characterId, headShape, imageNameEyes, variation.eyeOptions, random, optionEyesSeed);
            portraitData.nose = GetVariation(characterId, headShape, imageNameNose, variation.noseOptions, random, optionNoseSeed);
            portraitData.brows = GetVariation(characterId, headShape, imageNameEyebrows, variation.eyebrowOptions, random, optionEyebrowsSeed);
            // Optional back accessory: when the roll fails, the field keeps its default.
            if (random.Roll(accessoryBackChance, accessoryBackChanceSeed))
            {
                portraitData.accessoryBack = GetVariation(characterId, headShape, imageNameAccessoryBack, variation.accessoryBackOptions, random, optionAccessoryBackSeed);
            }

            if (random.Roll(facialHairChance, optionFacialHairChanceSeed))
            {
                // Old and young facial hair pass the same count, character id and seed, so both
                // layers are requested with identical draw inputs; hair below does the same.
                portraitData.facialhairOld = GetVariation(characterId, headShape, imageNameFacialHairOld, variation.facialHairOptions, random, optionFacialHairSeed);
                portraitData.facialhair = GetVariation(characterId, headShape, imageNameFacialHair, variation.facialHairOptions, random, optionFacialHairSeed);
            }

            portraitData.hairold = GetVariation(characterId, headShape, imageNameHairOld, variation.hairOptions, random, optionHairSeed);
            portraitData.hair = GetVariation(characterId, headShape, imageNameHair, variation.hairOptions, random, optionHairSeed);
            if (random.Roll(accessoryFrontChance, accessoryFrontChanceSeed))
            {
                portraitData.accessoryFront = GetVariation(characterId, headShape, imageNameAccessoryFront, variation.accessoryFrontOptions, random, optionAccessoryFrontSeed);
            }
            // Age thresholds are drawn from the configured min and max pairs, each with its own
            // seed.
            portraitData.ageHairStart = random.RandomRange(ageHairStartMin, ageHairStartMax, hairStartAgeSeed);
            portraitData.ageHairEnd = random.RandomRange(ageHairEndMin, ageHairEndMax, hairEndAgeSeed);
            portraitData.ageSkinStart = random.RandomRange(ageSkinStartMin, ageSkinStartMax, skinAgeStartSeed);
            portraitData.ageSkinEnd = random.RandomRange(ageSkinEndMin, ageSkinEndMax, skinAgeEndSeed);
            portraitData.ageWrinklesYoungStart = random.RandomRange(ageWrinklesYoungStartMin, ageWrinklesYoungStartMax, wrinklesYoungStartSeed);
            portraitData.ageWrinklesYoungEnd = random.RandomRange(ageWrinklesYoungEndMin, ageWrinklesYoungEndMax, wrinklesYoungEndSeed);
            portraitData.ageWrinklesOldStart = random.RandomRange(ageWrinklesOldStartMin, ageWrinklesOldStartMax, wrinklesOldStartSeed);
            portraitData.ageWrinklesOldEnd = random.RandomRange(ageWrinklesOldEndMin, ageWrinklesOldEndMax, wrinklesOldEndSeed);
            // These three values come straight from the settings with no randomness, so they are
            // the same for every portrait.
            portraitData.minSkinDesaturation = minSkinDesaturation.ToPercent();
            portraitData.maxSkinDesaturation = maxSkinDesaturation.ToPercent();
            portraitData.fadeOldHairInAtPercent = youngHairCrossoverPercentWithOldHair.ToPercent();
            // Flipping is a separate chance roll.
            portraitData.flip = random.Roll(flipChance, flipChanceSeed);

            return portraitData;
        }

        /// <summary>
        /// Returns ids in the order of the heads array, filtered by sex; a new list each call and
        /// empty when none match.
        /// </summary>
        public List<int> GetVariationIds(bool isMale)
        {
            List<int> ids = new List<int>();
            foreach (PortraitVariation variation in heads.Where(x => x.isMale == isMale))
            {
                ids.Add(variation.id);
            }
            return ids;
        }
        
        /// <summary>
        /// Returns null when the variation has no options for this layer, otherwise prefix, name
        /// part and a number drawn with the character id and seed.
        /// </summary>
        public string GetVariation(int characterId, string headshape, string type, int variations, RandomSquirrelNoise random, int x)
        {
            if (variations == 0)
                return null;
            int num = random.RandomRange(1, variations, characterId, x);
            return string.Format("{0}{1}{2}", headshape, type, num);
        }

        public string GetEmotionSuffix(Emotion emotion)
        {
            // Disgust uses the angry suffix; Neutral and any other emotion fall back to the
            // neutral suffix.
            switch (emotion)
            {
                case Emotion.Happy:
                    return imageNameSuffixHappy;
                case Emotion.Sad:
                    return imageNameSuffixSad;
                case Emotion.Disgust:
                    return imageNameSuffixAngry;
                case Emotion.Neutral:
                default:
                    return imageNameSuffixNeutral;
            }
        }

        public static PortraitDisplayData GenerateFromCharacter(Character character)
        {
            // Id 0 means unassigned: one is chosen from this sex's variations and written back to
            // the character so later calls reuse it.
            if (character.portraitVariationId == 0)
            {
                character.portraitVariationId = utility.ChooseOne(instance.GetVariationIds(character.IsMale));
            }
            // The noise is seeded once from the player's seed plus a fixed text and kept until
            // Dispose, so a later change of player seed takes effect only after Dispose.
            if (randomSquirrelNoise == null)
            {
                randomSquirrelNoise = new RandomSquirrelNoise(Game.Instance.player.Seed + "PortraitGenerator");
            }
            return instance.Generate(randomSquirrelNoise, character.characterId, character.IsMale, character.portraitVariationId);
        }

        /// <summary>
        /// Uses the caller's noise, leaving the shared generator untouched.
        /// </summary>
        public static PortraitDisplayData DebugGenerateFromData(RandomSquirrelNoise noise, int characterId, bool isMale, int variationId)
        {
            return instance.Generate(noise, characterId, isMale, variationId);
        }

        public static List<int> DebugGetVariationIds(bool isMale)
        {
            return instance.GetVariationIds(isMale);
        }

        public static string GetEmotionSuffixExt(Emotion emotion)
        {
            return instance.GetEmotionSuffix(emotion);
        }

        /// <summary>
        /// Only the shared noise is cleared; the settings instance stays loaded.
        /// </summary>
        public static void Dispose()
        {
            randomSquirrelNoise = null;
            Debug.Log("Portrait Generator Disposed!!!");
        }
        #endregion
    }
}
