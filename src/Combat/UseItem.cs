using System.Threading.Tasks;

namespace Archmage.Combat
{
    /// <summary>
    /// The player uses an item in battle without picking a spot.
    /// </summary>
    public class UseItem : PlayerBattleAction
    {
        private Item item;
        private BattleObject caster;

        public UseItem(Item item, BattleObject caster)
        {
            this.item = item;
            this.caster = caster;
        }

        protected override string GetName()
        {
            return item.GetName();
        }

        /// <summary>
        /// The costs are paid by the check; the item's own triggers do the rest on the event.
        /// </summary>
        protected override async Task Run()
        {
            if (!await item.IsAbleToUse(caster, null))
            {
                return;
            }

            item.OnUse();
            await EventItemUsedInBattle.Dispatch(item, caster);
        }
    }
}
