/*
 * A turn event that, when processed, records and dispatches an EnvironmentPhaseStartedRecord for
 * its battle through the given context.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class EnvironmentPhaseStarted : TurnEvent
    {
        private Battle battle;

        public EnvironmentPhaseStarted(Battle battle)
        {
            this.battle = battle;
        }

        public override async Task Process(Context context)
        {
            await context.RecordAndDispatch(new EnvironmentPhaseStartedRecord(battle));
        }
    }
}
