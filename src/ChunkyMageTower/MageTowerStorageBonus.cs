/*
 * A bonus that carries a slot count and inherits the empty OnApply.
 */
namespace Archmage.ChunkyMageTower
{
    public class MageTowerStorageBonus : MageTowerBonus
    {
        public int slots;

        public MageTowerStorageBonus(int slots)
        {
            this.slots = slots;
        }
    }
}
