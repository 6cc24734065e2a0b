/*
 * Team for environment objects, whose GetNextAction returns a null task instead of choosing any
 * action.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class EnvironmentTeam : Team
    {
        public override Task<TurnPossibility> GetNextAction(BattleObject battleObject, Context context)
        {
	        return null;
        }
    }
}
