/*
 * Quest condition that is met unconditionally: IsMet ignores both the owner and the quest and
 * returns true on every call.
 */
using SquirrelNoise5;
using UnityEngine;
using Archmage.Bard.Shared;
using Defiance;
#pragma warning disable CS0108, CS0114, CS0162, CS0219, CS0438, CS0612, CS0618, CS0649, CS0693, CS0414

namespace Archmage
{
    public class ConditionAlwaysTrue : QuestCondition
    {
        public override bool IsMet(object self, Quest quest)    
        {
            return true;
        }
    }
}
