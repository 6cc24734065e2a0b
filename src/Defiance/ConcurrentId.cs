using System.Threading;
using Newtonsoft.Json;

namespace Defiance
{
    /// <summary>
    /// Hands out ids 1, 2, 3, ... and is safe to call from several threads at once. The last id
    /// is serialized with its owner, so a loaded counter carries on where it stopped.
    /// </summary>
    public class ConcurrentId
    {
        [JsonProperty]
        private ulong lastId;

        public ulong GetNextId()
        {
            return Interlocked.Increment(ref lastId);
        }
    }
}
