/*
 * Adjusts the player's stamina by a signed amount through the Stamina property setter.
 */
using Defiance;


namespace Archmage
{
    public class QuestEffectStamina : QuestEffect
    {
        public int adjustment;


        public QuestEffectStamina(int adjustment)
        {
            this.adjustment = adjustment;
        }

        public override void Execute(Quest quest)
        {
            Game.Instance.player.Stamina += adjustment;
        }
    }
}
