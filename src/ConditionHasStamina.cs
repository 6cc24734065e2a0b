/*
 * Met when the player's current stamina is at least requiredStamina, so a requirement of 10 passes
 * at exactly 10.
 */
#pragma warning disable 0649

namespace Archmage
{
    public class ConditionHasStamina : QuestCondition
    {
        public int requiredStamina;

        public ConditionHasStamina(int requiredStamina)
        {
            this.requiredStamina = requiredStamina;
        }

        public override bool IsMet(object self, Quest quest)
        {
            return Game.Instance.player.Stamina >= requiredStamina;
        }
    }
}
