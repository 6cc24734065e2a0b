/*
 * Keeps the global combat registries: live battle objects in creation order, templates by guid and
 * in a list, and a map from characters to their battle objects. Create initializes a new object
 * from a template and registers it, and Destroy disposes of one and unregisters it.
 * RefreshAllTemplates re-applies each live object's own template guid. DisposeInstances and
 * DisposeTemplates are separate, so templates survive when instances are cleared.
 */
using Defiance;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public static class BattleObjectManager
    {
        /// <summary>
        /// Guid lookup for GetTemplate, filled only by AddTemplate alongside the templates list.
        /// </summary>
        private static Dictionary<string, BattleObjectTemplate> templatesById = new Dictionary<string, BattleObjectTemplate>();

        /// <summary>
        /// Order matters here: GetInstanceID is an object's index in this list, so removing one
        /// shifts the IDs of every later object.
        /// </summary>
        private static List<BattleObject> battleObjects = new List<BattleObject>();
        public static List<BattleObjectTemplate> templates = new List<BattleObjectTemplate>();
        public static Dictionary<Character, BattleObject> battleObjectsByCharacter = new Dictionary<Character, BattleObject>();

        /// <summary>
        /// Init is awaited before Add, so an object reaches the registry only after it is
        /// initialized, and a throw from Init leaves it unregistered.
        /// </summary>
        public static async Task<BattleObject> Create(BattleObjectTemplate template, Context parentContext, CharacterComponent characterComponent = null)
        {
            BattleObject instance = new BattleObject();
            await instance.Init(template, parentContext, characterComponent);
            Add(instance);
            return instance;
        }
        
        public static void Add(BattleObject battleObject)
        {
            battleObjects.Add(battleObject);
        }

        public static void Remove(BattleObject battleObject)
        {
            battleObjects.Remove(battleObject);
        }

        public static void HookCharacterToBattleObject(Character character, BattleObject battleObject)
        {
            battleObjectsByCharacter[character] = battleObject;
        }

        public static void UnhookCharacterFromBattleObject(Character character)
        {            
            battleObjectsByCharacter.Remove(character);
        }
		
        /// <summary>
        /// Returns null when the character has no hooked object, because TryGetValue leaves the out
        /// value at its default.
        /// </summary>
        public static BattleObject GetByCharacter(Character character)
        {
            BattleObject result;
            battleObjectsByCharacter.TryGetValue(character, out result);
            return result;
        }

        public static BattleObjectTemplate GetTemplate(string templateId)
        {
            BattleObjectTemplate template;
            templatesById.TryGetValue(templateId, out template);
            DLogger.Assert(template != null, delegate(){return "No BattleObjectTemplate was found for guid " + templateId;}, ProcessTag.MissingVariable, ProcessTag.Attribute);
            return template;
        }

        /// <summary>
        /// A repeated guid replaces the dictionary entry but appends to the list again, so two
        /// templates with one guid give templates two entries while templatesById holds the second.
        /// </summary>
        public static void AddTemplate(BattleObjectTemplate template)
        {
            templatesById[template.GetGuid()] = template;
            templates.Add(template);
        }

        public static async Task RefreshAllTemplates()
        {
            foreach (BattleObject battleObject in battleObjects)
            {
                string guid = battleObject.template.GetGuid();
                await battleObject.SetTemplate(guid);
            }
        }

        /// <summary>
        /// Returns -1 for an object that is not in the registry.
        /// </summary>
        public static int GetInstanceID(BattleObject battleObject)
        {
            return battleObjects.IndexOf(battleObject);
        }

        public static void DisposeInstances()
        {
            foreach (BattleObject bo in battleObjects)
            {
                bo.Dispose();
            }
            battleObjects.Clear();
            battleObjectsByCharacter.Clear();
        }
		
        public static void Destroy(BattleObject battleObject)
        {
            battleObject.Dispose();
            Remove(battleObject);
        }

        public static void DisposeTemplates()
        {
            templatesById.Clear();
            templates.Clear();
        }
    }
}
