/*
 * Team for companions whose GetNextAction always throws NotSupportedException, so no companion
 * action can be requested through it.
 */
using System;
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class CompanionTeam : Team
    {
        public override Task<TurnPossibility> GetNextAction(BattleObject battleObject, Context context)
        {
            throw new NotSupportedException();
        }
    }
}
