/*
 * StatData whose constructor binds it to Stat.Accuracy, reporting "AccuracyStat" as its internal
 * name and "Accuracy" for display.
 */
using UnityEngine;

namespace Archmage.Combat {
    public class AccuracyStat : StatData {
        public override string GetName() {
            return "AccuracyStat";
        }
        
        public override string GetDisplayName() {
            return "Accuracy";
        }

        public AccuracyStat() {
            stat = Stat.Accuracy;
        }
    }
}
