/*
 * Battle record for the start of a battle: Dispatch raises the battle-started event for the stored
 * battle, and DispatchUX raises the matching UX event.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class BattleStartedRecord : BattleRecord
    {
	    private Battle battle;

	    public BattleStartedRecord(Battle battle)
	    {
		    this.battle = battle;
	    }
	    
	    public override async Task Dispatch()
	    {
		    await EventBattleStarted.Dispatch(battle);
	    }

	    public override async Task DispatchUX()
	    {
		    await EventBattleStartedUX.Dispatch(battle);
	    }
    }
}
