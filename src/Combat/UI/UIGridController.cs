/*
 * Builds and owns the grid of UIBattleSpot cells, relays their hover, leave and click events as
 * its own events, and tracks the highlighted cells. Initialize must run before any lookup, since
 * it creates the dictionary keyed by GetBattleSpotId. Looking up a position with no cell throws
 * KeyNotFoundException. Deselecting any cell clears the selection and every highlight.
 */
using Archmage.DataStructure;
using Defiance;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Archmage.Combat.UI
{
    public class UIGridController : MonoBehaviour
    {
        public event Action<UIBattleSpot> OnBattleSpotSelected;
        public event Action<UIBattleSpot> OnBattleSpotDeselected;

        public event Action<UIBattleSpot> OnBattleSpotConfirmed;

        private Dictionary<int, UIBattleSpot> uiBattleSpots;
        private UIBattleSpot selectedBattleSpot;
        private List<UIBattleSpot> highlightedBattleSpotss;

        /// <summary>
        /// Cells are 12 units apart along x and height and 15 units apart in depth. Each cell's
        /// grid position is stored as (x, depth, height), and its id is built in the same order, so
        /// later lookups by that vector find it.
        /// </summary>
        public void Initialize(int width, int depth, int height)
        {
            var offsetDistance = 12f;
            var offsetDepth = 15f;
            var vertDistance = 12f;

            highlightedBattleSpotss = new List<UIBattleSpot>();
            ClearGrid();

            for (int x = 0; x < width; x++)
            {
                for (int z = 0; z < depth; z++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        var id = GetBattleSpotId(x, z, y);
                        var xOffset = offsetDistance * x;
                        var zOffset = offsetDepth * z;
                        var yOffset = vertDistance * y;

                        var position = new Vector3Int(x, z, y);
                        var worldOffset = new Vector3(xOffset, yOffset, zOffset);
                        var uiBattleSpotGO = UIBattleSpot.Create(transform, worldOffset, position);
                        uiBattleSpotGO.OnSelect += SelectGridCell;
                        uiBattleSpotGO.OnDeselect += DeselectGridCell;
                        uiBattleSpotGO.OnAction += ActOnGridCell;
                        uiBattleSpots.Add(id, uiBattleSpotGO);
                    }
                }
            }

            // Calculate things that need to be moved to center the objects
            var halfX = (offsetDistance * (width - 1)) / 2;
            // Only x is centred. With width 5, halfX = 12 * 4 / 2 = 24, so the columns sit from
            // -24 to 24 local units, while depth and height keep their origin.
            var halfZ = 0;
            var halfY = 0;

            transform.localPosition = new Vector3(-halfX, -halfZ, -halfY);
        }

        /// <summary>
        /// Selects the grid cell so that
        ///         the player can confirm the selection of this cell.
        /// </summary>
        private void SelectGridCell(UIBattleSpot uiBattleSpot)
        {
            // Repeated hovers over the current cell raise no second event.
            if (selectedBattleSpot == uiBattleSpot)
            {
                // Already selected
                return;
            }

            selectedBattleSpot = uiBattleSpot;
            OnBattleSpotSelected?.Invoke(uiBattleSpot);
        }

        private void DeselectGridCell(UIBattleSpot uiBattleSpot)
        {
            // Clears the selection and all highlights, whichever cell was left.
            selectedBattleSpot = null;
            UnhighlightGridCells();

            OnBattleSpotDeselected?.Invoke(uiBattleSpot);
        }

        public UIBattleSpot GetSelectedBattleSpot()
        {
            return selectedBattleSpot;
        }

        private void ActOnGridCell(UIBattleSpot uiBattleSpot)
        {
            OnBattleSpotConfirmed?.Invoke(uiBattleSpot);
        }

        public void UnhighlightGridCells()
        {
            foreach (var highlightedBattleSpots in highlightedBattleSpotss)
            {
                highlightedBattleSpots.Unhighlight();
            }
            highlightedBattleSpotss.Clear();
        }

        public void HighlightGridCell(Vector3Int gridPosition, string image)
        {
            var id = GetBattleSpotId(gridPosition);
            var uiBattleSpot = uiBattleSpots[id];
            uiBattleSpot.Highlight(image);

            // A cell highlighted twice is listed twice; the guard in Unhighlight makes the second
            // call do nothing.
            highlightedBattleSpotss.Add(uiBattleSpot);
        }

        public Vector3 GetGridWorldPosition(int x, int y, int z)
        {
            var id = GetBattleSpotId(x, y, z);
            return uiBattleSpots[id].transform.position;
        }

        public Vector3 GetGridWorldPosition(Vector3Int position)
        {
            return GetGridWorldPosition(position.x, position.y, position.z);
        }

        public UIBattleSpot GetGridCell(Vector3Int position)
        {
            var id = GetBattleSpotId(position.x, position.y, position.z);
            return uiBattleSpots[id];
        }

        public List<UIBattleSpot> GetGridCells()
        {
            // Returns a new list, so callers can change it without touching the dictionary.
            return uiBattleSpots.Values.ToList();
        }

        public void HideIcons()
        {
            foreach (var battleSpot in uiBattleSpots.Values)
            {
                battleSpot.HideIcon();
            }
        }

        public void ShowIcons()
        {
            foreach (var battleSpot in uiBattleSpots.Values)
            {
                battleSpot.ShowIcon();
            }
        }

        private int GetBattleSpotId(int x, int y, int z)
        {
            int maxGrid = 100; // if my dimension is 100x100x100

            // Computes x * 10000 + y * 100 + z, so (2, 3, 1) gives 20301. Ids stay unique only
            // while y and z lie within 0 to 99; for example, (0, 1, 0) and (0, 0, 100) both give
            // 100.
            return 0 + x * maxGrid * maxGrid + y * maxGrid + z;
        }

        private int GetBattleSpotId(Vector3Int position)
        {
            return GetBattleSpotId(position.x, position.y, position.z);
        }

        private void ClearGrid()
        {
            // Destroys every child of this transform, not only battle spots, then starts an empty
            // dictionary.
            transform.DestroyAllChildren();
            uiBattleSpots = new Dictionary<int, UIBattleSpot>();
        }
    }
}
