/*
 * Builds random insult phrases for a Character from fixed word lists that the static constructor
 * fills once. Male characters draw from the male list and all others from the female list, and
 * both lists end with a copy of the universal nouns. Generate picks one phrase, while
 * GenerateMultiple draws several from deduplicated copies of the lists made for each call. In
 * both, an adjective is put in front only when utility.d10() returns 7 or more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using QFSW.QC;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using DG.Tweening;
using Defiance;

namespace Archmage
{
    public class InsultEngine
    {
        /// <summary>
        /// The generators read only female, male and adjective; universal is a source list whose
        /// entries are copied into the two gendered pools.
        /// </summary>
        public static List<string> female;
        public static List<string> male;
        public static List<string> universal;
        public static List<string> adjective;
        static InsultEngine()
        {
            female = new List<string>();
            male = new List<string>();
            universal = new List<string>();
            adjective = new List<string>();

            // Every universal noun must be added before the AddRange calls below, because AddRange
            // copies only the entries present at that moment, so anything added to universal later
            // never reaches male or female.
            universal.Add("bedswerver");
            universal.Add("carper");
            universal.Add("cowpie");
            universal.Add("cod piece");
            universal.Add("cullion");
            universal.Add("cumberworld");
            universal.Add("dimwit");
            universal.Add("dufus");
            universal.Add("fopdoodle");
            universal.Add("goblin-bedder");
            universal.Add("goblin-filth");
            universal.Add("hedge-born fool");
            universal.Add("hellkite");
            universal.Add("idiot");
            universal.Add("livereater");
            universal.Add("lout");
            universal.Add("mafflard");
            universal.Add("plague-sore");
            universal.Add("plague-fly");
            universal.Add("pig-filth");
            universal.Add("quisby");
            universal.Add("rakefire");
            universal.Add("raggabrash");
            universal.Add("rapscallion");
            universal.Add("rotten egg");
            universal.Add("sheep turd");
            universal.Add("sot");
            universal.Add("street slime");

            universal.Add("lickspittle");
            universal.Add("losel");
            universal.Add("gobermouch");
            universal.Add("scobberlotcher");
            universal.Add("smellfungus");
            universal.Add("snoutband");
            universal.Add("stampcrab");
            universal.Add("zounderkite");

            #region female
            female.Add("daughter of a whore");
            female.Add("daughter of cousins");
            female.Add("harpy");
            female.Add("fishwife");
            female.Add("flibbertigibbet");
            female.Add("foot-licker");
            female.Add("harridan");
            female.Add("shrew");
            female.Add("succubus");
            female.Add("twit");
            female.Add("vixen");
            #endregion

            #region male

            male.Add("boar");
            male.Add("brute");
            male.Add("dirty rat");
            male.Add("pig");
            male.Add("son of a goat");
            male.Add("son of cousins");
            male.Add("scoundrel");
            male.Add("son of a whore");
            #endregion

            // Appending after the gendered entries gives, for example, female its 11 own nouns
            // followed by the 36 universal ones, and male its 8 own nouns followed by the same 36.
            female.AddRange( universal);
            male.AddRange( universal);



            adjective.Add("bawdy");
            adjective.Add("bootless");
            adjective.Add("churlish");
            adjective.Add("craven");
            adjective.Add("currish");
            adjective.Add("dankish");
            adjective.Add("dense");
            adjective.Add("despicable");
            adjective.Add("dimwitted");
            adjective.Add("disgusting");
            adjective.Add("drooling");
            adjective.Add("errant");
            adjective.Add("flighty");
            adjective.Add("futile");
            adjective.Add("heartless");
            adjective.Add("impertinent");
            adjective.Add("infectious");
            adjective.Add("lumpish");
            adjective.Add("mammering");
            adjective.Add("mewling");
            adjective.Add("rank");
            adjective.Add("reeky");
            adjective.Add("ruttish");
            adjective.Add("slow witted");
            adjective.Add("useless");
            adjective.Add("vain");
            adjective.Add("villainous");
            adjective.Add("warped");
            adjective.Add("witless");
            adjective.Add("yeasty");

        }
        /// <summary>
        /// Uses the male pool when insultee.IsMale is true and the female pool otherwise, so any
        /// non-male character gets female wording. Example: if "harpy" is chosen and the roll is 7
        /// or more with adjective "craven", the result is "craven harpy"; a roll under 7 returns
        /// just "harpy".
        /// </summary>
        public static string Generate(Character insultee)
        {
            string finalInsult;
            if ( insultee.IsMale)
            {
                finalInsult = male.ChooseOne();

            }
            else
            {
                finalInsult = female.ChooseOne();

            }
            if (utility.d10()>=7)
            {
                finalInsult = $"{adjective.ChooseOne()} {finalInsult}";
            }
            return finalInsult;
        }
        /// <summary>
        /// Works on new lists built by Where, Distinct and ToList, so whatever Take does to them
        /// leaves the static pools unchanged, and a repeated word appears once in each copy. The
        /// loop runs count times, so a count of zero or less returns an empty list. Each pass draws
        /// one noun for the insultee's gender and may prefix one adjective under the same roll rule
        /// as Generate.
        /// </summary>
        public static List<string> GenerateMultiple(Character insultee, int count)
        {
            List<string> finalInsults = new List<string>();


            List<string> localMale = male.Where(s => true).Distinct().ToList();
            List<string> localFemale = female.Where(s => true).Distinct().ToList();
            List<string> localAdjective = adjective.Where(s => true).Distinct().ToList();
            for (int i = 0; i < count; i++)
            {
                string finalInsult;



                if (insultee.IsMale)
                {
                    finalInsult = localMale.Take();

                }
                else
                {
                    finalInsult = localFemale.Take();

                }
                if (utility.d10()>=7)
                {
                    finalInsult = $"{localAdjective.Take()} {finalInsult}";
                }
                finalInsults.Add(finalInsult);
            }

            return finalInsults;
        }


    }

}
