/*
 * Base for tower bonuses; OnApply runs when MageTower.ApplyBonus accepts one.
 */
namespace Archmage.ChunkyMageTower
{
    public abstract class MageTowerBonus
    {
        public virtual void OnApply()
        {
        }
    }
}
