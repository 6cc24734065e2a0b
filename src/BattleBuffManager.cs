/*
 * Registers buff templates by guid and tracks live BattleBuff instances in creation order. Create
 * awaits a buff's Init before adding it, so RefreshAllTemplates only reaches buffs that have
 * finished Init. The refresh looks up each buff's template again by guid and reassigns it. A buff
 * leaves the list through Destroy, which disposes it and then removes it, or all buffs leave at
 * once through DisposeInstances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.Combat;
using Archmage.DataStructure;

namespace Archmage
{
    public static class BattleBuffManager
    {
        public static async Task<BattleBuff> Create(BuffTemplate template, Context parentContext, IDamageSource source)
        {
            var buff = new BattleBuff();
            await buff.Init(template, parentContext, source);
            AddBattleBuff(buff);
            return buff;
        }

        public static readonly string ChargingBuff = "_Enemy_Charge_Attack_Available";

        public static readonly string[] StunBuffs =
        {
            "Storm_BattleBuff_Enemy_02",
            "Ice_BattleBuff_Enemy_02",
            "BattleBuff_Enemy_Stunned"
        };

        public static readonly string[] ImmobilizedBuffs =
        {
            "BattleBuff_Enemy_Immobilized"
        };

        public static void AddBattleBuff(BattleBuff combatBuff)
        {
            buffsByOrder.Add(combatBuff);
        }

        static void Remove(BattleBuff combatBuff)
        {
            buffsByOrder.Remove(combatBuff);
        }

        public static BuffTemplate GetBattleBuffTemplate(string templateId)
        {
            templatesById.TryGetValue(templateId, out var template);
            return template;
        }

        public static void AddBattleBuffTemplate(BuffTemplate template)
        {
            // Both stores are updated. Adding a guid a second time replaces the dictionary entry
            // but appends a second copy to the public templates list.
            templatesById[template.GetGuid()] = template;
            templates.Add(template);
        }

        public static async Task RefreshAllTemplates()
        {
            foreach (var battleBuff in buffsByOrder)
            {
                // If the guid is no longer registered, the lookup yields null and that null is
                // passed to SetTemplate.
                var template = GetBattleBuffTemplate(battleBuff.myTemplate.GetGuid());
                await battleBuff.SetTemplate(template);
            }
        }

        public static void DisposeTemplates()
        {
            templatesById.Clear();
            templates.Clear();
        }

        public static void DisposeInstances()
        {
            // The loop runs over a snapshot made by ToList, so it is not affected if Dispose
            // changes buffsByOrder. The list is cleared afterwards.
            foreach (var buff in buffsByOrder.ToList())
            {
                buff.Dispose();
            }
            buffsByOrder.Clear();
        }

        public static void Destroy(BattleBuff battleBuff)
        {
            battleBuff.Dispose();
            Remove(battleBuff);
        }

        public static List<string> GetAllBuffGuids()
        {
            return templatesById.Keys.ToList();
        }

        public static List<string> GetAllBuffNames()
        {
            return templatesById.Values.Select(x => x.GetName()).ToList();
        }

        public static string GetBuffByName(string buffName)
        {
            // Returns the guid of the first template whose name matches exactly, in dictionary
            // enumeration order, or null when no template matches.
            return templatesById.Values.Where(x => x.GetName() == buffName).Select(x => x.GetGuid()).FirstOrDefault();
        }

        static Dictionary<string,BuffTemplate> templatesById = new Dictionary<string, BuffTemplate>();
        public static List<BuffTemplate> templates = new List<BuffTemplate>();
        static List<BattleBuff> buffsByOrder = new List<BattleBuff>();
    }
}
