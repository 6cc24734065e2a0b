/*
 * Keeps two static registries for combat: enemy ability templates keyed by guid, and every live
 * enemy ability in the order it was created. Create adds a new ability to the list before awaiting
 * its Init, so DisposeInstances and Destroy can reach it even while setup is still running.
 * Templates and instances are cleared separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.Combat;

namespace Archmage
{
    public static class EnemyAbilityManager
    {
        private static List<EnemyAbility> enemyAbilitiesByOrder = new List<EnemyAbility>();
        private static Dictionary<string, EnemyAbilityTemplate> templatesById = new Dictionary<string, EnemyAbilityTemplate>();

        public static async Task<EnemyAbility> Create(string guid, BattleObject battleObject)
        {
            EnemyAbility ability = new EnemyAbility();
            AddEnemyAbility(ability);

            await ability.Init(guid, battleObject);
            return ability;
        }

        public static void AddEnemyAbility(EnemyAbility enemyAbility)
        {
            enemyAbilitiesByOrder.Add(enemyAbility);
        }

        public static void RemoveEnemyAbility(EnemyAbility enemyAbility)
        {
            enemyAbilitiesByOrder.Remove(enemyAbility);
        }

        public static EnemyAbilityTemplate GetEnemyAbilityTemplate(string templateId)
        {
            EnemyAbilityTemplate rtn;

            // An unknown id leaves rtn at null, so callers get null instead of an exception.
            templatesById.TryGetValue(templateId, out rtn);

            return rtn;
        }

        public static void AddEnemyAbilityTemplate(EnemyAbilityTemplate template)
        {
            // A template whose guid is already present replaces the earlier one.
            templatesById[template.guid] = template;
        }

        public static void DisposeTemplates()
        {
            templatesById.Clear ();
        }

        public static void DisposeInstances()
        {
            // The loop runs over a copy, so Dispose may change the list without breaking the
            // iteration.
            foreach(var item in enemyAbilitiesByOrder.ToList ())
            {
                item.Dispose ();
            }

            enemyAbilitiesByOrder.Clear ();
        }

        public static void Destroy(EnemyAbility enemyAbility)
        {
            enemyAbility.Dispose();
            RemoveEnemyAbility(enemyAbility);
        }
    }
}
