using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QFSW.QC;
using UnityEngine;
using Archmage.Combat;
using Archmage.DataStructure;

namespace Archmage;

/// <summary>
/// Stores information about all spells.
/// Can construct new spell objects, with information coming from central templates.
/// Prevents information duplication and keeps nice world information in one place.
/// </summary>
[Serializable]
[CommandPrefix("Spells.")]
public class Spells
{
    #region Static Storage
        
    /// <summary>
    /// Templates and spell objects live in static fields and are not saved. Only the progression
    /// manager goes into the JSON.
    /// </summary>
    [NonSerialized]
    private static Spells instance = new Spells();

    [NonSerialized]
    private static Dictionary<string, SpellTemplate> templatesById = new Dictionary<string, SpellTemplate>();

    [NonSerialized]
    private static List<Spell> spellsByOrder = new List<Spell>();
        
    [NonSerialized]
    private static Dictionary<string, Spell> spellsByTemplateId = new Dictionary<string, Spell>();
        

    #endregion

    #region State

    [SerializeField]
    private PlayerMagicProgressionManager playerMagicProgressionManager = new PlayerMagicProgressionManager();

    #endregion Serialized State

    #region Events

    public static event Action PlayerSpellsUpdated;

    #endregion
    
    #region Instance Methods

    public static async Task<Spell> CreateSpell(string templateId, Context parentContext)
    {
        Spell spell = new Spell();
        await spell.Init(templateId, parentContext);
        return spell;
    }
        
    /// <summary>
    /// The first spell per template wins the lookup. A later spell with the same template is listed
    /// in order but is not reachable by id.
    /// </summary>
    public static void AddSpell(Spell spell)
    {
        spellsByOrder.Add(spell);
        string templateId = spell.template.GetGuid();
        spellsByTemplateId.TryAdd(templateId, spell);
    }
    
    public static void RemoveSpell(Spell spell)
    {
        spellsByOrder.Remove(spell);
        string templateId = spell.template.GetGuid();
        spellsByTemplateId.Remove(templateId);
    }

    /// <summary>
    /// Throws if no spell with this template id has been added.
    /// </summary>
    public static Spell GetSpellByTemplateId(string templateId)
    {
        return spellsByTemplateId[templateId];
    }

    public static List<SpellTemplate> GetAllTemplates()
    {
        return templatesById.Values.ToList();
    }

    public static SpellTemplate GetSpellTemplate(string templateId)
    {
        templatesById.TryGetValue(templateId, out SpellTemplate spellTemplate);

        if(spellTemplate == null)
        {
            throw new Exception("No spell template with guid \"" + templateId + "\" was found.");
        }

        return spellTemplate;
    }
        
    /// <summary>
    /// Disabled templates are skipped. Adding the same guid twice throws.
    /// </summary>
    public static void AddSpellTemplate(SpellTemplate spellTemplate)
    {
        if (spellTemplate.GetEnabled())
        {
            templatesById.Add(spellTemplate.GetGuid(), spellTemplate);
        }
    }

    // Update all spells based on their attached template. This should be used if some item changes how spells work
    // and probably shouldn't be called every frame.
    public static async Task RefreshAllTemplates()
    {
        foreach (var spell in spellsByOrder)
        {
            string templateId = spell.template.GetGuid();
            await spell.SetTemplate(templateId);
        }
    }

    /// <summary>
    /// Every unlocked guid needs a matching spell from HookUpPlayer, or the lookup throws.
    /// </summary>
    public static List<Spell> GetPlayerUnlockedSpells()
    {
        List<Spell> result = new List<Spell>();
        foreach (var guid in instance.playerMagicProgressionManager.unlockedSpellsGuids)
        {
            var spell = GetSpellByTemplateId(guid);
            result.Add(spell);
        }

        return result;
    }
        
    public static void UnlockAllSpells()
    {
        instance.playerMagicProgressionManager.unlockedSpellsGuids.Clear();
        foreach (var templateId in templatesById.Keys)
        {
            instance.playerMagicProgressionManager.unlockedSpellsGuids.Add(templateId);
        }
        OnPlayerSpellsUpdated();
    }

    public static List<Spell> GetAllSpells()
    {
        return spellsByOrder;
    }

    /// <summary>
    /// Get if the player has learned this spell yet.
    /// </summary>
    /// <param name="spellId"> The id of the spell. Or spell template, they should be numerically the same. </param>
    public static bool IsSpellKnownByPlayer(string spellId)
    {
        return instance.playerMagicProgressionManager.unlockedSpellsGuids.Contains(spellId);
    }

    public static PlayerMagicProgressionManager GetPlayerMagicProgressionManager()
    {
        return instance.playerMagicProgressionManager;
    }

    /// <summary>
    /// Replaces the whole saved state. Spells and templates already built stay as they are.
    /// </summary>
    public static void Load(string json)
    {
        instance = JsonUtility.FromJson<Spells>(json);
    }
        
    /// <summary>
    /// Creates one spell per loaded template, so templates must be registered first. Calling this
    /// twice adds duplicates to the ordered list.
    /// </summary>
    public static async Task HookUpPlayer(Player player)
    {
        Context targetContext = player.GetOwnerContext();
        
        foreach (var templateId in templatesById.Keys)
        {
            AddSpell(await CreateSpell(templateId, targetContext));
        }
        
        instance.playerMagicProgressionManager.PostLoadingStep();
    }

    /// <param name="prettyPrint"> Should whitespace and line breaks be human readable in output? </param>
    public static string Save(bool prettyPrint = true)
    {
        return JsonUtility.ToJson(instance, prettyPrint);
    }
    
    public static void OnPlayerSpellsUpdated()
    {
        PlayerSpellsUpdated?.Invoke();
    }
        
    public static void DisposeTemplates()
    {
        templatesById.Clear();
    }
        
    /// <summary>
    /// Spells are disposed before the lists are cleared, and the progression state resets to empty.
    /// </summary>
    public static void DisposeInstances()
    {
        foreach (Spell spell in spellsByOrder)
        {
            spell.Dispose();
        }
        spellsByOrder.Clear();
        spellsByTemplateId.Clear();
        instance = new Spells();
    }

    // Free resources for particular spell (not all of them).
    // Don't use spell when this has been called on it.
    public static void Destroy(Spell spell)
    {
        spell.Dispose();
        RemoveSpell(spell);
    }
        

    #endregion
    
}
