/*
 * Headline for a player spell. It names the first loggable record's target, always coloured red,
 * or just the spell when there is no target.
 */
using Defiance;

namespace Archmage.Combat
{
    public class CastSpellLog : BattleLog
    {
        public Spell spell;

        protected override string GetOverview()
        {
            string targetName = GetPrimaryTarget()?.GetName() ?? "";
            string enemyName = Tag.CombatColor(targetName, enemyColor);

            if (targetName == "")
            {
	            return $"{PlayerName} cast {SpellName}.";
            }
            
            return $"{PlayerName} cast {SpellName} at {enemyName}.";
        }
        
        protected string SpellName => GetSpellName(spell);
        
    }
}
