/*
 * Base for immunity stats naming one DamageType, hidden from core tab.
 */
namespace Archmage.Combat
{
    public abstract class ImmunityStat : StatData
    {
        public abstract DamageType GetDamageType();

        public ImmunityStat()
        {
            showInCoreTab = false;
        }
    }
}
