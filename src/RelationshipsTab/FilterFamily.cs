/*
 * Allows a character when self and other hold the same FamilyImmediate value, compared with ==.
 */
namespace Archmage.RelationshipsTab
{
    public class FilterFamily : Filter
    {
        public FilterFamily()
        {
            name = "Family";
        }

        protected override bool IsCharacterAllowedInternal(Character self, Character other)
        {
            return self.FamilyImmediate == other.FamilyImmediate;
        }
    }
}
