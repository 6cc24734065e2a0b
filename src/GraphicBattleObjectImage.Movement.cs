using System.Threading.Tasks;
using Archmage.Combat;

namespace Archmage
{
    public partial class GraphicBattleObjectImage
    {
        /// <summary>
        /// A sprite has no move animations: every movement type places it straight on the cell.
        /// </summary>
        protected override async Task MoveInternal(GridSpot target, string movementType)
        {
            transform.position = SceneCombat.instance.uiGridController.GetGridWorldPosition(target.position);
        }
    }
}
