/*
 * Builds display strings for buffs. GetBuffManagerDescriptions splits a manager's active buffs
 * into two groups. Buffs with no duration have their stat changes and interactions merged into
 * shared lines. Buffs with a duration are each described separately through GetDescription. The
 * Append helpers hand each line to an Action<string> callback, so the caller decides where lines
 * collect; here every line goes into one list. The static constructor fills statsToDisplay, which
 * sets the order in which the merged stat lines appear.
 */
using Defiance;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public static partial class BuffUIText
    {
        /// <summary>
        /// Order in which AppendBuffAdjustments walks the stats; the static constructor fills it.
        /// </summary>
        private static List<Stat> statsToDisplay;

        static BuffUIText()
        {
            // this list of stats puts these 3 at the top
            statsToDisplay = new List<Stat>() { Stat.Armor, Stat.MagicalArmor, Stat.InventorySlots };
            // add all the other stats
            foreach (object value in Enum.GetValues(typeof(Stat)))
            {
                // The Contains check keeps Armor, MagicalArmor and InventorySlots at the front
                // instead of adding them again when the enum loop reaches them.
                if (statsToDisplay.Contains((Stat)value) == false)
                {
                    statsToDisplay.Add((Stat)value);
                }
            }
            // remove these stats
            statsToDisplay.Remove(Stat.Any);
            // List.Remove drops only the first match and does nothing when the value is absent;
            // the Contains check above means each value appears at most once.
            statsToDisplay.Remove(Stat.None);
            statsToDisplay.Remove(Stat.LifetimeInMinutes);
        }

        /// <summary>
        /// Buffs without a duration are merged: their stat changes are summed per stat and their interactions
        /// combined into one set of lines. Lingering buffs each get their own full description
        /// block after them.
        /// </summary>
        public static List<string> GetBuffManagerDescriptions(BuffManager buffManager)
        {
            List<string> descList = new List<string>();

            // The active list is fetched once and then split; within each group, buffs keep this
            // list's order.
            List<Buff> active = buffManager.GetUpdateAllActiveBuffs();

            List<Buff> instant = new List<Buff>();
            List<Buff> lingering = new List<Buff>();

            foreach (Buff buff in active)
            {
                // Any other durationType, such as Time, Turns or Uses, counts as lingering.
                if (buff.durationType == DurationType.None)
                {
                    instant.Add(buff);
                }
                else
                {
                    lingering.Add(buff);
                }
            }

            // Output order in descList is fixed here: merged stat lines, then merged remove,
            // immune and resist lines, then per-buff lines for the instant group, then one block
            // per lingering buff.
            AppendBuffAdjustments(instant, (desc) => { descList.Add(desc); });
            AppendBuffsInteractions(instant, (desc) => { descList.Add(desc); });

            // Unlike stats and interactions, these lines are produced per buff, so two instant
            // buffs with the same sub-types or removal methods each add their own copies.
            foreach (Buff buff in instant)
            {
                AppendSubTypeDescriptions(buff, (desc) => { descList.Add(desc); });
                AppendAdditionalDescriptions(buff, (desc) => { descList.Add(desc); });

                GetGameTriggerInfo(buff, (desc) => { descList.Add(desc); });
                GetRemovalMethodInfo(buff, (desc) => { descList.Add(desc); });
            }

            foreach (Buff buff in lingering)
            {
                // GetDescription returns one string that may hold newlines, so each lingering buff
                // becomes a single list entry.
                string desc = GetDescription(buff);
                descList.Add(desc);
            }

            return descList;
        }

        /// <summary>
        /// Name and type are shown only for non-stat buffs, and the type only when it is not
        /// None. The newline separates this header from the full description, and Trim drops
        /// leading or trailing newlines when the header is empty.
        /// </summary>
        public static string GetDescription(Buff b)
        {
            string desc = "";

            if (b.buffType != BuffType.Stat)
            {
                desc += b.name;
                if (b.buffType != BuffType.None)
                {
                    desc += string.Format("\nType: {0}", b.buffType);
                }
            }

            // A null source adds no Source line.
            if (b.source != null)
            {
                desc += "\nSource: " + b.source.ToString();
            }

            // The separator is added only when a header exists; a stat buff with no source goes
            // straight to the full description.
            if (!desc.IsEmpty())
            {
                desc += "\n";
            }

            desc += GetFullBuffDescription(b);

            // Trim removes all leading and trailing whitespace. A stat buff with a source starts
            // with "\nSource:", and Trim drops that first newline.
            desc = desc.Trim();

            return desc;

        }

        /// <summary>
        /// Walking statsToDisplay in order makes the merged lines start with Armor, MagicalArmor
        /// and InventorySlots, followed by the remaining stats in enum order.
        /// </summary>
        private static void AppendBuffAdjustments(List<Buff> buffs, Action<string> appender)
        {
            foreach (Stat stat in statsToDisplay)
            {
                AppendBuffStatAdjustments(buffs, stat, appender);
            }
        }

        /// <summary>
        /// Sums flat, percentage and EXP adjustments for one stat across all buffs. Each sum that
        /// is nonzero adds its own line, so a stat yields zero to three lines.
        /// </summary>
        private static void AppendBuffStatAdjustments(List<Buff> buffs, Stat stat, Action<string> appender)
        {
            float skillPercentage = 0f;
            float skillFlatIncrease = 0f;
            float skillXpPercentage = 0f;

            for (int i = 0, icount = buffs.Count; i < icount; i++)
            {
                Buff buff = buffs[i];

                // TryGetValue leaves the out value at 0 when a buff has no entry for the stat, so
                // a missing entry adds nothing to the sum.
                buff.skillAdjustments.TryGetValue(stat, out float adjustment);
                skillFlatIncrease += adjustment;

                buff.skillPercentageAdjustments.TryGetValue(stat, out float percentage);
                skillPercentage += percentage;

                buff.skillExpAdjustments.TryGetValue(stat, out float expAdjustment);
                skillXpPercentage += expAdjustment;
            }

            // Sums that cancel add no line. For example, +2 from one buff and -2 from another give
            // 0.
            if (skillFlatIncrease != 0f)
            {
                // forceGood is false here, so the color depends on the sign and on whether the
                // stat is undesirable.
                string text = StatUIText.Get(stat, skillFlatIncrease, "{0} {1}", false);
                appender.Invoke(text);
            }

            if (skillPercentage != 0f)
            {
                float skillPercentageForReal = skillPercentage;
                string text = StatUIText.Get(stat, skillPercentageForReal, "{0}% {1}");
                appender.Invoke(text);
            }

            if (skillXpPercentage != 0f)
            {
                float skillExpForReal = skillXpPercentage;
                // forceGood true marks the EXP line as good, even when the sum is negative.
                string text = StatUIText.Get(stat, skillExpForReal, "{0}% {1} EXP", forceGood: true);
                appender.Invoke(text);
            }
        }

        /// <summary>
        /// Adds one Duration line for Time, Turns or Uses buffs and nothing for any other
        /// durationType. For Time, the remaining minutes are expirationDate minus the current game
        /// time.
        /// </summary>
        private static void AppendBuffDuration(Buff b, Action<string> appender)
        {
            if (b.durationType == DurationType.Time)
            {
                ulong minutes = (ulong)(b.expirationDate - Game.Instance.Now).InMinutes;
                appender.Invoke("Duration: " + TimeUIText.GetDescriptiveTime(minutes));
            }
            else if (b.durationType == DurationType.Turns)
            {
                // The plural s is dropped only when duration is exactly 1; for example, 3 gives
                // "Duration: 3 Turns".
                appender.Invoke(string.Format("Duration: {0} Turn{1}", b.duration, b.duration == 1 ? "" : "s"));
            }
            else if (b.durationType == DurationType.Uses)
            {
                appender.Invoke(string.Format("Duration: {0} Use{1}", b.duration, b.duration == 1 ? "" : "s"));
            }
        }

        /// <summary>
        /// Adds nothing when processCycle is 0 or runNext is null. Otherwise it adds two lines, the
        /// cycle length and the time until runNext, both passed to GetDescriptiveTime as minutes.
        /// </summary>
        private static void AppendProcessCycle(Buff b, Action<string> appender)
        {
            if (b.processCycle == 0 || b.runNext == null)
                return;

            int minutes = (b.runNext - Game.Instance.Now).InMinutes;

            appender.Invoke("Processes Every: " + TimeUIText.GetDescriptiveTime((ulong)b.processCycle));
            appender.Invoke("Processes Next: " + TimeUIText.GetDescriptiveTime((ulong)minutes));
        }

        /// <summary>
        /// Collects removeBuffsOnAdd and immunities across all buffs, dropping duplicates. It then
        /// emits removals, then immunities, then resist chances.
        /// </summary>
        private static void AppendBuffsInteractions(List<Buff> buffs, Action<string> appender)
        {
            List<BuffType> removed = new List<BuffType>();
            List<BuffType> immune = new List<BuffType>();

            foreach (Buff b in buffs)
            {
                foreach (BuffType buffType in b.removeBuffsOnAdd)
                {
                    removed.AddIfDistinct(buffType);
                }

                foreach (BuffType buffType in b.immunities)
                {
                    immune.AddIfDistinct(buffType);
                }
            }

            foreach (BuffType buffType in removed)
            {
                // Removing a type found in the negative buff list is tagged good; removing any
                // other type is tagged bad.
                appender.Invoke(Tag.GoodBad("Remove", Buff.GetNegativeBuffs().Contains(buffType)) + " " + Tag.Buff(buffType.ToSpacedString()) + " on add");
            }

            foreach (BuffType buffType in immune)
            {
                appender.Invoke(Tag.GoodBad("Immune to", Buff.GetNegativeBuffs().Contains(buffType)) + " " + Tag.Buff(buffType.ToSpacedString()));
            }

            foreach (Buff b in buffs)
            {
                foreach (KeyValuePair<BuffType, float> resist in b.resistChances)
                {
                    // Resist chances for a type the buffs already grant immunity to are skipped.
                    // Resist entries are not merged, so two buffs resisting the same type give two
                    // lines.
                    if (immune.Contains(resist.Key) == false)
                    {
                        // The comparison runs before ==, so a line is good when value < 0 matches
                        // whether the type is positive. For example, +20% to resist a non-positive
                        // type is good, and -20% to resist a positive type is also good.
                        appender.Invoke(Tag.GoodBad(Tag.PlusMinus(resist.Value) + "% to resist", resist.Value < 0 == Buff.GetPositiveBuffs().Contains(resist.Key)) + " " + Tag.Buff(resist.Key.ToSpacedString()));
                    }
                }
            }
        }

        private static void AppendSubTypeDescriptions(Buff b, Action<string> appender)
        {
            foreach (BuffData buffData in b.buffTypes)
            {
                // Each entry carries its own leading newline and a strength signed by
                // Tag.PlusMinus.
                string newLine = "\n" + Tag.PlusMinus(buffData.strength) + " " + buffData.buffType.ToString();

                appender.Invoke(newLine);
            }
        }

        private static void AppendAdditionalDescriptions(Buff b, Action<string> appender)
        {
            // Added without any check, so an empty additional description still becomes a list
            // entry.
            appender.Invoke(b.GetAdditionalDescription());
        }

        private static void GetGameTriggerInfo(Buff b, Action<string> appender)
        {
            BuffSystem.BuffTemplate template = b.template;
            if (template == null)
                return;
        }

        /// <summary>
        /// Adds one "Removal Methods: " line listing the template's methods. Nothing is added when
        /// there is no template or the list is empty.
        /// </summary>
        private static void GetRemovalMethodInfo(Buff b, Action<string> appender)
        {
            BuffSystem.BuffTemplate template = b.template;
            if (template == null)
                return;

            if (template.RemovalMethods.IsEmpty() == false)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("Removal Methods: ");

                for (int i = 0, icount = template.RemovalMethods.Count; i < icount; i++)
                {
                    string nextRemovalMethod = template.RemovalMethods[i];

                    // The first method is appended directly; later ones go through
                    // AppendCommaPrior.
                    if (i == 0)
                    {
                        sb.Append(nextRemovalMethod);
                    }
                    else
                    {
                        sb.AppendCommaPrior(nextRemovalMethod);
                    }
                }

                appender.Invoke(sb.ToString());
            }

        }
    }

}
