/*
 * A serializable tower record holding its map position, its rooms by grid cell and the cells
 * marked as visited. Gold and item checks go to the player's inventory and tower inventory. A demo
 * tower uses a private inventory seeded with gold instead, so the same calls work without a
 * running game. The record also derives the price of building a room at a cell and the foundation
 * a cell needs. Purchase tiles compare these with the count of rooms at or below row 0.
 */
using Archmage;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Archmage.ChunkyMageTower
{
    [Serializable]
    public class MageTower
    {
        public bool isLocked = false;

        [SerializeField] public int id;
        
        [SerializeField] public int X;
        [SerializeField] public int Y;

        [NonSerialized] public List<TowerGridVisited> TowerGridSlots = new List<TowerGridVisited>();
        [SerializeField] public List<TowerRoom> TowerRooms = new List<TowerRoom>();

        private Inventory towerInventory = new Inventory();
        
        [SerializeField] public string name = "";
        
        [NonSerialized]
        public List<MageTowerBonus> bonuses = new List<MageTowerBonus>();

        /// <summary>
        /// Every tower gets a generated name and the next id. A demo tower also lays out a
        /// sizeCubed by sizeCubed block of empty rooms, adds a bed to its left, the portal chamber
        /// above column 0 and storage below it. For example, sizeCubed 2 fills (0,0) to (1,1) and
        /// puts the bed at (-1,0), the portal at (0,2) and storage at (0,-1).
        /// </summary>
        public MageTower(bool Demo = false, int sizeCubed = 2)
        {
            name = MageTowers.GenerateName();
            id = MageTowers.GetNextId();

            if (!Demo)
                return;

            IsDemo = true;
            int x = 0;
            int y = 0;
            for (; x < sizeCubed; x++)
            {
                y = 0;
                for (; y < sizeCubed; y++)
                {
                    GetFreeRoom("RoomEmpty", x, y);
                }
            }

            GetFreeRoom("RoomBed", -1, 0);
            // The portal chamber goes on top of the block.
            GetFreeRoom("RoomPortalChamber", 0, sizeCubed);
            GetFreeRoom("RoomStorage", 0, -1);
        }

        [NonSerialized] public bool IsDemo;

        [NonSerialized] private TowerInventory demoInventory;

        /// <summary>
        /// Creates a room of the given type only if the cell is empty. Otherwise it logs an error
        /// and returns the existing room unchanged, so the result alone does not tell which case
        /// happened.
        /// </summary>
        public TowerRoom GetFreeRoom(string type, int x, int y)
        {
            var helper = GetRoom(x, y);

            if (helper == null)
            {
                helper = new TowerRoom();

                helper.X = x;
                helper.Y = y;
                helper.RoomType = type;

                TowerRooms.Add(helper);
            }
            else
            {
                Debug.LogError("Trying to get free room, but one is already here.. type: " + helper.RoomType);
            }

            return helper;
        }

        /// <summary>
        /// Linear scan in which the first room at the cell wins; returns null if there is none.
        /// </summary>
        public TowerRoom GetRoom(int x, int y)
        {
            foreach (var helper in TowerRooms)
            {
                if (helper.X == x && helper.Y == y)
                {
                    return helper;
                }
            }

            return null;
        }

        public List<TowerRoom> GetRoomsOfType(string type)
        {
            return TowerRooms.Where(x => x.RoomType == type).ToList();
        }


        private TowerGridVisited GetVisited(int x, int y)
        {
            // The visited list is not serialized, so it can be null here; it is recreated before
            // searching.
            if (TowerGridSlots == null)
            {
                TowerGridSlots = new List<TowerGridVisited>();
            }

            foreach (var helper in TowerGridSlots)
            {
                if (helper.X == x && helper.Y == y)
                {
                    return helper;
                }
            }

            return null;
        }

        public bool HasVisited(int x, int y)
        {
            return GetVisited(x, y) != null;
        }

        /// <summary>
        /// Adds without checking for an existing entry, so repeated calls store duplicates, and
        /// RemoveVisited drops only one entry per call.
        /// </summary>
        public void AddVisited(int x, int y)
        {
            TowerGridVisited visited = new TowerGridVisited(x, y);
            if (TowerGridSlots == null)
            {
                TowerGridSlots = new List<TowerGridVisited>();
            }
            TowerGridSlots.Add(visited);
        }

        public void RemoveVisited(int x, int y)
        {
            // For a cell that was never visited, null is passed to Remove, which finds nothing and
            // leaves the list as it was.
            TowerGridVisited visited = GetVisited(x, y);
            TowerGridSlots.Remove(visited);
        }

        /// <summary>
        /// Null bonuses are ignored. Any other bonus is added to the tower's list and then its
        /// OnApply runs.
        /// </summary>
        public void ApplyBonus(MageTowerBonus bonus)
        {
            if (bonus == null)
                return;

            bonuses.Add(bonus);
            bonus.OnApply();
        }

        public bool HasRoomType(string type)
        {
            foreach (var helper in TowerRooms)
            {
                if (helper.RoomType == type)
                    return true;
            }

            return false;
        }

        public void RemoveRoom(int helperX, int helperY)
        {
            TowerRoom removeHelper = null;
            foreach (var helper in TowerRooms)
            {
                if (helper.X == helperX && helper.Y == helperY)
                {
                    removeHelper = helper;
                    break;
                }
            }

            if (removeHelper != null)
            {
                TowerRooms.Remove(removeHelper);
            }
        }

        public string GetName()
        {
            if (!string.IsNullOrWhiteSpace(name))
            {
                return name;
            }

            return string.Format("Tower ({0}, {1})", X, Y);
        }

        /// <summary>
        /// Compares by item id, as RemoveItems removes by item id.
        /// </summary>
        public bool HasItems(int numberOfItems, Item item)
        {
            // Counts by id, so every item sharing the id counts toward the total.
            int amount = GetInventory().GetItemsWithID(item.id, false).Count();
            if (amount >= numberOfItems)
            {
                return true;
            }

            return false;
        }

        public void RemoveItems(int numberOfItems, Item item)
        {
            for (int i = 0; i < numberOfItems; i++)
            {
                GetInventory().TakeItem(item.id);
            }
        }

        /// <summary>
        /// Demo towers check their own seeded inventory; all other towers check the player's gold.
        /// </summary>
        public bool HasAtleastGoldAmount(int amount)
        {
            if (IsDemo)
            {
                if (GetInventory().Gold >= amount)
                {
                    return true;
                }
            }
            else
            {
                if (Game.Instance.player.inventory.Gold >= amount)
                {
                    return true;
                }
            }


            return false;
        }

        public bool SpendGold(int amount)
        {
            if (IsDemo)
            {
                return GetInventory().RemoveGold(amount);
            }
            return Game.Instance.player.inventory.RemoveGold(amount);
        }

        public void GainGold(int amount)
        {
            if (IsDemo)
            {
                GetInventory().AddGold(amount, true);
                return;
            }
            Game.Instance.player.inventory.AddGold(amount, true);
        }

        /// <summary>
        /// Base 100, plus 100 per row away from row 0, minus 50 when the cell below is built and
        /// the row is not negative, plus 50 per column away from column 0. For example, (2,3) with
        /// a room at (2,2) costs 100+300-50+100 = 450, and (-1,-2) costs 100+200+50 = 350.
        /// </summary>
        public int GetNewRoomGoldCost(int X, int Y)
        {
            int returnCost = 100;
            
            // Increase Cost as you go further away
            returnCost += Math.Abs(Y) * 100;

            if (GetRoom(X, Y - 1) != null && Y >= 0)
            {
                returnCost -= 50;
            }

            returnCost += Math.Abs(X) * 50;

            return returnCost;
        }

        public int GetTowerGrounding()
        {
            return GetTowerGrounding(TowerRooms);
        }

        /// <summary>
        /// Foundation is the number of rooms at row 0 or below; for example, rooms at (0,0), (1,0),
        /// (0,-1) and (0,2) give 3.
        /// </summary>
        public int GetTowerGrounding(List<TowerRoom> towerRooms)
        {
            var list = towerRooms.ToList().Where(x => x.Y <= 0).ToList();
            return list.Count();
        }

        /// <summary>
        /// Rows 1 and up need 1 plus the distance from column 0, one more from row 4 upward, and
        /// one more for each row past 6. For example, (2,8) needs 1+2+1+2 = 6, and any cell at row
        /// 0 or below needs 0.
        /// </summary>
        public int GetGroundingRequired(int x, int y)
        {
            var groundingRequired = 0;

            if (y >= 1)
            {
                groundingRequired++;
                groundingRequired += Math.Abs(x);
            }

            if (y >= 4)
                groundingRequired++;

            if (y > 6)
                groundingRequired += y - 6;

            return groundingRequired;
        }

        /// <summary>
        /// A demo tower lazily creates a private inventory seeded with 99999 gold. Other towers
        /// look up the player's tower inventory at this tower's coordinates and get null if none
        /// matches.
        /// </summary>
        public TowerInventory GetInventory()
        {
            if (IsDemo)
            {
                if (demoInventory == null)
                {
                    demoInventory = new TowerInventory(this);
                    demoInventory.AddGold(99999, true);
                }
                return demoInventory;
            }
            return Game.Instance.player.towerInventories.Where(inventory => inventory.x == X && inventory.y == Y)
                    .FirstOrDefault();
        }
    }
}
