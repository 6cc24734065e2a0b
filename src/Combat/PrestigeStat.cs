/*
 * Declares the Prestige stat, binding Stat.Prestige to its display name.
 */
namespace Archmage.Combat
{
    public class PrestigeStat : StatData
    {
        public override string GetName() => nameof(PrestigeStat);
        public override string GetDisplayName() => "Prestige";

        public PrestigeStat()
        {
            stat = Stat.Prestige;
        }
    }
}
