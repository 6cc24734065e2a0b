/*
 * Headline for a player weapon attack: a grey weapon name, plus the first loggable record's
 * target, coloured red, when there is one.
 */
using Archmage.Combat.UI;
using Defiance;

namespace Archmage.Combat
{
    public class WeaponAttackLog : BattleLog
    {
        public Item item;
        
        protected override string GetOverview()
        {
            string targetName = GetPrimaryTarget()?.GetName() ?? "";
            string enemyName = Tag.CombatColor(targetName, enemyColor);
            string weaponName = Tag.CombatColor(item.GetName(), weaponColor);

            // An attack with no target reads as the player simply using the weapon.
            if (targetName == "")
            {
	            return $"{PlayerName} used {weaponName}.";
            }
            
            return $"{PlayerName} attacked {enemyName} with {weaponName}.";
        }
    }
}
