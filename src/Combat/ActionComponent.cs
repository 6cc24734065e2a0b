/*
 * Builds an enemy's action set from an ActionComponentTemplate. Init stores the template, awaits
 * one EnemyAbilityManager.Create per listed guid in list order, then loads the behavior by name.
 * Dispose hands each created ability back to EnemyAbilityManager.Destroy and drops the references.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Archmage.Combat
{
    public class ActionComponent : BattleObjectComponent
    {
        public List<EnemyAbility> abilities = new List<EnemyAbility>();
        public ActionComponentTemplate data;
        public EnemyBehavior behavior;
        public List<TurnPossibility> pastPossibilities;

        public async Task Init(ActionComponentTemplate data, BattleObject battleObject)
        {
            this.data = data;

            // The list is replaced rather than appended to, so calling Init again does not stack
            // abilities from an earlier call; each creation is awaited before the next begins.
            abilities = new List<EnemyAbility>();
            foreach (string guid in data.abilities)
            {
                var ability = await EnemyAbilityManager.Create(guid, battleObject);
                abilities.Add(ability);
            }

            behavior = TurnOutcomes.LoadBehavior(data.behavior);
        }

        public override void Dispose()
        {
            // Each ability is passed to Destroy before the list is emptied; pastPossibilities may
            // never have been assigned, hence the null-conditional clear.
            foreach (EnemyAbility enemyAbility in this.abilities)
            {
                EnemyAbilityManager.Destroy(enemyAbility);
            }
            abilities.Clear();
            this.data = null;
            behavior = null;
            pastPossibilities?.Clear();
        }
    }

    [System.Serializable]
    public class ActionComponentTemplate
    {
        public string behavior;
        public List<string> abilities = new List<string>();
    }
}
