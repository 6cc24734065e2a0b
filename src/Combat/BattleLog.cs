/*
 * Base for battle-log entries: a subclass supplies a headline, and GetLog appends one indented
 * line per loggable record after it. Records are filtered to IBattleLoggable, grouped by target
 * name and ordered so that, for each target, damage comes first, then buff changes, then deaths.
 * Empty headlines and empty record lines are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Defiance;

namespace Archmage.Combat
{
    public abstract class BattleLog
    {
        public List<BattleRecord> records;
        
        protected static readonly CombatColor playerColor = CombatColor.Blue;
        protected static readonly CombatColor enemyColor = CombatColor.Red;
        protected static readonly CombatColor propColor = CombatColor.Grey;
        
        protected static readonly CombatColor weaponColor = CombatColor.Grey;

        /// <summary>
        /// Prefix passed to every record's GetLog; GenericLog clears it.
        /// </summary>
        protected string indentForRecords = "  ";
        
        protected abstract string GetOverview();

        public string GetLog()
        {
	        string overview = GetOverview();

	        List<IBattleLoggable> preparedRecords = PrepareRecords(records);

	        StringBuilder builder = new StringBuilder();
	        if (overview != "")
	        {
		        builder.AppendLine(overview);
	        }
	        
	        foreach (IBattleLoggable record in preparedRecords)
	        {
		        string recordString = record.GetLog(indentForRecords);
		        if (recordString != "")
		        {
			        builder.AppendLine(recordString);
		        }
	        }

	        return builder.ToString();
        }

        /// <summary>
        /// Each ThenBy sorts on a negated type test, and false sorts before true. So a TookDamage
        /// record for target "Goblin" precedes a buff record for the same target, while the targets
        /// themselves are ordered by plain name.
        /// </summary>
        protected virtual List<IBattleLoggable> PrepareRecords(List<BattleRecord> records)
        {
	        return records
		        .Where(x => x is IBattleLoggable)
		        .ToList()
		        .OrderBy(x => x.target.GetName())
		        .ThenBy(x => !(x is TookDamage))
		        .ThenBy(x => !(x is BuffRelatedRecord))
		        .ThenBy(x => !(x is BattleObjectDied))
		        .ToList()
		        .OfType<IBattleLoggable>()
		        .ToList();
        }

        /// <summary>
        /// Uses the target of the first loggable record in list order, before any sorting, and is
        /// null when there is none.
        /// </summary>
        protected BattleObject GetPrimaryTarget()
        {
	        BattleObject target = records
		        .Where(x => x is IBattleLoggable)
		        .FirstOrDefault()
		        ?.target;

	        if (target == null)
	        {
		        return null;
	        }

	        return target;
        }

        protected string PlayerName => Tag.CombatColor("Player", playerColor);

        protected string GetSpellName(Spell spell)
        {
	        string color = GetBattleLogColor(spell);
	        return Tag.Color(color, spell.GetName());
        }

        /// <summary>
        /// Colours by team: enemy red, player blue, and anything with no team or on neither side
        /// grey.
        /// </summary>
        public static string GetName(BattleObject battleObject)
        {
	        string name = battleObject.GetName();
	        bool isEnemy = battleObject.team?.IsEnemy() ?? false;
	        bool isPlayer = battleObject.team?.IsPlayer() ?? false;

	        if (isEnemy)
	        {
		        return Tag.CombatColor(name, enemyColor);
	        }
	        else if (isPlayer)
	        {
		        return Tag.CombatColor(name, playerColor);
	        }
	        else
	        {
		        return Tag.CombatColor(name, propColor);
	        }
        }
        
        public static string GetName(BattleBuff buff)
        {
	        return Tag.Color(buff.myTemplate.GetSchool().GetSchoolColor(), buff.name);
        }

        private string GetBattleLogColor(Spell spell)
        {
	        return spell.template.GetSchool().GetSchoolColor();
        }
    }
}
