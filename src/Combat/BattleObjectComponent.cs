/*
 * Base for the parts stored in BattleObject.components, each releasing its own resources in
 * Dispose.
 */
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public abstract class BattleObjectComponent
    {
        public abstract void Dispose();
    }
}
