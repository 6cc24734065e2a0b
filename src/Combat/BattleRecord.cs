/*
 * Battle records are appended to the current BattleStrand, which lives as a context value on the
 * battle, and are then dispatched. The extensions let any context start a fresh strand, record a
 * record, and open, close or revert tags on the strand. A strand must be started before recording:
 * without one, recording logs an error and the record is neither stored nor dispatched, and tag
 * calls do nothing.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using DG.Tweening;

namespace Archmage.Combat
{
    public class BattleRecord : EventRecord
    {
	    /// <summary>
	    /// The object the record concerns; log sorting, primary-target lookup and TargetName all
	    /// read it.
	    /// </summary>
	    public BattleObject target;

	    public async Task RecordAndDispatch(Context context)
	    {
		    BattleStrand currentStrand = await context.Get<ValueFunctionBattleStrand, BattleStrand>();
		    if (currentStrand == null)
		    {
			    DLogger.Error(
				    $"Tried recording {GetType().Name} but no strand had been started yet. This likely indicates a flow issue in combat. Context: {context}",
				    ProcessTag.Combat);
			    return;
		    }

		    // Stored before Dispatch runs, so any records raised while dispatching land after this
		    // one in the strand.
		    currentStrand.Record(this);
		    await Dispatch();
	    }
	    
	    public string TargetName
	    {
		    get
		    {
			    return BattleLog.GetName(target);
		    }
	    }
    }
    
    public static class BattleRecordExtensions
    {
	    public static async Task RecordAndDispatch(this Context context, BattleRecord record)
	    {
		    await record.RecordAndDispatch(context);
	    }

	    /// <summary>
	    /// Replaces the battle's strand with an empty one, reaching the battle through the given
	    /// context.
	    /// </summary>
	    public static async Task StartNewBattleStrand(this Context context)
	    {
		    Battle battle = await context.Get<ValueFunctionMyBattle, Battle>();
		    await battle.context.Set<ValueFunctionBattleStrand>(new BattleStrand());
	    }
	    
	    public static async Task StartNewBattleStrand(this Battle battle)
	    {
		    await battle.context.Set<ValueFunctionBattleStrand>(new BattleStrand());
	    }
	    
	    public static async Task RecordTag(this Context context, string tag)
	    {
		    BattleStrand currentStrand = await context.Get<ValueFunctionBattleStrand, BattleStrand>();
		    if (currentStrand == null)
		    {
			    DLogger.Error(
				    $"Tried adding tag \"{tag}\" but no strand had been started yet. This likely indicates a flow issue in combat. Creating a new strand.",
				    ProcessTag.Combat);
			    return;
		    }

		    currentStrand.RecordTag(tag);
	    }
	    
	    public static async Task CloseTag(this Context context)
	    {
		    BattleStrand currentStrand = await context.Get<ValueFunctionBattleStrand, BattleStrand>();
		    if (currentStrand == null)
		    {
			    return;
		    }
		    
		    // Closing is recorded as an empty tag instead of removing the current one.
		    currentStrand.RecordTag("");
	    }
	    
	    public static async Task RevertToPreviousTag(this Context context)
	    {
		    BattleStrand currentStrand = await context.Get<ValueFunctionBattleStrand, BattleStrand>();
		    if (currentStrand == null)
		    {
			    return;
		    }
		    
		    currentStrand.RevertToPreviousTag();
	    }
    }
}
