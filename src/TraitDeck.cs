/*
 * Holds one character's hand of good and bad traits, sized by an age-based ratio. The constructor
 * or Reset maps an age to a range in the ratio table; Reset and Refill then draw from TraitPool
 * toward that range's good and bad counts. The GetRandom methods top the deck up only when the
 * chosen list is shorter than the request, then pick from the deck's own lists. Saving writes the
 * lists as ids plus the range; Extract restores the range and FillReference the lists.
 */
using Defiance;
using Defiance.SaveSystem;

using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public class TraitDeck : ISaveable
    {
        /// <summary>
        /// Holds the pool's shared Trait objects, not copies, since GetTraitsFromList only copies
        /// references.
        /// </summary>
        private List<Trait> goodTraits = new List<Trait>();
        private List<Trait> badTraits = new List<Trait>();

        /// <summary>
        /// Fallback for ages outside every band; it matches no table key, so its ratio lookup ends
        /// in defaultRatio.
        /// </summary>
        private readonly Range defaultAgeRange = new Range(0, 120);

        /// <summary>
        /// Ratio used when the range is not a table key: 10 good and 10 bad.
        /// </summary>
        [Design]
        private readonly TraitRatio defaultRatio = new TraitRatio(10, 10);

        /// <summary>
        /// Null after the serialization-only constructor until Extract sets it.
        /// </summary>
        private Range currentAgeRange;

        /// <summary>
        /// Each band totals 20 traits. Ages below 16 or above 79 match no band. Example: age 35
        /// lies in 30–39, giving 15 good and 5 bad.
        /// </summary>
        public static Dictionary<Range, TraitRatio> ageRangeToTraitBalanceMap
        = new Dictionary<Range, TraitRatio>
        {
            {new Range(16, 19), new TraitRatio(18, 2)},
            {new Range(20, 29), new TraitRatio(18, 2)},
            {new Range(30, 39), new TraitRatio(15, 5)},
            {new Range(40, 49), new TraitRatio(13, 7)},
            {new Range(50, 59), new TraitRatio(10, 10)},
            {new Range(60, 69), new TraitRatio(8, 12)},
            {new Range(70, 79), new TraitRatio(5, 15)}
        };

        /// <summary>
        /// Rebuilt as a new list on each read, so a read after a refill sees the added traits.
        /// </summary>
        private List<Trait> allTraits { get { return goodTraits.Concat(badTraits).ToList(); } }

        [ForSerializationOnly]
        private TraitDeck() { }

        public TraitDeck(int age)
        {
            currentAgeRange = GetAgeRangeBasedOnAge(age);
        }

        /// <summary>
        /// Bands do not overlap, so the first match is the only one and dictionary order does not
        /// matter. Example: age 12 matches none, logs an error and yields defaultAgeRange.
        /// </summary>
        private Range GetAgeRangeBasedOnAge(int age)
        {
            foreach (Range range in ageRangeToTraitBalanceMap.Keys)
            {
                if (range.Contains(age))
                {
                    return range;
                }
            }

            DLogger.MetaError($"Did not find a range which matches the age given (Age: {age}), returning default ratio {defaultRatio}");
            return defaultAgeRange;
        }

        /// <summary>
        /// The range must be one of the table's own keys, as GetAgeRangeBasedOnAge and Extract
        /// supply.
        /// </summary>
        private TraitRatio GetRatioBasedOnRange(Range range)
        {
            if (ageRangeToTraitBalanceMap.ContainsKey(range))
            {
                return ageRangeToTraitBalanceMap[range];
            }

            DLogger.MetaError($"Did not find a ratio in the dictionary that matches {range}, returing default ratio {defaultRatio}");
            return defaultRatio;
        }

        /// <summary>
        /// Refill runs before allTraits is read again, so the draw sees the topped-up lists.
        /// Exclusions only shape the refill; the draw excludes nothing, and drawn traits stay in
        /// the deck.
        /// </summary>
        public List<Trait> GetRandomTraits(int amount, List<System.Type> exclusions)
        {
            CheckForRefill(allTraits.Count, amount, exclusions);

            return TraitPool.GetTraitsFromList(allTraits, new List<System.Type>(), amount);
        }

        public List<Trait> GetRandomGoodTraits(int amount, List<System.Type> exclusions)
        {
            CheckForRefill(goodTraits.Count, amount, exclusions);

            return TraitPool.GetTraitsFromList(goodTraits, new List<System.Type>(), amount);
        }

        public List<Trait> GetRandomBadTraits(int amount, List<System.Type> exclusions)
        {
            CheckForRefill(badTraits.Count, amount, exclusions);

            return TraitPool.GetTraitsFromList(badTraits, new List<System.Type>(), amount);
        }

        /// <summary>
        /// Example: 3 held and 5 requested triggers a refill, which tops up both lists; 5 held and
        /// 5 requested does not.
        /// </summary>
        private void CheckForRefill(int count, int amountRequested, List<System.Type> exclusions)
        {
            if (count < amountRequested)
            {
                Refill(exclusions);
            }
        }

        /// <summary>
        /// Tops each list up to the ratio, not by the requested amount. Example: ratio 15/5 with 3
        /// good and 5 bad held asks for 12 good and 0 bad; a zero or negative count returns
        /// nothing, and the pool's two-trait good list caps the good draw at two.
        /// </summary>
        private void Refill(List<System.Type> exclusions)
        {
            TraitRatio ratio = GetRatioBasedOnRange(currentAgeRange);

            int goodAmount = ratio.good - goodTraits.Count;
            goodTraits.AddRange(TraitPool.GetRandomGoodTraits(goodAmount, exclusions));

            int badAmount = ratio.bad - badTraits.Count;
            badTraits.AddRange(TraitPool.GetRandomBadTraits(badAmount, exclusions));
        }

        /// <summary>
        /// Unlike Refill, replaces both lists instead of adding to them, after recomputing the
        /// range from the new age.
        /// </summary>
        public void Reset(int age, List<System.Type> exclusions)
        {
            currentAgeRange = GetAgeRangeBasedOnAge(age);
            TraitRatio ratio = GetRatioBasedOnRange(currentAgeRange);

            goodTraits = TraitPool.GetRandomGoodTraits(ratio.good, exclusions);
            badTraits = TraitPool.GetRandomBadTraits(ratio.bad, exclusions);
        }

        public class TraitRatio
        {
            public readonly int good;
            public readonly int bad;

            public TraitRatio(int good, int bad)
            {
                this.good = good;
                this.bad = bad;
            }
        }

        /// <summary>
        /// If this deck is already in visitedObjects, its recorded id is reused instead of writing
        /// a second row.
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();

            GameSaveSystem.SaveRow(row, this);

            row.goodTraits.ToID(goodTraits);
            row.badTraits.ToID(badTraits);

            row.currentAgeRange = currentAgeRange;

            return row.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            DataRow traitDeckRow = row as DataRow;

            goodTraits.ToReferencedObject(traitDeckRow.goodTraits);
            badTraits.ToReferencedObject(traitDeckRow.badTraits);
        }

        public class DataRow : BaseDataRow
        {
            public Range currentAgeRange;

            public List<ulong> goodTraits = new List<ulong>();
            public List<ulong> badTraits = new List<ulong>();
            
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Uses the private constructor, so both trait lists start empty; only the range is
            /// restored here.
            /// </summary>
            public override ISaveable Extract()
            {
                TraitDeck deck = new TraitDeck();

                var savedAgeRange = currentAgeRange;

                // Swaps the saved range for the table key with the same bounds so
                // GetRatioBasedOnRange finds it; with no match, such as the 0–120 fallback, the
                // saved range is kept.
                Range range = ageRangeToTraitBalanceMap.Keys.FirstOrDefault(range => range.min == savedAgeRange.min && range.max == savedAgeRange.max);

                deck.currentAgeRange = range ?? savedAgeRange;

                return deck;
            }
        }
    }
}
