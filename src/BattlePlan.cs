/*
 * Groups the family, difficulty, terrain and patrol chosen for one battle into a single saveable
 * record with no behaviour of its own.
 */
using Archmage;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	//--------------------------------------------------------------------------
	// class BattlePlan
	//--------------------------------------------------------------------------
	public class BattlePlan : ISaveable
	{
		public BattleFamily family;
		public BattleDifficulty difficulty;
		public BattleTerrain terrain;
		public Patrol patrol;
	} // class
} // namespace Archmage
