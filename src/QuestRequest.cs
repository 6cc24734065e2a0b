/*
 * Wraps an untyped payload; PickQuest treats a Character payload as the quest-giver.
 */
namespace Archmage
{
    public class QuestRequest
    {
        public object payload;
    }
}
