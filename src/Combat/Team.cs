using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Archmage.Combat
{
	//companions, player, enemies, these will inherit from team.
	//enemies have one particular type of brain, but
	//player and companions have another
	//so we can hold different behaviors
	//companions and players will be very dynamic (that's what the player does, they do what the player does)
	//but enemies will be much more static
	//the concept here is: enemies are what makes each encounter unique, so they should be in their own class
	//OR the class can hold a static strategy. ENEMIES will differ based on their specific strategy,
	//but the others cannot - they are purely dependent on control (manual for player, dynamic ai for companions)
	//uhm.. actually they could be a static strategy too, i could add a manual mode or a fully dynamic mode for the Companions
	//if I made it independent of the AI Brain.
	//companions and players can all basically do everything in the same way - they all have different equippables, but that's it.
	//so, what should be static - throw that into the strategy instead of using the companion or player brain. that's the plan.
	public abstract class Team
	{
		/// <summary>
		/// Add and Remove keep this list and each object's team field in step, so change them
		/// through those methods rather than directly.
		/// </summary>
		public List<BattleObject> battleObjects = new List<BattleObject>();

		public abstract Task<TurnPossibility> GetNextAction(BattleObject battleObject, Context context);

		public virtual bool IsPlayer()
		{
			return false;
		}

		public virtual bool IsEnemy()
		{
			return false;
		}

		public void Add(BattleObject battleObject)
		{
			battleObjects.Add(battleObject);
			// Add does not check for duplicates and does not remove the object from any previous
			// team's list.
			battleObject.team = this;
		}

		public void Remove(BattleObject battleObject)
		{
			// Removing an object that is not on this team is logged and ignored, and its team
			// field is left untouched.
			if (!battleObjects.Contains(battleObject))
			{
				DLogger.Error($"Tried to remove battleObject that doesn't have a brain: {battleObject}");
				return;
			}

			battleObjects.Remove(battleObject);
			battleObject.team = null;
		}
	}
}
