/*
 * Carries a running damage value that starts at the given base damage.
 */
using Archmage;

namespace Archmage.Combat
{
    public class DamageResult
    {
        public int currentDamage;

        public DamageResult(int baseDamage)
        {
            currentDamage = baseDamage;
        }
    }
}
