/*
 * Battle record that carries the battle's result; it overrides no dispatch method.
 */
namespace Archmage.Combat
{
    public class BattleOverRecord : BattleRecord
    {
	    public BattleResult battleResult;
	    
	    public BattleOverRecord(BattleResult battleResult)
	    {
		    this.battleResult = battleResult;
	    }
    }
}
