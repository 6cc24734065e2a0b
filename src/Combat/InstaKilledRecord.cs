/*
 * A battle record subtype that adds no fields of its own.
 */
using Archmage;

namespace Archmage.Combat
{
    public class InstaKilledRecord : BattleRecord
    {
    }
}
