/*
 * Plain holder for an ability's expected damage and expected threat.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class AbilityResult
    {
        public int expectedDamage;
        public int expectedThreat;
    }
}
