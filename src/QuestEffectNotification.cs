/*
 * Shows a fixed message through the game's notice call, optionally with a sound. The quest passed
 * to Execute is not used.
 */
using Defiance;


namespace Archmage
{
    public class QuestEffectNotification : QuestEffect
    {
        public string message = "";
        public bool playSound = false;


        public QuestEffectNotification(string message, bool playSound = false)
        {
            this.message = message;
            this.playSound = playSound;
        }

        public override void Execute(Quest quest)
        {
            Game.Instance.Notice(message, playSound);
        }
    }
}
