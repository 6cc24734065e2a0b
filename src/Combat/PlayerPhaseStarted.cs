/*
 * A turn event that, when processed, records and dispatches a PlayerPhaseStartedRecord for its
 * battle through the given context.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class PlayerPhaseStarted : TurnEvent
    {
        private Battle battle;

        public PlayerPhaseStarted(Battle battle)
        {
            this.battle = battle;
        }

        public override async Task Process(Context context)
        {
            await context.RecordAndDispatch(new PlayerPhaseStartedRecord(battle));
        }
    }
}
