/*
 * Saveable object identified by a 64-bit unsigned id.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public interface IFactable : ISaveable
    {
        ulong id { get; set; }
    }
}
