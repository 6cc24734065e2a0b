/*
 * Allows a character only when both characters have a current location and both locations resolve
 * to the same town; a missing location on either side excludes the character.
 */
namespace Archmage.RelationshipsTab
{
    public class FilterCurrentTown : Filter
    {
        public FilterCurrentTown()
        {
            name = "Current Town";
        }

        protected override bool IsCharacterAllowedInternal(Character self, Character other)
        {
            if (self.currentLocation == null || other.currentLocation == null)
            {
                return false;
            }

            var selfTown = self.currentLocation.GetTownAtLocation();
            var otherTown = other.currentLocation.GetTownAtLocation();  

            return selfTown == otherTown;
        }
    }
}
