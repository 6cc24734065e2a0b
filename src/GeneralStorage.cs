/*
 * Sets up a storage-room kind of DungeonRoom entirely in its constructor. It fixes the name, room
 * type, x/y/z minimums and maximums and ceiling options. It then registers decorators in three
 * groups: major pieces, minor pieces and fillables. Last, it fills a loot table in Small, Medium
 * and Large tiers. Every registration gets the same System.Random that was passed to the base
 * constructor. When ApplicationMaster.isLoading is set, the constructor returns right after the
 * base call and none of this configuration runs.
 */
namespace Archmage
{
    public class GeneralStorage : DungeonRoom
    {
        public GeneralStorage(System.Random random) : base(random)
        {
            // While loading, return before touching any field, so each value set below keeps
            // whatever it holds after the base constructor.
            if (ApplicationMaster.isLoading)
                return;

            name = "General Storage";
            type = RoomTypeDungeon.GeneralStorage;
            xMin = 7;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;
            // Ceiling beams are fixed on (1) and arches, chandeliers and baseboards are fixed off
            // (0). The horizontal beam count is a constant 3 here, whereas Kitchen draws its count
            // from the generator.
            chanceOfCeilingBeams = 1f;
            chanceOfArchedCeiling = 0f;
            chanceOfChandeliers = 0f;
            chanceOfBaseboards = 0f;
            horizontalBeams = 3;

            // Each Add call receives the shared generator, so inserting or reordering calls can
            // shift the random values that later calls see. Every major and minor entry passes 100
            // as its first number, and only the three trailing integers vary, for example
            // workbench 1, 0, 0 against stackable shelf 2, 2, 4.
            AddDefaultStainProfile(random, 1.5f, 1.5f, 0);
            AddMajor(random, new Decorator("workbench", 100, 1, 0, 0));
            AddMajor(random, new Decorator("stackable shelf", 100, 2, 2, 4));
            AddMajor(random, new Decorator("bottle cupboard", 100, 1, 0, 0));
            AddMajor(random, new Decorator("crate stack", 100, 1, 1, 2));
            AddMajor(random, new Decorator("barrel-stack", 100, 0, 1, 2));
            AddMajor(random, new Decorator("potion shelf", 100, 0, 1, 2));

            // This rug is the only minor entry that uses the overload with a second string
            // ("small") between the comma-separated tag list and the numbers.
            AddMinor(random, new Decorator("rug,big,bear rug", "small", 100, 0, 0, 1));
            AddMinor(random, new Decorator("bucket", 100, 0, 1, 2));
            AddMinor(random, new Decorator("wood stack", 100, 0, 1, 3));
            AddMinor(random, new Decorator("wood crate", 100, 0, 1, 2));
            AddMinor(random, new Decorator("open crate stack", 100, 1, 0, 0));
            AddMinor(random, new Decorator("barrel", 100, 0, 1, 2));
            AddMinor(random, new Decorator("barrel weapon", 100, 1, 0, 0));
            AddMinor(random, new Decorator("buckets", 100, 1, 2, 0));
            AddMinor(random, new Decorator("stone stack", 100, 1, 2, 0));
            AddMinor(random, new Decorator("brick", 100, 1, 1, 3));
            AddMinor(random, new Decorator("paper stack", 100, 1, 1, 3));
            AddMinor(random, new Decorator("paper collection", 100, 1, 1, 3));

            // Fillables use the name-only constructor, except candlestick and weapon, which also
            // pass a second comma-separated string.
            AddFillable(random, new Decorator("big shelf"));
            AddFillable(random, new Decorator("bucket"));
            AddFillable(random, new Decorator("candlestick", "floor,wall"));
            AddFillable(random, new Decorator("paper stack"));
            AddFillable(random, new Decorator("workbench chair"));
            AddFillable(random, new Decorator("weapon", "burial,staff,leaning"));
            AddFillable(random, new Decorator("weapon pile"));
            AddFillable(random, new Decorator("brick pile"));
            AddFillable(random, new Decorator("jug collection"));
            AddFillable(random, new Decorator("potion collection"));

            // Each factory receives a lambda, so a new item is constructed every time the factory
            // invokes it rather than once here. Pickaxe, Crowbar and ClimbingKit pass 2 as the
            // trailing argument, while PaintingSmall and SculptureSmall further down omit it.
            lootTable.Add(
                TieredLootTable.Tier.Small, 
                new ItemPickerLootFactory(
                    () => new Pickaxe()), 
                2);
            lootTable.Add(
                TieredLootTable.Tier.Small,
                new ItemPickerLootFactory(
                    () => new Crowbar()), 
                2);
            lootTable.Add(
                TieredLootTable.Tier.Small, 
                new ItemPickerLootFactory(
                    () => new ClimbingKit()), 
                2);
            lootTable.Add(
                TieredLootTable.Tier.Small, 
                new ItemPickerLootFactory(
                    () => new PaintingSmall()));
            lootTable.Add(
                TieredLootTable.Tier.Small, 
                new ItemPickerLootFactory(
                    () => new SculptureSmall()));
            // The lambda captures the shared generator and calls RandomRange on every invocation,
            // so each generated weapon gets a freshly drawn value from the 1 to 10 range passed to
            // CreateWeaponRandom. Armor below follows the same pattern, and both pass 6 as the
            // trailing argument.
            lootTable.Add(
                TieredLootTable.Tier.Small, 
                new ItemPickerLootFactory(
                    () => Weapon.CreateWeaponRandom(random, Defiance.utility.RandomRange(random, 1, 10))), 
                6);
            lootTable.Add(
                TieredLootTable.Tier.Small, 
                new ItemPickerLootFactory(
                    () => Armor.CreateArmorRandom(random, Defiance.utility.RandomRange(random, 1, 10)))
                , 6);

            // Medium repeats Small's 1 to 10 range for weapons and armor; only the Large tier
            // raises it to 10 to 25.
            lootTable.Add(
                TieredLootTable.Tier.Medium,
                new ItemPickerLootFactory(
                    () => Weapon.CreateWeaponRandom(random, Defiance.utility.RandomRange(random, 1, 10))), 
                6);
            lootTable.Add(
                TieredLootTable.Tier.Medium, 
                new ItemPickerLootFactory(
                    () => Armor.CreateArmorRandom(random, Defiance.utility.RandomRange(random, 1, 10))), 
                6);
            lootTable.Add(
                TieredLootTable.Tier.Medium,
                new ItemPickerLootFactory(
                    () => new PaintingSmall()));
            lootTable.Add(
                TieredLootTable.Tier.Medium, 
                new ItemPickerLootFactory(
                    () => new SculptureSmall()));
            lootTable.Add(
                TieredLootTable.Tier.Medium, 
                new ItemPickerLootFactory(
                    () => new ThievesTools()), 
                2);
            lootTable.Add(
                TieredLootTable.Tier.Medium, 
                new ItemPickerLootFactory(
                    () => new TenFootPole()), 
                2);
            lootTable.Add(
                TieredLootTable.Tier.Medium, 
                new ItemPickerLootFactory(
                    () => new FishingPole()), 
                2);

            // Unlike the other weapon entries, this one calls CreateWeapon with the fixed
            // WeaponType.Axe instead of CreateWeaponRandom with a drawn value.
            lootTable.Add(
                TieredLootTable.Tier.Large, 
                new ItemPickerLootFactory(
                    () => Weapon.CreateWeapon(random, WeaponType.Axe)), 
                2);
            lootTable.Add(
                TieredLootTable.Tier.Large, 
                new ItemPickerLootFactory(
                    () => new ThievesTools()), 
                2);
            lootTable.Add(
                TieredLootTable.Tier.Large, 
                new ItemPickerLootFactory(
                    () => new SturdyThievesTools()), 
                2);
            lootTable.Add(
                TieredLootTable.Tier.Large, 
                new ItemPickerLootFactory(
                    () => new EngravedThievesTools()), 
                2);
            lootTable.Add(
                TieredLootTable.Tier.Large, 
                new ItemPickerLootFactory(
                    () => new FluffyTowel()), 
                2);
            lootTable.Add(
                TieredLootTable.Tier.Large, 
                new ItemPickerLootFactory(
                    () => new TenFootPole()),
                2);
            lootTable.Add(
                TieredLootTable.Tier.Large, 
                new ItemPickerLootFactory(
                    () => new FishingPole()),
                2);
            lootTable.Add(
                TieredLootTable.Tier.Large, 
                new ItemPickerLootFactory(
                    () => new Lockpick()), 
                2);
            lootTable.Add(
                TieredLootTable.Tier.Large, 
                new ItemPickerLootFactory(
                    () => new PaintingSmall()));
            lootTable.Add(
                TieredLootTable.Tier.Large, 
                new ItemPickerLootFactory(
                    () => new SculptureSmall()));
            lootTable.Add(
                TieredLootTable.Tier.Large, 
                new ItemPickerLootFactory(
                    () => new PaintingMedium()));
            lootTable.Add(
                TieredLootTable.Tier.Large, 
                new ItemPickerLootFactory(
                    () => new SculptureMedium()));
            // This is the Large-tier counterpart of the Small and Medium weapon entries.
            // RandomRange receives 10 and 25, so its lower bound equals the upper bound passed in
            // the lower tiers.
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new ItemPickerLootFactory(
                    () => Weapon.CreateWeaponRandom(random, Defiance.utility.RandomRange(random, 10, 25))),
                6);
            lootTable.Add(
                TieredLootTable.Tier.Large,
                    new ItemPickerLootFactory(
                        () => Armor.CreateArmorRandom(random, Defiance.utility.RandomRange(random, 10, 25))),
                6);
        }
    }
}
