/*
 * Holds the static loot tables and hands out rewards from them. The static constructor fills the
 * tables once and rolls the numeric small rewards at that moment, so those amounts stay the same
 * for the whole run. Small and medium rewards draw from the small table without a Random argument.
 * Large rewards take a caller-supplied Random and always return a newly built item instead of the
 * table's own object. Trinkets and quest payouts are drawn anew on every call.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage {
    public static class TreasureMaster {

        static List<Reward> smallTable = new List<Reward>();
        static List<Reward> largeTable = new List<Reward>();
        static List<string> trinkets = new List<string>();

        static TreasureMaster() {
            // Small Treasure
                for (var i = 0; i < 10; i++) {
                    // Ten low, five mid and three high numeric entries follow, then five torches
                    // and nine single items, giving 32 entries; repeats such as the torches occupy
                    // more slots.
                    smallTable.Add(new Reward(utility.RandomRange(1, 25), 1));
                }

                for (var i = 0; i < 5; i++) {
                    smallTable.Add(new Reward(utility.RandomRange(25, 75), 1));
                }

                for (var i = 0; i < 3; i++) {
                    smallTable.Add(new Reward(utility.RandomRange(100, 150), 1));
                }

                for (var i = 0; i < 5; i++) {
                    smallTable.Add(new Reward(new Torch(), 1));
                }

                smallTable.Add(new Reward(new Bandage(), 1));
                smallTable.Add(new Reward(new ClimbingKit(), 1));
                smallTable.Add(new Reward(new Crowbar(), 1));
                smallTable.Add(new Reward(new Lockpick(), 1));
                smallTable.Add(new Reward(new Manacle(), 1));
                smallTable.Add(new Reward(new Rope(), 1));
                smallTable.Add(new Reward(new OdorlessRations(), 1));
                smallTable.Add(new Reward(new UnpleasentRations(), 1));
                smallTable.Add(new Reward(new CommonRations(), 1));

            // Big Treasure
                largeTable.Add(new Reward(new Weapon(), 1));
                // This Book is generated with utility.random at startup, but GetLargeReward
                // replaces any picked Book with a new one from its own Random.
                largeTable.Add(new Reward(Book.BookFactory(utility.random), 1));
                // Armor is listed three times, so it fills three of the nine large slots.
                largeTable.Add(new Reward(new Armor(), 1));
                largeTable.Add(new Reward(new Armor(), 1));
                largeTable.Add(new Reward(new Armor(), 1));
                largeTable.Add(new Reward(new FoodCrispyBacon(), 1));
                largeTable.Add(new Reward(new TreasureMap(), 1));
                largeTable.Add(new Reward(new SackOfFineRations(), 1));
                largeTable.Add(new Reward(new ItemCamp(), 1));

            // Trinket
                trinkets.Add("Comb");
                trinkets.Add("Brush");
                trinkets.Add("Locket");
                trinkets.Add("Pin");
                trinkets.Add("Brass ring");
                trinkets.Add("Diary");
                trinkets.Add("Brooch");
                trinkets.Add("Wooden figure");
                trinkets.Add("Ivory carving");
                trinkets.Add("Bronze smoking pipe");
                trinkets.Add("Silver coin");
                trinkets.Add("Sketched portrait");
                trinkets.Add("Painted portrait");
                trinkets.Add("Silver spoon");
                trinkets.Add("Toy soldier");
                trinkets.Add("Piccolo");
                trinkets.Add("Handkerchief");
                trinkets.Add("Tiny wooden box");
        }

        public static List<Reward> GetSmallReward() {
            return new List<Reward>() { utility.ChooseOne(smallTable) };
        }
        public static List<Reward> GetMediumReward() {
            List<Reward> rewards = GetSmallReward();
            rewards.AddRange(GetSmallReward());
            return rewards;
        }
        public static List<Reward> GetLargeReward( System.Random random) {
            List<Reward> result = new List<Reward>();
            // The chosen table entry is copied, so the shared table is never changed by a pick.
            Reward picked = utility.ChooseOne(random, largeTable);
            // Weapons and armor are swapped for random ones built from a RandomRange(1, 50) value,
            // and books for a new BookFactory result.
            Reward reward = new Reward(picked.item, 1);
            if (reward.item is Weapon) {
                reward.item = Weapon.CreateWeaponRandom(random, utility.RandomRange(random, 1, 50));
            }
            if (reward.item is Armor) {
                reward.item = Armor.CreateArmorRandom(random, utility.RandomRange(random, 1, 50));
            }
            if (reward.item is Book) {
                reward.item = Book.BookFactory(random);
            }
            // Any other item type still points at the table object, so Fresh builds a new instance
            // of its runtime type.
            if (reward.item == picked.item) {
                reward.item = Fresh(picked.item);
            }
            result.Add(reward);
            return result;
        }
        private static T Fresh<T>(T item) {
            // Activator needs a public parameterless constructor on the item's type, otherwise it
            // throws.
            return (T)System.Activator.CreateInstance(item.GetType());
        }
        public static List<Reward> GetTrinket() {
            // The trinket name and this value are drawn independently, so any name can pair with
            // any of these values.
            int weight = utility.ChooseWeighted(new int[] { 5, 10, 15, 20, 25, 30, 101, 555 });
            return new List<Reward>() { new Reward(new Trinket(utility.ChooseOne(trinkets), weight), 1) };
        }

        public static List<Reward> GetSmallRewardPool() {
            // Returns the live list, so changes made by a caller affect every later pick.
            return smallTable;
        }

        public static List<Reward> GetLargeRewardPool() {
            return largeTable;
        }

        /// <summary>
        /// The parameterless overload forwards utility.random; the Random overloads let callers
        /// pass their own generator.
        /// </summary>
        public static int QuestRewardTiny() {
            return QuestRewardTiny(utility.random);
        }
        public static int QuestRewardTiny(System.Random r) {
            return utility.RandomRange( r, 20, 50, 5);
        }
        public static int QuestRewardSmall() {
            return utility.RandomRange(100, 200, 25);
        }
        public static int QuestRewardMedium() {
            return utility.RandomRange(250, 500, 50);
        }
        public static int QuestRewardLarge(System.Random random) {
            return utility.RandomRange(random, 500, 1000, 100);
        }
        public static int QuestRewardHuge(System.Random random) {
            return utility.RandomRange(random, 1000, 2500, 250);
        }
    }
}
