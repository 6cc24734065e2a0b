/*
 * Starts a battle from a template looked up by the id stored at construction. The travel step runs
 * before the battle is created, and the quest argument is not used.
 */
using System;
using Archmage.Combat;
using Defiance;


namespace Archmage
{
    public class QuestEffectSpawnCombat : QuestEffect
    {
        [NonSerialized]
        string templateGuid;


        public QuestEffectSpawnCombat(string guid)
        {
            this.templateGuid = guid;
        }

        public override void Execute(Quest quest)
        {
            var battleTemplate = BattleManager.GetBattleTemplateById(templateGuid);
            // Leaves the current location before the battle, as VerbAttackRival.ConfirmCombat does.
            Game.Instance.TravelToParentLocation();
            battleTemplate.CreateAndStartBattle().DLogMultithreadedExceptions();
        }
    }
}
