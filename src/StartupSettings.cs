/*
 * Holds a setup string and two mode flags read at startup.
 */
namespace Archmage
{
    public class StartupSettings
    {
        public string setup;
        public bool devMode;
        public bool demoMode;
    }
}
