/*
 * A battle record of how much XP a battle object gained, and in which stat.
 */
using Archmage;

namespace Archmage.Combat
{
    public class GainedXPRecord : BattleRecord
    {
        public BattleObject battleObject;
        public int amount;
        public Stat stat;
    }
}
