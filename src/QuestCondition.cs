/*
 * Base for quest conditions: each subclass decides in IsMet whether it holds for a quest.
 */
using SquirrelNoise5;
using UnityEngine;
using Archmage.Bard.Shared;
using Defiance;
#pragma warning disable CS0108, CS0114, CS0162, CS0219, CS0438, CS0612, CS0618, CS0649, CS0693, CS0414

namespace Archmage
{
    public abstract class QuestCondition
    {
        public abstract bool IsMet(object self, Quest quest);
    }
}
