/*
 * Saveable object that is notified when culled and tracks its current location.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public interface ICullable : ISaveable
    {
        void OnCull();

        Location currentLocation { get; set; }
    }
}
