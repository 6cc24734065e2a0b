/*
 * Defines the Scholarship stat, setting its Stat value and display name.
 */
namespace Archmage.Combat {
    public class ScholarshipStat : StatData {
        public override string GetName() => "ScholarshipStat";
        public override string GetDisplayName() => "Scholarship";

        public ScholarshipStat() {
            stat = Stat.Scholarship;
        }
    }
}
