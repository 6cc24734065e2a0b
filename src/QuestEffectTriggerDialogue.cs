using Defiance;


namespace Archmage
{
    /// <summary>
    /// Opens a conversation from a quest as if the player had chosen the given dialogue option.
    /// </summary>
    public class QuestEffectTriggerDialogue : QuestEffect
    {
        public DialogueOption option;


        public QuestEffectTriggerDialogue(DialogueOption option)
        {
            this.option = option;
        }

        public override void Execute(Quest quest)
        {
            //we HAVE to emulate the player talking to whoever we send to trigger a conversation
            //it has to be this exact emulation as conversations only get triggered when the player selects a conversation option
            SystemConversation.Instance.OnQuestFirstSelection(option, quest);
        }
    }
}
