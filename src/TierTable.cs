/*
 * Picks a reward from a weighted list by turning the weights into consecutive number ranges.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage {
    public class TierTable {
        public List<Reward> table = new List<Reward>();

        public Reward GetTierResult(int roll) {
            int runningNumber = 0;
            foreach (Reward _reward in table) {
                _reward.rangeMin = runningNumber;
                // Weights 3 and 2 give ranges 0–2 and 3–4; with no match the result is null.
                _reward.rangeMax = _reward.rangeMin + _reward.weight - 1;
                runningNumber = _reward.rangeMax + 1;
            }
            return table.Where(x => roll.Between(x.rangeMin, x.rangeMax)).FirstOrDefault();
        }
    }
}
