/*
 * A traveler visits and leaves locations, reacts when AI tasks are added, when it is removed and
 * when all its tasks are complete, and supplies its map icon and that icon's scale.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public interface ITraveler : ICullable, ISaveable
    {
        void Visit(Location location, bool ignoreProcessing = false);

        void Leave(Location location);

        void OnAddTask(AITask task);

        void OnRemoved();

        void OnCompletedAllTasks();

        string GetMapIcon();

        float GetMapIconScale();

        ulong id { get; set; }
    }
}
