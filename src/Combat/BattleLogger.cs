/*
 * Sends battle messages to LoggerEx. A plain string is logged as is, while each record list is
 * wrapped in a BattleLog subtype chosen by the overload (generic, spell cast, weapon attack or
 * ability results), and its GetLog text is logged only when it is not empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage.Combat
{
    public class BattleLogger
    {
        public static void Log(string message)
        {
            if (message != "")
            {
                LoggerEx.Log(message);
            }
        }

        public static void Log(List<BattleRecord> records)
        {
            LogIf(new GenericLog { records = records });
        }

        public static void Log(Spell spell, List<BattleRecord> records)
        {
            LogIf(new CastSpellLog { spell = spell, records = records });
        }
        
        public static void Log(Item item, List<BattleRecord> records)
        {
            LogIf(new WeaponAttackLog { item = item, records = records });
        }

        public static void Log(AbilityPerformed abilityRecord, List<BattleRecord> records)
        {
            // The ability record's caster fills the log's enemy field.
            LogIf(new AbilityResultsLog { ability = abilityRecord.ability, enemy = abilityRecord.caster, records = records });
        }

        /// <summary>
        /// Empty output from GetLog is skipped, so an overload with nothing to report writes no
        /// line.
        /// </summary>
        private static void LogIf(BattleLog record)
        {
            var log = record.GetLog();
            if (log != "")
            {
                LoggerEx.Log(log);
            }
        }
    }
}
