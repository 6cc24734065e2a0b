/*
 * Builds the headline for an enemy ability in the battle log, with the enemy's name in red and the
 * target taken from the first loggable record.
 */
using Defiance;

namespace Archmage.Combat
{
    public class AbilityResultsLog : BattleLog
    {
        public EnemyAbility ability;
        public BattleObject enemy;

        protected override string GetOverview()
        {
            string enemyName = Tag.CombatColor(enemy.GetName(), enemyColor);
            BattleObject target = GetPrimaryTarget();
            bool hasTarget = target != null;
            bool targetIsSelf = target == enemy;

            // A targeted ability on someone else names the target, and with no target the
            // ability's name is used. A self-target falls through to the bare description.
            if (ability.IsTargeted() && hasTarget && !targetIsSelf)
            {
	            string targetName = GetName(target);
	            return $"{enemyName} {ability.GetDescription()} on {targetName}.";
            }

            if (!hasTarget)
            {
	            string abilityName = ability.GetName();
	            return $"{enemyName} used {abilityName}";
            }

            return $"{enemyName} {ability.GetDescription()}";
        }
    }
}
