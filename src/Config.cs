/*
 * Returns the verbose logging flag from the application settings, read fresh on each call.
 */
using UnityEngine;
using Archmage;

namespace Archmage {
    public class Config {
        public static bool VerboseLog() {
            return ApplicationMaster.Instance.Settings.verboseLog;
        }
    }
}
