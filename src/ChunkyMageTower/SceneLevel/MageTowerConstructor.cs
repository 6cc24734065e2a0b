/*
 * Places the border pieces of the tower grid. Each cell is 576 units wide: a 512 room plus a 64
 * border. Three static maps hold, per cell, the piece on its right edge, its top edge and its
 * top-right corner. Each Spawn method destroys the piece already in that slot. If no room touches
 * the border, it stores null; if rooms lie on only some sides, it spawns the outer prefab; if all
 * sides have rooms, it spawns the inner prefab. The new piece is tinted by row and positioned on
 * the grid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.ChunkyMageTower.SceneLevel
{
    public class MageTowerConstructor : MonoBehaviour
    {
        /// <summary>
        /// These maps are static, so every instance shares them and they persist until Clear. Keys
        /// are x * 44000 + y, so cell (2, 3) is 88003.
        /// </summary>
        public static Dictionary<int, GameObject> topRightCorner = new Dictionary<int, GameObject>();

        public static Dictionary<int, GameObject> topCeiling = new Dictionary<int, GameObject>();

        public static Dictionary<int, GameObject> rightWall = new Dictionary<int, GameObject>();

        /// <summary>
        /// With the 64 border added, this gives the 576 step used in every position below.
        /// </summary>
        private const int squareSize = 512;

        /// <summary>
        /// Half of a room square, so an offset of 256 is the room's centre along that axis.
        /// </summary>
        private const int offsetX = 256;

        private const int offsetY = 256;

        private const int wallWidth = 64;

        private const int floorHeight = 64;

        private const int maxSize = 44000;

        private const int gridSizeX = 576;

        private const int gridSizeY = 576;

        /// <summary>
        /// This is 512 plus half of the 64 border, which puts a piece at the centre of the border
        /// strip to the right of or above a room.
        /// </summary>
        private const int edgeOffsetX = 544;

        private const int edgeOffsetY = 544;

        private const int towerMaxWidth = 7;

        private const int towerMaxHeight = 15;

        [SerializeField]
        public SceneChunkyMageTower SceneScript;

        /// <summary>
        /// Only the references are dropped; the objects they point to are not destroyed here.
        /// </summary>
        public void Clear()
        {
            topRightCorner.Clear();
            topCeiling.Clear();
            rightWall.Clear();
        }

        /// <summary>
        /// Rebuilds the vertical border at the right edge of cell (x, y), between thisRoom and a.
        /// Example: x = 1 and y = 0 place it at (1*576+544, 0*576+256) = (1120, 256).
        /// </summary>
        public void SpawnWalls(TowerRoom thisRoom, TowerRoom a, int x, int y)
        {
            GameObject wall = GetWall(x, y);
            if (wall != null)
            {
                // Every path below overwrites this slot, so the destroyed object is never read
                // back.
                Object.Destroy(wall);
            }

            GameObject prefab = null;
            if (a == null && thisRoom == null)
            {
                // This keeps the key with a null value, so GetWall returns null for it, just as
                // for a missing key.
                SetWall(x, y, null);
                return;
            }

            if (a == null || thisRoom == null)
            {
                prefab = SceneScript.WallOuter;
            }
            else
            {
                prefab = SceneScript.WallInner;
            }

            GameObject gameObject = Object.Instantiate(prefab, SceneScript.TowerWallBackground.transform);
            // The wall lies beside its cell in the same row, so it is tinted by y itself.
            SetRoomBorderObjectColor(gameObject, y);
            RectTransform component = gameObject.GetComponent<RectTransform>();
            component.anchoredPosition = new Vector2(x * 576 + 544, y * 576 + 256);
            SetWall(x, y, gameObject);
        }



        /// <summary>
        /// Rebuilds the corner piece at the top-right of cell (x2, y2). Besides thisRoom, a and b,
        /// it also looks up the tower's room at (x, y). It stores null when all four are null. It
        /// uses the inner corner only when all four exist, and the outer corner otherwise. Example:
        /// x2 = 0 and y2 = 0 place it at (544, 544).
        /// </summary>
        public void SpawnCorners(TowerRoom thisRoom, TowerRoom a, TowerRoom b, int x, int y, int x2, int y2)
        {
            GameObject edge = GetEdge(x2, y2);
            if (edge != null)
            {
                Object.Destroy(edge);
            }

            TowerRoom room = SceneScript.GetMageTower().GetRoom(x, y);
            if (thisRoom == null && a == null && b == null && room == null)
            {
                SetEdge(x2, y2, null);
                return;
            }

            GameObject prefab = SceneScript.CornerOuter;
            if (a != null && b != null && (room != null && thisRoom != null))
            {
                prefab = SceneScript.CornerInner;
            }

            edge = Object.Instantiate(prefab, SceneScript.TowerWallBackground.transform);
            // The corner sits on the top boundary of row y2, so the tint uses y2 + 1. The corner
            // above row -1 is therefore white, not underground.
            SetRoomBorderObjectColor(edge, y2 + 1);
            RectTransform component = edge.GetComponent<RectTransform>();
            component.anchoredPosition = new Vector2(x2 * 576 + 544, y2 * 576 + 544);
            SetEdge(x2, y2, edge);
        }

        public GameObject GetWall(int x, int y)
        {
            // TryGetValue returns true for slots that hold null, so this returns null in that case
            // too.
            if (rightWall.TryGetValue(x * 44000 + y, out GameObject value))
            {
                return value;
            }

            return null;
        }

        public void SetWall(int x, int y, GameObject obj)
        {
            rightWall[x * 44000 + y] = obj;
        }

        public GameObject GetEdge(int x, int y)
        {
            if (topRightCorner.TryGetValue(x * 44000 + y, out GameObject value))
            {
                return value;
            }

            return null;
        }

        public void SetEdge(int x, int y, GameObject obj)
        {
            topRightCorner[x * 44000 + y] = obj;
        }

        /// <summary>
        /// Rebuilds the horizontal border on the top edge of cell (x, y), with the same rule as
        /// walls: null when neither room exists, outer when one exists, inner when both exist.
        /// Example: x = 0 and y = -1 place it at (256, -576+544) = (256, -32).
        /// </summary>
        public void SpawnCeilings(TowerRoom thisRoom, TowerRoom a, int x, int y)
        {
            GameObject ceiling = GetCeiling(x, y);
            if (ceiling != null)
            {
                Object.Destroy(ceiling);
            }

            GameObject prefab = null;
            if (a == null && thisRoom == null)
            {
                SetCeiling(x, y, null);
                return;
            }

            if (a == null || thisRoom == null)
            {
                prefab = SceneScript.FloorOuter;
            }
            else
            {
                prefab = SceneScript.FloorInner;
            }

            GameObject gameObject = Object.Instantiate(prefab, SceneScript.TowerWallBackground.transform);
            // The ceiling of row y is the floor of row y + 1, so the tint uses y + 1. The top edge
            // of row -1 is therefore white.
            SetRoomBorderObjectColor(gameObject, y + 1);
            RectTransform component = gameObject.GetComponent<RectTransform>();
            component.anchoredPosition = new Vector2(x * 576 + 256, y * 576 + 544);
            SetCeiling(x, y, gameObject);
        }

        public GameObject GetCeiling(int x, int y)
        {
            if (topCeiling.TryGetValue(x * 44000 + y, out GameObject value))
            {
                return value;
            }

            return null;
        }

        public void SetCeiling(int x, int y, GameObject obj)
        {
            topCeiling[x * 44000 + y] = obj;
        }
        /// <summary>
        /// Only the first Image found on the object or its children is recoloured. Any row below 0
        /// counts as underground.
        /// </summary>
        public void SetRoomBorderObjectColor(GameObject borderObject, int y)
        {
            Image componentInChildren = borderObject.GetComponentInChildren<Image>();
            if (y < 0)
            {
                componentInChildren.color = SceneScript.UndergroundWallColor;
            }
            else
            {
                componentInChildren.color = Color.white;
            }
        }
    }

}
