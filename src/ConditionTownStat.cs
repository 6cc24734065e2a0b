/*
 * Compares one regard figure the player holds for a town, taken from a quest variable, against a
 * fixed value with an operator given as text. IsMet resolves the town, GetStatFromTown maps the
 * stat label to a number, and Compare applies the operator; a missing town fails outright.
 */
using Archmage.Legacy;
using Archmage.Bard.Shared;
using Defiance;

namespace Archmage
{
    public class ConditionTownStat : QuestCondition
    {
        public TownStatConditionData data;
        public ConditionTownStat(TownStatConditionData data)
        {
            this.data = data;
        }

        public override bool IsMet(object self, Quest quest)
        {
            Town town = quest.GetVariable<Town>(data.variableName);
            if (town == null)
                return false;
            int stat = GetStatFromTown(town, data.townStat);           
            return Compare(stat, data.comparison, data.value);
        }

        int GetStatFromTown(Town town, string statDescription)
        {
            // Labels must match exactly; Total Regard adds both fields, so 10 positive and 4
            // negative give 14.
            if (statDescription == "Total Regard")
            {
                var regard = Game.Instance.player.GetTownRegardInfo(town);
                return (regard.regardNegative + regard.regardPositive);
            }
            else if (statDescription == "Positive Regard")
            {
                return (Game.Instance.player.GetTownRegardInfo(town).regardPositive);
            }
            else if (statDescription == "Negative Regard")
            {
                return (Game.Instance.player.GetTownRegardInfo(town).regardNegative);
            }
            // An unknown label logs and yields 0, so the comparison still runs: "<" against 5
            // would then pass.
            DLogger.Error(926, "Tried to compare unsupported town stat " + statDescription, ProcessTag.NPC);
            return 0;
        }

        bool Compare(int stat, string comparison, int value)
        {
            switch (comparison)
            {
                case ">=":
                    return (stat >= value);
                case ">":
                    return (stat > value);
                case "<=":
                    return (stat <= value);
                case "<":
                    return (stat < value);
                case "==":
                    return (stat == value);
                case "!=":
                    return (stat != value);
            }
            // An unrecognised operator is treated as not met.
            return false;
        }
    }
}
