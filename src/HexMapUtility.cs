/*
 * Neighbour, range and distance helpers for a hex grid stored in offset coordinates, where odd
 * rows (y) sit half a hex to the right of even rows. Neighbour lookups index a per-parity table of
 * six offsets, and the same table maps a neighbour's offset back to a direction. Range and
 * distance convert offset positions to cube coordinates, do the arithmetic there, and convert
 * back. No method checks map bounds, so results can lie off the map.
 */
using System.Collections.Generic;
using Defiance;
using UnityEngine;

namespace Archmage
{
    public class HexMapUtility
    {
        /// <summary>
        /// Index 0 holds offsets for even rows and index 1 for odd rows; each list runs East,
        /// SouthEast, SouthWest, West, NorthWest, NorthEast, and positive y is north.
        /// </summary>
        public static List<List<KeyValuePair<Vector2Int, HexDirection>>> oddrDirections = new List<
            List<
                KeyValuePair<Vector2Int, HexDirection>
            >>()
        {
            new List<KeyValuePair<Vector2Int, HexDirection>>()
            {
                new KeyValuePair<Vector2Int, HexDirection>(new Vector2Int(1, 0), HexDirection.East),
                new KeyValuePair<Vector2Int, HexDirection>(new Vector2Int(0, -1), HexDirection.SouthEast),
                new KeyValuePair<Vector2Int, HexDirection>(new Vector2Int(-1, -1), HexDirection.SouthWest),
                new KeyValuePair<Vector2Int, HexDirection>(new Vector2Int(-1, 0), HexDirection.West),
                new KeyValuePair<Vector2Int, HexDirection>(new Vector2Int(-1, 1), HexDirection.NorthWest),
                new KeyValuePair<Vector2Int, HexDirection>(new Vector2Int(0, 1), HexDirection.NorthEast),
            },
            //odd
            new List<KeyValuePair<Vector2Int, HexDirection>>()
            {
                new KeyValuePair<Vector2Int, HexDirection>(new Vector2Int(1, 0), HexDirection.East),
                new KeyValuePair<Vector2Int, HexDirection>(new Vector2Int(1, -1), HexDirection.SouthEast),
                new KeyValuePair<Vector2Int, HexDirection>(new Vector2Int(0, -1), HexDirection.SouthWest),
                new KeyValuePair<Vector2Int, HexDirection>(new Vector2Int(-1, 0), HexDirection.West),
                new KeyValuePair<Vector2Int, HexDirection>(new Vector2Int(0, 1), HexDirection.NorthWest),
                new KeyValuePair<Vector2Int, HexDirection>(new Vector2Int(1, 1), HexDirection.NorthEast),
            },
        };

        public static List<Vector2Int> GetNeighborsPositions(Vector2Int hexPosition)
        {
            var neighbors = new List<Vector2Int>();
            for (var direction = 0; direction < 6; direction++)
            {
                var neighbor = GetNeighbor(hexPosition, direction);
                neighbors.Add(neighbor);
            }

            return neighbors;
        }

        public static Vector2Int GetNeighbor(Vector2Int tile, HexDirection hexDirection)
        {
            // The enum value is used directly as the table index, so it must be 0 to 5 and follow
            // the table's order.
            return GetNeighbor(tile, (int)hexDirection);
        }
        public static Vector2Int GetNeighbor(Vector2Int hex, int direction)
        {
            // & 1 also gives 1 for negative odd rows (for example -3 & 1 is 1), where % 2 would
            // give -1 and break the table index.
            var parity = hex.y & 1;
            var adjacentTileVec = oddrDirections[parity][direction].Key;
            return new Vector2Int(hex.x + adjacentTileVec.x, hex.y + adjacentTileVec.y);
        }

        public static List<Vector2Int> GetHexesInRange(Vector2Int center, int range)
        {
            var hexes = new List<Vector2Int>();

            var cubeCenter = OddrToCube(center);
            // Standard cube range loop: y is bounded so z = -x - y also stays within range, giving
            // 3r²+3r+1 hexes, 7 for range 1; range 0 returns only the center and a negative range
            // returns an empty list.
            for (var x = -range; x <= range; x++)
            {
                for (var y = Mathf.Max(-range, -x - range); y <= Mathf.Min(range, -x + range); y++)
                {
                    var z = -x - y;
                    hexes.Add(CubeToOddr(new Vector3Int(x + cubeCenter.x, y + cubeCenter.y, z + cubeCenter.z)));
                }
            }

            return hexes;
        }

        public static Vector3Int OddrToCube(Vector2Int hex)
        {
            // Subtracting the row's parity first makes the halving exact, so negative rows convert
            // correctly; for (3,5), (5-1)/2 = 2 gives cube (1,-6,5), and CubeToOddr maps it back
            // to (3,5).
            var x = hex.x - (hex.y - (hex.y & 1)) / 2;
            var z = hex.y;
            var y = -x - z;
            return new Vector3Int(x, y, z);
        }

        public static int CubeDistance(Vector2Int hexPointA, Vector2Int hexPointB)
        {
            var cubeA = OddrToCube(hexPointA);
            var cubeB = OddrToCube(hexPointB);

            // Distance is the largest axis difference; (0,0) to (1,1) gives cubes (0,0,0) and
            // (1,-2,1), so distance 2.
            return Mathf.Max(Mathf.Abs(cubeA.x - cubeB.x), Mathf.Abs(cubeA.y - cubeB.y), Mathf.Abs(cubeA.z - cubeB.z));
        }

        public static Vector2Int CubeToOddr(Vector3Int cube)
        {
            var x = cube.x + (cube.z - (cube.z & 1)) / 2;
            var z = cube.z;
            return new Vector2Int(x, z);
        }

        public static HexDirection GetDirectionOfNeighbor(Vector2Int originPosition, Vector2Int neighborPostion)
        {
            var deltaPosition = neighborPostion - originPosition;
            // Parity comes from the origin, since the offsets to look up depend on the origin's
            // row.
            var parity = originPosition.y & 1;

            if (deltaPosition.x > 1 || deltaPosition.x < -1 ||
                deltaPosition.y > 1 || deltaPosition.y < -1)
            {
                DLogger.Log("Invalid delta position " + deltaPosition);
                // Positions more than one step apart on either axis are logged and answered with
                // NorthEast.
                return HexDirection.NorthEast;
            }

            foreach (var directionPair in oddrDirections[parity])
            {
                if (directionPair.Key == deltaPosition)
                {
                    return directionPair.Value;
                }
            }

            // A delta within ±1 that is not in the origin's table, such as (0,0), or (1,1) from an
            // even row, also falls back to NorthEast; from odd row (2,3) to (3,4) the delta (1,1)
            // matches NorthEast in the table.
            return HexDirection.NorthEast;
        }
    }
}
