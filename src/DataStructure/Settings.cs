/*
 * Global settings flag, grouped under a Quantum Console command prefix.
 */
using QFSW.QC;

namespace Archmage.DataStructure
{
    [CommandPrefix("VECA.Settings.")]
    public static class Settings 
    {
        public static bool IsPerformanceProfilingEnabled = false;
    }
}
