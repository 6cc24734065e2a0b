/*
 * A turn event that, when processed, records and dispatches a RoundStartedRecord for its battle
 * through the given context.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class RoundStarted : TurnEvent
    {
        private Battle battle;

        public RoundStarted(Battle battle)
        {
            this.battle = battle;
        }

        public override async Task Process(Context context)
        {
            await context.RecordAndDispatch(new RoundStartedRecord(battle));
        }
    }
}
