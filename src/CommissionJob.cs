/*
 * Tracks one pending commission for a building. Each update counts down the remaining hours, and
 * once the count reaches zero it hands the building an ItemAggregate holding a clone of the output
 * item and recipeCount.
 */
namespace Archmage
{
    internal class CommissionJob
    {
        public Item outputItem;
        public int recipeCount;
        public float timeToCompletion;
        public Building buildingOfCommission;
        public int prestige;
        public bool isDelayed;

        public CommissionJob(int recipeCount, Item outputItem, float timeToCompletion, Building buildingOfCommission)
        {
            this.recipeCount = recipeCount;
            this.outputItem = outputItem;
            this.timeToCompletion = timeToCompletion;
            this.buildingOfCommission = buildingOfCommission;
        }

        public void UpdateCommissionCompletion(WorldDateDifference time)
        {
            // Partial hours are subtracted; for example, 10 hours left minus 12 elapsed gives -2,
            // which completes the commission.
            timeToCompletion -= time.InPartialHours;
            if (timeToCompletion <= 0)
            {
                buildingOfCommission.OnCommissionCompletion(CompleteCommission());
            }
        }

        private ItemAggregate CompleteCommission()
        {
            // The output item is cloned so the stored template is never handed out itself.
            return new ItemAggregate(outputItem.Clone(), recipeCount);
        }
    }
}
