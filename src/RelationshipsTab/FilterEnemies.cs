/*
 * Allows only characters that self's relationship flags as an enemy; when there is no
 * relationship, the character is excluded.
 */
namespace Archmage.RelationshipsTab
{
    public class FilterEnemies : Filter
    {
        public FilterEnemies()
        {
            name = "Enemies";
        }

        protected override bool IsCharacterAllowedInternal(Character self, Character other)
        {
            var relationship = self.GetRelationship(other);
            return relationship?.IsEnemy ?? false;
        }
    }
}
