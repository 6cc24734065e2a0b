using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    /// <summary>
    /// Adapts an Item to InstanceUsableInCombat. GetInstance returns the item itself,
    /// GetOwnerContext gives the item's owner context, and the two Use overrides forward to the
    /// ItemExtensions methods, which run player actions through the combat scene.
    /// </summary>
    public class ItemInCombat : InstanceUsableInCombat
    {
        Item item;

        public ItemInCombat(Item item)
        {
            this.item = item;
        }

        public override async Task<object> GetInstance()
        {
            return item;
        }

        public override async Task<Context> GetOwnerContext()
        {
            return item.GetOwnerContext();
        }

        public override async Task UseOnBattleSpot(BattleObject caster, GridSpot battleSpot)
        {
            await item.UseOnBattleSpot(caster, battleSpot);
        }

        public override async Task UseInBattle(BattleObject caster)
        {
            await item.UseInBattle(caster);
        }
    }
}
