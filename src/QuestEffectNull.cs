/*
 * Implements a quest effect whose Execute changes nothing.
 */
using Defiance;


namespace Archmage
{
    public class QuestEffectNull : QuestEffect
    {
        public override void Execute(Quest quest)
        {
            // Do nothing.
        }
    }
}
