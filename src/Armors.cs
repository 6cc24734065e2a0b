/*
 * Keeps a static registry of armor templates keyed by guid and a list of live armor instances in
 * the order they were added. AddArmorTemplate fills the registry, and templates are read back by
 * guid, at random, or through Query. RefreshAllTemplates gives each armor its current template
 * again, looked up by guid. DisposeTemplates and DisposeInstances clear the two stores
 * independently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.Combat;
using Defiance;

namespace Archmage
{
    public static class Armors
    {
        public static void AddArmor(Armor armor)
        {
            armorsByOrder.Add(armor);
        }

        public static void RemoveArmor(Armor armor)
        {
            armorsByOrder.Remove(armor);
        }

        public static ArmorTemplate GetArmorTemplate(string templateId)
        {
            // A null templateId makes TryGetValue throw ArgumentNullException. A missing key
            // leaves template null, which then raises the exception below.
            templatesById.TryGetValue(templateId, out var template);
            
            if (template == null)
                throw new Exception($"No armor template with guid \"{templateId}\" was found.");

            return template;
        }
        
        public static ArmorTemplate TryGetArmorTemplate(string templateId)
        {
            templatesById.TryGetValue(templateId, out var template);
            return template;
        }

        public static void AddArmorTemplate(ArmorTemplate armorTemplate)
        {
            // Indexer assignment overwrites any template already stored under the same guid.
            templatesById[armorTemplate.Guid()] = armorTemplate;
        }

        public static async Task RefreshAllTemplates()
        {
            // Armors are refreshed one at a time in the order they were added, and each is awaited
            // before the next. Adding or removing armors while this loop is running makes the list
            // enumerator throw.
            foreach (var armor in armorsByOrder)
            {
                var guid = armor.armorTemplate.Guid();
                await armor.SetTemplate(guid);
            }
        }

        public static ArmorTemplate GetRandomArmorTemplate()
        {
            return templatesById.Values.ChooseOne();
        }

        public static List<ArmorTemplate> Query(List<Material> materials, List<Slot> slots, List<string> qualities)
        {
            // Each non-empty list narrows the result, so the filters combine as AND, and a null or
            // empty list skips its filter. Example: one material with null slots and null
            // qualities returns every template of that material, in any slot or quality.
            IEnumerable<ArmorTemplate> templates = templatesById.Values.AsEnumerable();
            if (materials?.Count > 0)
                templates = templates.Where(t => materials.Contains(t.Material()));

            if (slots?.Count > 0)
                templates = templates.Where(t => slots.Contains(t.Slot()));

            if (qualities?.Count > 0)
                templates = templates.Where(t => qualities.Contains(t.Quality()));

            return templates.ToList();
        }

        public static void DisposeTemplates()
        {
            templatesById.Clear();
        }

        public static void DisposeInstances()
        {
            armorsByOrder.Clear();
        }

        static Dictionary<string, ArmorTemplate> templatesById = new Dictionary<string, ArmorTemplate>();
        static List<Armor> armorsByOrder = new List<Armor>();
    }
}
