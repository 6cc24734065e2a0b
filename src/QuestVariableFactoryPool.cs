/*
 * Pools list candidate objects for a quest variable, drawn from the current game state. Each
 * GeneratePool call builds a new list. CanGenerate and GenerateDefault say whether the pool can
 * make an object when no candidate fits; the base refuses and yields null. Character pools can
 * generate a random NPC, except the quest-giver pool. Item, reward and location pools keep the
 * refusing default. Pools built with OfType<object> drop null entries, while pools that wrap a
 * single lookup in a list can hold a null.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage
{
    public abstract class QuestVariableFactoryPool
    {
        public abstract List<object> GeneratePool();
        public virtual bool CanGenerate()
        {
            return false;
        }

        public virtual object GenerateDefault()
        {
            return null;
        }
    }

    public abstract class QuestVariableFactoryPoolCharacter : QuestVariableFactoryPool
    {
        public override bool CanGenerate()
        {
            return true;
        }

        /// <summary>
        /// The fallback NPC is generated with utility.random and no town.
        /// </summary>
        public override object GenerateDefault()
        {
            return Character.GenerateRandomNPC(utility.random);
        }
    }

    public abstract class QuestVariableFactoryPoolCharacterInt : QuestVariableFactoryPoolCharacter
    {
    }

    public class QuestVariableFactoryPoolCharacterExtra : QuestVariableFactoryPoolCharacter
    {
        public override List<object> GeneratePool()
        {
            // Except works as a set difference, so every star is removed and duplicate NPCs appear
            // only once.
            return Game.Instance.world.towns
                .SelectMany(x => x.npcs)
                .Except(Game.Instance.player.stars).OfType<object>().ToList();
        }
    }

    public class QuestVariableFactoryPoolCharacterStar : QuestVariableFactoryPoolCharacter
    {
        public override List<object> GeneratePool()
        {
            return Game.Instance.player.stars.OfType<object>().ToList();
        }
    }

    public class QuestVariableFactoryPoolCharacterTeacher : QuestVariableFactoryPoolCharacter
    {
        public override List<object> GeneratePool()
        {
            // A null teacher is kept as a single null entry in the pool.
            Character teacher = Game.Instance.player.GetTeacher();

            return new List<object> () { teacher };
        }
    }

    public class QuestVariableFactoryPoolCharacterRival : QuestVariableFactoryPoolCharacter
    {
        public override List<object> GeneratePool()
        {
            // Like the teacher pool, this keeps a null rival as a null entry.
            Character rival = Game.Instance.player.GetRival();

            return new List<object> () { rival };
        }
    }

    public class PoolNewPerson : QuestVariableFactoryPoolCharacter
    {
        public override List<object> GeneratePool()
        {
            // The person is new each call, placed in the town that ChooseOne returns.
            Town town = Game.Instance.world.towns.ChooseOne();
            return new List<object>() { Character.GenerateRandomNPC(utility.random, town) };
        }
    }

    public class PoolAnyPerson : QuestVariableFactoryPoolCharacter
    {
        public override List<object> GeneratePool()
        {
            return Game.Instance.world.towns
                .SelectMany(x => x.npcs).OfType<object>().ToList();
        }
    }

    public class PoolQuestGiver : QuestVariableFactoryPoolCharacter
    {
        public override List<object> GeneratePool()
        {
            // The potential quest giver wins when set; otherwise the NPC the player is talking to
            // is used.
            return new List<object>() { QuestSystem.Instance.PotentialQuestGiverNPC ?? Game.Instance.CurrentNPC };
        }

        /// <summary>
        /// Turned off so a quest-giver variable is never filled with a random NPC.
        /// </summary>
        public override bool CanGenerate()
        {
            return false;
        }
    }

    public class LocalInnkeeper : QuestVariableFactoryPoolCharacter
    {
        public override List<object> GeneratePool()
        {
            List<object> localInnkeeper = new List<object>();

            // The town is looked up from the player's current location at call time.
            Town town = Game.Instance.player.currentLocation.GetTownAtLocation();

            // With no innkeeper the pool is empty.
            if (town.Innkeeper != null)
            {
                localInnkeeper.Add(town.Innkeeper);
            }

            return localInnkeeper;
        }
    }

    public class LocalVendors : QuestVariableFactoryPoolCharacter
    {
        public override List<object> GeneratePool()
        {
            // Owners of non-house buildings in the current town; OfType drops buildings with no
            // owner.
            return Game.Instance.player.currentLocation.GetTownAtLocation().NonHouseBuildings().Select(x => x.Owner).OfType<object>().ToList();
        }
    }

    public abstract class QuestVariableFactoryPoolItem : QuestVariableFactoryPool
    {
    }

    /// <summary>
    /// Item pools keep the base CanGenerate, which is false, so an item that fails its requirements
    /// is not replaced by a generated default.
    /// </summary>
    public class PoolNewItem : QuestVariableFactoryPoolItem
    {
        public ItemTag category;

        public override List<object> GeneratePool()
        {
            return new List<object>() { Item.CreateGenericItem(category) };
        }
    }

    public class PoolNewWeapon : QuestVariableFactoryPoolItem
    {
        public WeaponType type;
        public int skill;

        public override List<object> GeneratePool()
        {
            // The two flags are passed through as they stand.
            return new List<object>() { Weapon.CreateWeapon(utility.random, type, skill, false, true) };
        }
    }

    public class PoolNewArmor : QuestVariableFactoryPoolItem
    {
        public Material material;
        public Slot slot;
        public int skill;

        public override List<object> GeneratePool()
        {
            return new List<object>() { Armor.CreateArmor(utility.random, material, slot, skill) };
        }
    }

    public class PoolNewGear : QuestVariableFactoryPoolItem
    {
        public Gear.GearType type;

        public override List<object> GeneratePool()
        {
            return new List<object>() { Gear.CreateGear(type) };
        }
    }

    public class PoolNewFood : QuestVariableFactoryPoolItem
    {
        public Food.Type type;

        public override List<object> GeneratePool()
        {
            return new List<object>() { Food.Create(type) };
        }
    }

    public class PoolNewDrink : QuestVariableFactoryPoolItem
    {
        public Drink.DrinkType type;

        public override List<object> GeneratePool()
        {
            return new List<object>() { Drink.Create(type) };
        }
    }

    public class AllTreasureMasterSmallRewards : QuestVariableFactoryPool
    {
        public override List<object> GeneratePool()
        {
            return TreasureMaster.GetSmallRewardPool().OfType<object>().ToList();
        }
    }

    public abstract class QuestVariableFactoryPoolLocation : QuestVariableFactoryPool
    {
    }

    public class PoolAnyLocation : QuestVariableFactoryPoolLocation
    {
        public override List<object> GeneratePool()
        {
            return Game.Instance.world.locations.OfType<object>().ToList();
        }
    }

    public class PoolTowns : QuestVariableFactoryPoolLocation
    {
        public override List<object> GeneratePool()
        {
            return Game.Instance.world.towns.OfType<object>().ToList();
        }
    }

    public class PoolLairs : QuestVariableFactoryPoolLocation
    {
        public override List<object> GeneratePool()
        {
            // Lairs themselves; PoolDungeons maps the same lairs to their dungeons.
            return Game.Instance.world.lairs.OfType<object>().ToList();
        }
    }

    public class PoolDungeons : QuestVariableFactoryPoolLocation
    {
        public override List<object> GeneratePool()
        {
            // Lairs whose dungeon is null are dropped by OfType.
            return Game.Instance.world.lairs
                .Select(x => x.dungeon)
                .OfType<object>()
                .ToList();
        }
    }

    public class PoolBuildings : QuestVariableFactoryPoolLocation
    {
        public override List<object> GeneratePool()
        {
            return Game.Instance.world.towns.SelectMany(x => x.Buildings).OfType<object>().ToList();
        }
    }

    public class PoolHexLocations : QuestVariableFactoryPoolLocation
    {
        public override List<object> GeneratePool()
        {
            // Only top-level locations, those with no parent location.
            return Game.Instance.world.locations.Where(location => location.ParentLocation == null).OfType<object>().ToList();
        }
    }

    public class PoolQuestGiverTown : QuestVariableFactoryPoolLocation
    {
        public override List<object> GeneratePool()
        {
            // Uses CurrentNPC directly, with no fallback to the potential quest giver that
            // PoolQuestGiver checks first.
            return new List<object>() { Game.Instance.CurrentNPC.Hometown };
        }
    }
}
