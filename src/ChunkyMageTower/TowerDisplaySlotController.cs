/*
 * Holds a reference to the ChunkHelperOwned passed to its constructor.
 */
namespace Archmage.ChunkyMageTower
{
    public class TowerDisplaySlotController
    {
        public ChunkHelperOwned chunkHelper;

        public TowerDisplaySlotController(ChunkHelperOwned chunkHelper)
        {
            this.chunkHelper = chunkHelper;
        }
    }
}
