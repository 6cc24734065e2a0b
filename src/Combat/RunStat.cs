/*
 * Declares the Run stat, binding Stat.Run to the display name "Run".
 */
namespace Archmage.Combat
{
    public class RunStat : StatData
    {
        public override string GetName() => nameof(RunStat);
        public override string GetDisplayName() => "Run";

        public RunStat()
        {
            stat = Stat.Run;
        }
    }
}
