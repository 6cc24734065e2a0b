using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    /// <summary>
    /// Plays a turn's records one after another in the order they happened, so round and phase
    /// banners come before the turns they announce.
    /// </summary>
    public class TurnRenderer : BattleStrandRenderer
    {
        public TurnRenderer(Context context) : base(context)
        {
        }

        public override async Task Execute()
        {
            foreach (BattleRecord record in records.ToList())
            {
                await HandleEvents(x => x == record, ThatAreUnused());
            }
        }
    }
}
