/*
 * Serializable storage amount for a storage room.
 */
using System;

namespace Archmage
{
    [Serializable]
    public class TowerStorageRoomData
    {
        public int storageAmount;
    }
}
