/*
 * Moves a battle object across the battle grid. Move walks a route one spot at a time: at each
 * step it removes the object from its current spot, adds it to the next one and dispatches a
 * movement record. The whole route is refused if any spot on it holds a blocking object. ForceMove
 * places the object directly onto one spot; when that spot is blocked, the object stays where it
 * is and collision records are dispatched instead. Both methods need a PositionComponent and log
 * an error without one.
 */
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class MovementComponent : BattleObjectComponent
    {
        public MovementComponentTemplate data;

        public BattleObject battleObject;
        public bool canMoveSelf;
        public bool canBeMoved;

        public async Task Init(BattleObject battleObject, Context context)
        {
            data = battleObject.template.GetMovementData();
            this.battleObject = battleObject;

            // Both flags are evaluated once here, from the template, in the init context.
            canMoveSelf = data.canMoveSelf.Get<bool>(context);
            canBeMoved = data.canBeMoved.Get<bool>(context);
        }

        public async Task Move(BattleGrid.Route route, BattleGrid grid)
        {
            PositionComponent positionComponent = battleObject.Get<PositionComponent>();
            if (positionComponent == null)
            {
                DLogger.Error(
                    $"Tried to move battle object {battleObject} without a Position Component.");
                return;
            }

            // Route positions are resolved to spots before any step, so the blocking check covers
            // the whole path before the object moves. An object without a BlockingComponent counts
            // as not blocking.
            var gridSpotsInPath = route.path.Select(position => grid.GetSpotAtPosition(position)).ToList();

            //Check for blocking Battle Objects
            if (gridSpotsInPath.Any(spot =>
                spot.battleObjectsHere.Any(obj => obj.Get<BlockingComponent>()?.blocksObjects ?? false)))
            {
                DLogger.Error(
                    $"Tried to move battle object {battleObject} through blocked spots.");
                return;
            }

            // Each step is recorded separately; if the object is dead once a step's record has
            // been dispatched, the remaining spots are skipped.
            foreach (GridSpot gridSpot in gridSpotsInPath)
            {
                
                positionComponent.RemoveFromCurrentSpot();
                await positionComponent.AddToSpot(gridSpot);

                MovementRecord record = new MovementRecord(battleObject, gridSpot, route);
                await record.RecordAndDispatch(battleObject.context);
                
                // Check for death before continuing
                if (battleObject.IsDead()) break;
            }
        }

        public async Task ForceMove(GridSpot gridSpot)
        {
            PositionComponent positionComponent = battleObject.Get<PositionComponent>();
            if (positionComponent == null)
            {
                DLogger.Error(
                    $"Tried to move battle object {battleObject} without a Position Component.");
                return;
            }

            var blockingBattleObjects = gridSpot.battleObjectsHere.Where(x => x.Get<BlockingComponent>()?.blocksObjects ?? false).ToList();
            //If the battle object can't be forced to move into the target spot
            if (blockingBattleObjects.Count > 0)
            {
                // A blocked target spot stops the move: the object is not moved, and collision
                // records are dispatched instead.
                await HandleCollisions(gridSpot, positionComponent, blockingBattleObjects);
                return;
            }

            positionComponent.RemoveFromCurrentSpot();
            await positionComponent.AddToSpot(gridSpot);
            
            ForcedMovementRecord record = new ForcedMovementRecord(battleObject, gridSpot);
            await record.RecordAndDispatch(battleObject.context);
        }

        private async Task HandleCollisions(GridSpot gridSpot,
            PositionComponent positionComponent, System.Collections.Generic.List<BattleObject> blockingBattleObjects)
        {
            // The mover dispatches one cause record for the target spot, and then each blocker
            // dispatches a receive record in its own context, carrying the mover's current spot.
            CauseCollisionRecord causeCollisionRecord = new CauseCollisionRecord(battleObject, gridSpot);
            await causeCollisionRecord.RecordAndDispatch(battleObject.context);

            foreach (BattleObject blockingBattleObject in blockingBattleObjects)
            {
                ReceiveCollisionRecord receiveCollisionRecord = new ReceiveCollisionRecord(
                    blockingBattleObject, positionComponent.currentSpot);
                await receiveCollisionRecord.RecordAndDispatch(blockingBattleObject.context);
            }
        }

        public override void Dispose()
        {
            data = null;
            battleObject = null;
            canMoveSelf = false;
            canBeMoved = false;
        }
    }

    [System.Serializable]
    public class MovementComponentTemplate : TemplateWithEvaluates
    {
        public EvaluateValue canMoveSelf;
        public EvaluateValue canBeMoved;

        protected override void Validate()
        {
        }
    }
}
