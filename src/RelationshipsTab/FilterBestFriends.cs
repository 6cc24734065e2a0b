/*
 * Allows only characters that self's relationship marks as a best friend; when self has no
 * relationship with them, they are left out.
 */
namespace Archmage.RelationshipsTab
{
    public class FilterBestFriends : Filter
    {
        public FilterBestFriends()
        {
            name = "Best Friends";
        }

        protected override bool IsCharacterAllowedInternal(Character self, Character other)
        {
            var relationship = self.GetRelationship(other);
            return relationship?.IsBestFriend() ?? false;
        }
    }
}
