/*
 * Renders a battle strand by passing its events to the base HandleEvents, processed one after
 * another and sorted by target position.
 */
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class GeneralPurposeRenderer : BattleStrandRenderer
    {
        public GeneralPurposeRenderer(Context context) : base(context)
        {
        }

        public override async Task Execute()
        {
            await HandleEvents(Style.Sequential, Sort.ByTargetPosition);
        }
    }
}
