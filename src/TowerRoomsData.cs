/*
 * Serializable base tower storage and storage added per room.
 */
using System;

namespace Archmage
{
    [Serializable]
    public class TowerRoomsData
    {
        public int baseTowerStorage;
        public int baseStorageAmountPerRoom;
    }
}
