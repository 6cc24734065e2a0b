/*
 * A turn event that, when processed, records and dispatches an EnemyPhaseStartedRecord for its
 * battle through the given context.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class EnemyPhaseStarted : TurnEvent
    {
        private Battle battle;

        public EnemyPhaseStarted(Battle battle)
        {
            this.battle = battle;
        }

        public override async Task Process(Context context)
        {
            await context.RecordAndDispatch(new EnemyPhaseStartedRecord(battle));
        }
    }
}
