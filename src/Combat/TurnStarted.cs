using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class TurnStarted : TurnEvent
    {
        private BattleObject battleObject;

        public TurnStarted(BattleObject battleObject)
        {
            this.battleObject = battleObject;
        }

        /// <summary>
        /// Objects removed since the round was built (killed or destroyed) are skipped. The player's
        /// turn start is recorded as a PlayerNewTurnStarted.
        /// </summary>
        public override async Task Process(Context context)
        {
            if (battleObject.HasBeenRemoved())
            {
                return;
            }

            NewTurnStartedRecord record = battleObject.team?.IsPlayer() ?? false ? new PlayerNewTurnStarted() : new NewTurnStartedRecord();
            record.target = battleObject;
            await record.RecordAndDispatch(context);
        }
    }
}
