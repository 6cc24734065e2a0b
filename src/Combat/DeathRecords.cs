/*
 * Records for an object dying and for an object leaving the grid, each with an event phase and a
 * UX phase. A death also adds the target to SceneCombat.battle's kill list, has a separate
 * DispatchPost phase and writes a "died" log line.
 */
using System;
using System.Threading.Tasks;
using Archmage.Combat.UI;
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class BattleObjectDied : DamageRecord, IBattleLoggable
    {
	    public GridSpot spot;

	    public BattleObjectDied(BattleObject target, GridSpot spot)
	    {
		    this.target = target;
		    this.spot = spot;
	    }
	    
	    public override async Task Dispatch()
	    {
		    await EventDied.Dispatch(target, spot);
		    SceneCombat.battle.kills.Add(target);
	    }

	    public override async Task DispatchUX()
	    {
		    // Expects a HealthComponent on the dead object, which receives the record before the
		    // UX event.
		    target.Get<HealthComponent>().FireEventsFor(this);
		    await EventDiedUX.Dispatch(target, spot);
	    }

	    public async Task DispatchPost()
	    {
		    await EventDiedPost.Dispatch(target, spot);
	    }
	    
        public string GetLog(string indent)
        {
	        return $"{indent}{TargetName} died.";
        }
    }
    
    public class BattleObjectRemoved : BattleRecord
    {
	    public GridSpot spot;

	    public BattleObjectRemoved(BattleObject target)
	    {
		    this.target = target;
		    // The spot is read from the PositionComponent at construction, so the record keeps
		    // where the object stood.
		    PositionComponent positionComponent = target.Get<PositionComponent>();
		    spot = positionComponent.currentSpot;
	    }
	    
	    public override async Task Dispatch()
	    {
		    await EventBattleObjectRemoved.Dispatch(target, spot);
	    }

	    public override async Task DispatchUX()
	    {
		    await EventBattleObjectRemovedUX.Dispatch(target, spot);
	    }
    }
}
