/*
 * Defines the stat entry for Stat.CastStamina, named CastStaminaStat and shown as Cast Stamina,
 * and clears showInCoreTab in its constructor.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class CastStaminaStat : StatData
    {
        public override string GetName()
        {
            return "CastStaminaStat";
        }

        public override string GetDisplayName()
        {
            return "Cast Stamina";
        }

        public CastStaminaStat()
        {
            stat = Stat.CastStamina;
            showInCoreTab = false;
        }
    }
}
