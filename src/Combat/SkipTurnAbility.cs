/*
 * Ability that records and dispatches a SkippedTurn on the target's own context, not the passed
 * one, and shows as "Dazed".
 */
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat {
    public class SkipTurnAbility : Ability {
        
        public override async Task Execute(Context context, BattleObject? target) {
            var skippedTurn = new SkippedTurn();
            await skippedTurn.RecordAndDispatch(target.context);
        }

        public override string ToString() {
            return "Dazed";
        }
    }
}
