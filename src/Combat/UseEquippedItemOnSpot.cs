using System.Threading.Tasks;

namespace Archmage.Combat
{
    /// <summary>
    /// The player uses an equipped item, such as a weapon, on a spot of the battle grid.
    /// </summary>
    public class UseEquippedItemOnSpot : PlayerBattleAction
    {
        private Item item;
        private BattleObject caster;
        private GridSpot battleSpot;

        public UseEquippedItemOnSpot(Item item, BattleObject caster, GridSpot battleSpot)
        {
            this.item = item;
            this.caster = caster;
            this.battleSpot = battleSpot;
        }

        protected override string GetName()
        {
            return item.GetName();
        }

        protected override async Task Run()
        {
            if (!await item.IsAbleToUse(caster, battleSpot))
            {
                return;
            }

            item.OnEquippedUse();
            await EventEquippedItemUsedOnSpot.Dispatch(item, caster, battleSpot);
        }
    }
}
