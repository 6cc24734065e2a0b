/*
 * A quest prompt that adds nothing to QuestPrompt's behavior.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class QuestStarter : QuestPrompt
    {
    }
}
