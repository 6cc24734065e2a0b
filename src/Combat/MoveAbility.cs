using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
    /// <summary>
    /// Moves the unit along a route that has already been computed.
    /// </summary>
    public class MoveAbility : Ability
    {
        private BattleGrid.Route route;
        private BattleObject battleObject;

        public MoveAbility(BattleGrid.Route route, BattleObject battleObject)
        {
            this.route = route;
            this.battleObject = battleObject;
        }

        public override async Task Execute(Context context, BattleObject target) {
            MovementComponent? movementComponent = battleObject.Get<MovementComponent>();
            if (movementComponent == null) {
                return;
            }
            // Units with canMoveSelf off are skipped without any record.
            if (!movementComponent.canMoveSelf) {
                //This enemy isn't allowed to willingly move anywhere.
                return;
            }
            
            
            Battle battle = await context.Get<ValueFunctionMyBattle, Battle>();
            BattleGrid grid = battle.grid;
            //I can think of no reason why you wouldn't want to move, outside of buffs (i.e. root). Ignoring freezing and so forth.
            await movementComponent.Move(route, grid);
        }

        /// <summary>
        /// An empty path means the unit stays; otherwise the text is the step count, for example
        /// "Move 3".
        /// </summary>
        public override string ToString() {
            if (route.path.Count == 0) {
                return "Stay";
            } else {
                return $"Move {route.path.Count}";
            }
        }
    }
}
