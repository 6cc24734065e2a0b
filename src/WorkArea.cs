/*
 * Configures a generic work-area dungeon room. It sets size ranges, turns off ceiling beams,
 * arches, chandeliers and baseboards, and adds a stain profile, a work table as the major
 * decoration, a set of workshop minor and fillable decorations, and a tiered loot table of drinks,
 * tools, weapons and armor. All setup runs in the constructor after DungeonRoom's own constructor
 * and is skipped while the application is loading.
 */
using System;
using Random = System.Random;
using Defiance;

namespace Archmage
{
    public class WorkArea : DungeonRoom
    {
        public WorkArea(Random random) : 
            base(random)
        {
            // While ApplicationMaster.isLoading is set, only the base constructor runs, so none of
            // the name, type, size, decoration or loot setup below is applied.
            if (ApplicationMaster.isLoading)
            {
                return;
            }
            
            name = "WorkArea";
            type = RoomTypeDungeon.GenericWorkArea;
            // Each axis gets a minimum and maximum: x runs 6 to 10, y 4 to 6 and z 10 to 14, the
            // same ranges Worship uses.
            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;
            // These four chances are set to zero here, whereas Worship leaves them at the base
            // values.
            chanceOfCeilingBeams = 0f;
            chanceOfArchedCeiling = 0f;
            chanceOfChandeliers = 0f;
            chanceOfBaseboards = 0f;
            AddDefaultStainProfile(random, 1.5f, 1.5f);
            AddMajor(random, new Decorator("work table", 100, 1, 0, 0));
            AddMinor(random, new Decorator("fireplace anvil", 100, 1, 0, 0));
            AddMinor(random, new Decorator("potion shelf", 100, 2, 2, 5));
            AddMinor(random, new Decorator("alchemy cupboard", 100, 1, 0, 0));
            AddMinor(random, new Decorator("book cupboard", "library", 100, 1, 0, 0));
            AddMinor(random, new Decorator("wine crate stack", 100, 1, 0, 0));
            AddMinor(random, new Decorator("grain stacks", 100, 1, 0, 0));
            AddMinor(random, new Decorator("weapon rack", 100, 2, 2, 3));
            AddMinor(random, new Decorator("jugs", 100, 0, 1, 2));
            AddFillable(random, new Decorator("alchemy collection"));
            AddFillable(random, new Decorator("work stool"));
            AddFillable(random, new Decorator("saw"));
            AddFillable(random, new Decorator("hammer"));
            AddFillable(random, new Decorator("work candle"));
            AddFillable(random, new Decorator("bucket collection"));
            AddFillable(random, new Decorator("paper stack"));
            AddFillable(random, new Decorator("straw rug"));
            
            // The lambdas construct a fresh item on each call, so no item object is shared between
            // rolls.
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory( () => new Torch() ), 3 );
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory( () => new Bandage() ), 1 );
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory( () => new DrinkCommonWine() ), 1 );
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory( () => new DrinkSmallBeer() ), 3 );
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory( () => new DrinkAle() ), 3 );
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory( () => new DrinkBeer() ), 3 );
            // Bandage, FluffyTowel and Lockpick are each registered in more than one tier.
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory( () => new Bandage() ), 1 );
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory( () => new FluffyTowel() ), 1 );
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory( () => new Lockpick() ), 1 );
            // This lambda and the random weapon and armor lambdas capture the constructor's
            // random, so they keep drawing from it whenever loot is produced after construction.
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory( () => Weapon.CreateWeapon(random, WeaponType.Axe)), 1 );
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory( () => new ThievesTools() ), 1 );
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory( () => new SturdyThievesTools() ), 1 );
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory( () => new EngravedThievesTools() ), 1 );
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory( () => new FluffyTowel() ), 1 );
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory( () => new TenFootPole() ), 1 );
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory( () => new FishingPole() ), 1 );
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory( () => new Pickaxe() ), 1 );
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory( () => new Lockpick() ), 1 );
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory( () => new Crowbar() ), 1 );
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory( () => new ClimbingKit() ), 1 );
            // The level argument is rolled from 1 to 10 anew on each call, not once when the table
            // is built.
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory( () => Weapon.CreateWeaponRandom(random, random.RandomRange(1, 10), false) ), 3 );
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory( () => Armor.CreateArmorRandom(random, random.RandomRange(1, 10)) ), 3 );
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory( () => new DrinkCommonWine() ), 1 );
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory( () => new DrinkSmallBeer() ), 3 );
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory( () => new DrinkAle() ), 3 );
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory( () => new DrinkBeer() ), 3 );
        }
    }
}
