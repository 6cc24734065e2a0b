/*
 * Met while a dialogue option has been used fewer than maxUses times; with maxUses 3 it passes for
 * counts 0, 1 and 2, and with 0 never.
 */
using SquirrelNoise5;
using UnityEngine;
using Archmage.Bard.Shared;
using Defiance;

#pragma warning disable CS0108, CS0114, CS0162, CS0219, CS0438, CS0612, CS0618, CS0649, CS0693, CS0414

namespace Archmage
{
    public class ConditionOptionUseLimit : QuestCondition
    {
        public DialogueOption option;
        public int maxUses;
        public ConditionOptionUseLimit(Quest quest, DialogueOption option, int maxUses) 
        {
            this.option = option;
            this.maxUses = maxUses;
        }
        
        public override bool IsMet(object self, Quest quest)    
        {
            return option.optionUsedCount < maxUses;
        }
    }
}
