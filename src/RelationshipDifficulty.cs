/*
 * Shown as NPC Predisposition, this setting offers Normal, Heaven and Hell at positions 0 to 2 and
 * starts on Normal, position 0.
 */
namespace Archmage
{
    public class RelationshipDifficulty : Setting
    {
        public RelationshipDifficulty() : base("NPC Predisposition")
        {
            options.Add(new RelationshipNormal());
            options.Add(new RelationshipHeaven());
            options.Add(new RelationshipHell());
            SetInitialDefaultOption(0);
        }
    }
}
