/*
 * Defines the Merchant stat, bound to Stat.Merchant in the constructor, with its internal name and
 * display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class MerchantStat : StatData
    {
        public override string GetName()
        {
            return "MerchantStat";
        }

        public override string GetDisplayName()
        {
            return "Merchant";
        }

        public MerchantStat()
        {
            stat = Stat.Merchant;
        }
    }
}
