/*
 * A player battle action that has a caster use an item on a grid spot. Run checks IsAbleToUse
 * first, and only if that passes calls the item's OnUse and then dispatches EventItemUsedOnSpot.
 */
using System.Threading.Tasks;

namespace Archmage.Combat
{
    /// <summary>
    /// The player uses an item on a spot of the battle grid.
    /// </summary>
    public class UseItemOnSpot : PlayerBattleAction
    {
        private Item item;
        private BattleObject caster;
        private GridSpot battleSpot;

        public UseItemOnSpot(Item item, BattleObject caster, GridSpot battleSpot)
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

            // OnUse is called before the dispatch, so any change it makes is already in place when
            // listeners run.
            item.OnUse();
            await EventItemUsedOnSpot.Dispatch(item, caster, battleSpot);
        }
    }
}
