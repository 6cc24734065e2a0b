/*
 * An immutable record pairing a Location with a depth, a maximum visible height and a terminus
 * flag, all fixed at construction.
 */
namespace Archmage
{
    public class TileVisibilityNode
    {
        public readonly Location location;
        public readonly int depth;
        public readonly int maxVisibleHeight;
        public readonly bool terminus;

        public TileVisibilityNode(Location location, int maxVisibleHeight, int depth, bool terminus)
        {
            this.location = location;
            this.depth = depth;
            this.maxVisibleHeight = maxVisibleHeight;
            this.terminus = terminus;
        }
    }
}
