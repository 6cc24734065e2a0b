using System.Collections.Generic;

namespace Defiance.SaveSystem {

    /// <summary>
    /// Raw bytes of the design data files, keyed by asset name, as DataLoader caches them.
    /// </summary>
    public static class SaveDataPackResources {
        public static Dictionary<string, byte[]> resourceLoadCache = new Dictionary<string, byte[]>();

        /// <summary>
        /// Starts from an empty cache; runs at startup before DataLoader fills it.
        /// </summary>
        public static void SetUpStaticData() {
            resourceLoadCache.Clear();
        }
    }

}
