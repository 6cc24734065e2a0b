/*
 * Holds the sprite names and aging settings for one character portrait. UpdateAging turns an age
 * into blend amounts for skin desaturation, young and old hair, and two wrinkle layers, and writes
 * them to the fade and desaturate fields. Those fields keep their last computed values until
 * UpdateAging runs again.
 */
using Defiance;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
	[Serializable]
    public class PortraitDisplayData
    {
        public string variationName;
        public string head;
        public string background;
        public string brows;
        public string eyes;
        public string mouth;
        public string facialhair;
        public string nose;
        public string clothing;
        public string accessoryFront;
        public string accessoryBack;
        public string hair;
        public string wrinklesYoung;
        public string wrinklesOld;
        public string hairold;
        public string facialhairOld;
        public bool flip;
        public float ageHairStart;
        public float ageHairEnd;
        public float ageSkinStart;
        public float ageSkinEnd;
        public float minSkinDesaturation;
        public float maxSkinDesaturation;
        public float ageWrinklesYoungStart;
        public float ageWrinklesYoungEnd;
        public float ageWrinklesOldStart;
        public float ageWrinklesOldEnd;
        public float fadeOldHairInAtPercent;
        public float fadeWrinklesYoung;
        public float fadeWrinklesOld;
        public float desaturateFace = 0;
        public float fadeYoungHairOut = 0;
        public float fadeOldHairIn = 0;

        /// <summary>
        /// Lists only part of the fields; brows, the rear accessory, old facial hair and the aging
        /// ranges are left out.
        /// </summary>
        public override string ToString()
        {
            
            return $"Headshape: {variationName}\nHead: {head}\nBackground: {background}\nEye: {eyes}\nMouth: {mouth}\nFacialhair: {facialhair}" +
                   $"\nNose: {nose}\nClothing: {clothing}\nAccessory: {accessoryFront}\nHair: {hair}\nFlip: {flip}\nHairOld: {hairold}" +
                   $"\ndesaturateFace: {desaturateFace}\nfadeHair: {fadeYoungHairOut}\nfadeAge1 {fadeWrinklesYoung}\nfadeAge2 {fadeWrinklesOld}";
        }

        /// <summary>
        /// Starts from the young look: no desaturation, no wrinkles, full young hair and no old
        /// hair. Each effect changes only once age reaches its start. Mathf.Lerp clamps its
        /// fraction to 0 to 1, so ages past an end hold the end value.
        /// </summary>
        public void UpdateAging(float age)
        {
            desaturateFace = 0;
            fadeWrinklesYoung = 0;
            fadeWrinklesOld = 0;
            fadeYoungHairOut = 1;
            fadeOldHairIn = 0;
            if (age >= ageSkinStart)
            {
                desaturateFace = Mathf.Lerp(minSkinDesaturation, maxSkinDesaturation, (age - ageSkinStart) / (ageSkinEnd - ageSkinStart));
            }
            if (age >= ageHairStart)
            {
                // Take a hair range of 40 to 60 and an age of 50: the fraction is 0.5, so young
                // hair is at 0.5. With fadeOldHairInAtPercent at 0.25, old hair is 0.5 / 0.25 = 2,
                // clamped to 1. So old hair is fully in once a quarter of the young hair has
                // faded.
                fadeYoungHairOut = Mathf.Lerp(1, 0, (age - ageHairStart) / (ageHairEnd - ageHairStart));
                fadeOldHairIn = utility.Clamp((1 - fadeYoungHairOut) / fadeOldHairInAtPercent, 0, 1);
            }
            if (age >= ageWrinklesYoungStart)
            {
                fadeWrinklesYoung = Mathf.Lerp(0, 1, (age - ageWrinklesYoungStart) / (ageWrinklesYoungEnd - ageWrinklesYoungStart));
            }
            if (age >= ageWrinklesOldStart)
            {
                fadeWrinklesOld = Mathf.Lerp(0, 1, (age - ageWrinklesOldStart) / (ageWrinklesOldEnd - ageWrinklesOldStart));
            }
        }
    }
}
