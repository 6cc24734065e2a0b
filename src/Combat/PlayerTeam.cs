/*
 * Team that reports itself as the player's through IsPlayer, while its asynchronous GetNextAction
 * completes with null and picks no action.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat
{
    public class PlayerTeam : Team
    {
	    public async override Task<TurnPossibility> GetNextAction(BattleObject battleObject, Context context)
	    {
		    return null;
	    }

		public override bool IsPlayer()
		{
			return true;
		}
    }
}
