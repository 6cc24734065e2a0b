/*
 * Bundles the tower location, the character it was bought from and the connected town; the
 * constructor only stores those three references.
 */
using Defiance;

namespace Archmage
{
    public class MageTowerPropertyPurchasedPayload
    {
        public Location towerLocation;
        public Character purchasedFrom;
        public Town connectedToTown;

        public MageTowerPropertyPurchasedPayload(Location towerLocation, Character purchasedFrom, Town connectedToTown)
        {
            this.towerLocation = towerLocation;
            this.purchasedFrom = purchasedFrom;
            this.connectedToTown = connectedToTown;
        }
    }
}
