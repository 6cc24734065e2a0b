/*
 * A turn event that records and dispatches a TurnEndedRecord targeting its battle object when
 * processed.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class TurnEnded : TurnEvent
    {
        private BattleObject battleObject;

        public TurnEnded(BattleObject battleObject)
        {
            this.battleObject = battleObject;
        }

        /// <summary>
        /// Objects removed since the round was built are skipped.
        /// </summary>
        public override async Task Process(Context context)
        {
            // A removed object dispatches nothing, so listeners never see a turn end for it.
            if (battleObject.HasBeenRemoved())
            {
                return;
            }

            await context.RecordAndDispatch(new TurnEndedRecord { target = battleObject });
        }
    }
}
