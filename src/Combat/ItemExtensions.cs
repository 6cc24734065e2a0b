/*
 * Extends Item with combat use. IsAbleToUse checks spot blocking and the caster's AP and Ara
 * against the item's costs, and spends both only when every check passes. The Use methods wrap the
 * item in player-action objects that the combat scene runs. The two Adjustment methods work out
 * costs in a child context whose target spot is either the given spot or the spot at (0, 0).
 * Weapons take their costs from the weapon template, and other items from named template values.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public static class ItemExtensions 
    {
        internal static async Task<bool> IsAbleToUse(this Item item, BattleObject caster, GridSpot battleSpot)
        {
            // The checks do not stop at the first failure, so each failing check posts its own
            // notice and the player can see several reasons at once.
            bool isSuccessful = true;

            // Costs are computed against the chosen spot before any check, since a cost formula
            // may depend on the target spot.
            int apCost = await item.GetAPAdjustment(battleSpot);
            int araCost = await item.GetAraAdjustment(battleSpot);

            // The blocked-spot check applies only when a spot is given and the item is blockable.
            if (battleSpot != null && item.IsBlockable() && battleSpot.grid.IsSpotBlockedForPlayer(battleSpot))
            {
                WindowNotificationPanel.AddNotice($"{item.GetName()} cannot be used on that spot because it is blocked.", true);
                isSuccessful = false;
            }

            if (caster.ap < apCost)
            {
                WindowNotificationPanel.AddNotice($"{item.GetName()} requires {apCost} AP but you only have {caster.ap} AP.", true);
                isSuccessful = false;
            }

            if (caster.ara < araCost)
            {
                WindowNotificationPanel.AddNotice($"{item.GetName()} requires {araCost} Ara but you only have {caster.ara} Ara.", true);
                isSuccessful = false;
            }

            // Costs are deducted only when all checks pass. For example, with apCost 2 and araCost
            // 1, a caster holding 3 AP and 0 Ara gets the Ara notice and keeps all 3 AP.
            if (isSuccessful)
            {
                await caster.AdjustAP(-apCost, caster.context);
                await caster.AdjustAra(-araCost, caster.context);
            }

            return isSuccessful;
        }

        public static async Task UseInBattle(this Item item, BattleObject caster)
        {
            UseItem useItemAction = new UseItem(item, caster);
            await SceneCombat.instance.RunPlayerAction(useItemAction);
        }

        public static async Task UseOnBattleSpot(this Item item, BattleObject caster, GridSpot primaryTarget)
        {
            UseItemOnSpot useItemAction = new UseItemOnSpot(item, caster, primaryTarget);
            await SceneCombat.instance.RunPlayerAction(useItemAction);
        }

        public static async Task UseEquippedOnBattleSpot(this Item item, BattleObject caster, GridSpot primaryTarget)
        {
            UseEquippedItemOnSpot useItemAction = new UseEquippedItemOnSpot(item, caster, primaryTarget);
            await SceneCombat.instance.RunPlayerAction(useItemAction);
        }

        public static async Task<int> GetAPAdjustment(this Item item, GridSpot battleSpot = null)
        {
            // Costs are evaluated in a new child of the item's owner context, and the target spot
            // is set there.
            Context testContext = item.ownerContext.CreateChildContext($"AP Test");
            if (battleSpot != null)
            {
                await testContext.Set<ValueFunctionTargetBattleSpot>(battleSpot);
            }
            else
            {
                // Without a spot, the lookup falls back to the battle's grid spot at (0, 0), so
                // formulas that read the target spot still get one.
                GridSpot testGridSpot = SceneCombat.battle.GetGridSpot(0, 0);
                await testContext.Set<ValueFunctionTargetBattleSpot>(testGridSpot);
            }

            if (item is Weapon weapon)
            {
                return weapon.weaponTemplate.APCost(testContext);
            }

            // apCost is read with GetInstanceValue, whereas araCost below falls back to 0 when the
            // template lacks it.
            return item.newItemTemplate.GetInstanceValue<int>("apCost", testContext);
        }

        public static async Task<int> GetAraAdjustment(this Item item, GridSpot battleSpot = null)
        {
            Context testContext = item.ownerContext.CreateChildContext($"Ara Test");

            if (battleSpot != null)
            {
                await testContext.Set<ValueFunctionTargetBattleSpot>(battleSpot);
            }
            else
            {
                GridSpot testGridSpot = SceneCombat.battle.GetGridSpot(0, 0);
                await testContext.Set<ValueFunctionTargetBattleSpot>(testGridSpot);
            }

            if (item is Weapon weapon)
            {
                return weapon.weaponTemplate.AraCost(testContext);
            }

            return item.newItemTemplate.GetInstanceValueOrDefault<int>("araCost", 0, testContext);
        }
    }
}
