/*
 * Battle record that prints as the tag it was added with.
 */
namespace Archmage.Combat
{
    public class BattleTag : BattleRecord
    {
        public override string ToString()
        {
            return $"AddedTag: \"{tag}\"";
        }
    }
}
