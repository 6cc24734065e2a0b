using System.Collections.Generic;

namespace Archmage
{
    public static partial class BuffUIText
    {
        /// <summary>
        /// One line per entry: stat changes, duration, process cycle, removals and immunities,
        /// sub types, additional text, trigger and removal info. Empty entries are skipped.
        /// </summary>
        public static string GetFullBuffDescription(Buff b)
        {
            List<string> lines = new List<string>();
            List<Buff> buffs = new List<Buff>() { b };

            AppendBuffAdjustments(buffs, (desc) => { lines.Add(desc); });
            AppendBuffDuration(b, (desc) => { lines.Add(desc); });
            AppendProcessCycle(b, (desc) => { lines.Add(desc); });
            AppendBuffsInteractions(buffs, (desc) => { lines.Add(desc); });
            AppendSubTypeDescriptions(b, (desc) => { lines.Add(desc.TrimStart('\n')); });
            AppendAdditionalDescriptions(b, (desc) => { lines.Add(desc); });
            GetGameTriggerInfo(b, (desc) => { lines.Add(desc); });
            GetRemovalMethodInfo(b, (desc) => { lines.Add(desc); });

            lines.RemoveAll(string.IsNullOrEmpty);
            return string.Join("\n", lines);
        }

        /// <summary>
        /// The stat changes on one line, comma separated; a buff without stat changes shows its
        /// name.
        /// </summary>
        public static string GetBriefBuffDescription(Buff b)
        {
            List<string> parts = new List<string>();
            AppendBuffAdjustments(new List<Buff>() { b }, (desc) => { parts.Add(desc); });

            if (parts.Count == 0)
                return b.name;

            return string.Join(", ", parts);
        }
    }
}
