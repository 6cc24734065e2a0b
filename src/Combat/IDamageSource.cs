/*
 * Contract for anything that deals damage: it supplies buff damage components, crit modifiers and
 * a name.
 */
using System.Collections.Generic;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public interface IDamageSource
    {
        List<DamageComponent> GetBuffModifiers(Context context);
        List<CritDamage> GetCritModifiers();
        string GetName();
    }
}
