/*
 * Static source of traits for every character: a short good list, a short bad list, and a list of
 * all eighteen trait types, each list holding its own instances. The GetRandom methods pass one
 * list with the caller's exclusions to GetTraitsFromList, which TraitDeck also calls with its own
 * lists. Returned traits are the pool's shared objects, not new ones.
 */
using Defiance;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public static class TraitPool
    {
        /// <summary>
        /// Separate instances from allTraits, so this TraitAmbitious is a different object from the
        /// one listed there.
        /// </summary>
        static List<Trait> goodTraits = new List<Trait>
        {
            new TraitAmbitious(),
            new TraitFunny()
        };

        static List<Trait> badTraits = new List<Trait>
        {
            new TraitConfident(),
            new TraitSerious()
        };

        static List<Trait> allTraits = new List<Trait>
        {
            new TraitAmbitious(),
            new TraitAttractive(),
            new TraitClever(),
            new TraitConfident(),
            new TraitCrafty(),
            new TraitEasygoing(),
            new TraitFlirty(),
            new TraitFunny(),
            new TraitHesitant(),
            new TraitIntense(),
            new TraitPlayful(),
            new TraitReserved(),
            new TraitSelfless(),
            new TraitSerious(),
            new TraitSimple(),
            new TraitStoic(),
            new TraitUnique(),
            new TraitVirtuous()
        };
        
        public static Trait defaultTrait = new Trait();

        public static List<Trait> GetRandomTraits(int amount, List<System.Type> exclusions)
        {
            return GetTraitsFromList(allTraits, exclusions, amount);
        }

        public static List<Trait> GetRandomGoodTraits(int amount, List<System.Type> exclusions)
        {
            return GetTraitsFromList(goodTraits, exclusions, amount);
        }

        public static List<Trait> GetRandomBadTraits(int amount, List<System.Type> exclusions)
        {
            return GetTraitsFromList(badTraits, exclusions, amount);
        }

        /// <summary>
        /// Returns at most amount distinct traits; zero or negative yields an empty list.
        /// Exclusions match exact runtime types, so a subclass of an excluded type is kept.
        /// </summary>
        public static List<Trait> GetTraitsFromList(List<Trait> traitList, List<System.Type> exclusions, int amount)
        {
            if (amount <= 0)
            {
                return new List<Trait>();
            }

            List<Trait> copyTraitList = traitList.Where(x => !exclusions.Contains(x.GetType())).ToList();

            // don't want to allow duplicates
            List<Trait> distinctTraits = copyTraitList.Distinct().ToList();

            // Too few candidates: logs and returns every distinct one, fewer than asked.
            if (distinctTraits.Count < amount)
            {
                DLogger.MetaError($"There are less unique traits left than the amount requested, once accounting for exclusions. Returning {distinctTraits.Count} traits");
                return distinctTraits;
            }
            else if (distinctTraits.Count == amount)
            {
                return distinctTraits;
            }
            else
            {
                // Example: all 18 traits, TraitFunny excluded, amount 3 gives 17 candidates; each
                // pick removes every entry equal to it, so no trait repeats.
                List<Trait> tmpList = new List<Trait>();

                for (int i = 0; i < amount; i++)
                {
                    Trait trait = copyTraitList.ChooseOne();
                    copyTraitList.RemoveAll(x => x.Equals(trait));

                    tmpList.Add(trait);
                }

                return tmpList;
            }
        }
    }
}
