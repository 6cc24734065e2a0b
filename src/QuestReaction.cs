/*
 * Holds a reaction's text and type, and is always available unless overridden.
 */
namespace Archmage
{
    public class QuestReaction
    {
        public string text;
        public ReactionType type;
        public virtual bool IsAvailable(Character npc)
        {
            return true;
        }
    }
}
