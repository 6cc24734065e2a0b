/*
 * An inclusive tile rectangle whose right and top edges are clipped to the world's last column and
 * row; left and bottom are kept as given.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Archmage
{
    public class MapSection
    {
        public readonly int left;
        public readonly int right;
        public readonly int bottom;
        public readonly int top;

        public MapSection(int x, int y, int width, int height)
        {
            left = x;
            // With x 60, width 10 and a world 64 wide, right is min(69, 63) = 63.
            right = Mathf.Min((x + width - 1), Game.Instance.world.worldSize.x - 1);
            bottom = y;
            top = Mathf.Min((y + height - 1), Game.Instance.world.worldSize.y - 1);
        }
    }
}
