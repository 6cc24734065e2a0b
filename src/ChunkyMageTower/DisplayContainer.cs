
/*
 * Abstract store for the items shown in a room's display slots, addressed by slot index. Create is
 * its factory and returns the inventory-backed implementation, so callers work only with this
 * abstract type.
 */
namespace Archmage.ChunkyMageTower
{
    public abstract class DisplayContainer
    {
        public abstract void SetUpDisplayContainers(TowerRoom room, int displaySlotCount);
        public abstract int GetMaxDisplayContainers();
        public abstract Item GetItemFromDisplayIndex(int index);
        public abstract Item TakeItemFromDisplayIndex(int index);
        public abstract void AddItemToDisplayIndex(int index, Item item);
        public abstract void ClearDisplayContainers(TowerRoom room);

        public static DisplayContainer Create()
        {
            return new DisplayContainerInventory();
        }
    }
}
