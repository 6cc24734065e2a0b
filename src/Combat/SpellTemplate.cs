/*
 * Reads a player spell's settings from its template. Identity, school, text, icon, sound and UI
 * layout values are read without a context. AP and ara costs and the power-slider flags are
 * evaluated against the spell's Context. Validate requires the keys used for casting and limits
 * school to five values, so School.None or any other school is rejected by that check.
 */
using System.Collections.Generic;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    /// <summary>
    /// template for a spell castable in combat by the player
    /// </summary>
    [System.Serializable]
    public class SpellTemplate : TemplateWithEvaluatesAndTriggers
    {
        public string GetGuid()
        {
            return GetTemplateValue<string>("guid");
        }

        public string GetName()
        {
            return GetTemplateValue<string>("name");
        }

        public bool GetEnabled()
        {
            // A template without an enabled entry counts as disabled.
            return GetTemplateValueOrDefault("enabled", false);
        }

        public School GetSchool()
        {
            return GetTemplateValue<School>("school");
        }

        public string GetDescription()
        {
            return GetTemplateValue<string>("description");
        }

        public string GetPrefab()
        {
            return GetTemplateValue<string>("prefab");
        }

        /// <summary>
        /// Both icon getters fall back to fixed icon paths when their entries are absent.
        /// </summary>
        public string GetIcon()
        {
            return GetTemplateValueOrDefault("icon", "allschools");
        }

        public string GetUseTypeIcon()
        {
            return GetTemplateValueOrDefault("useTypeIcon", "FlatIcons/fightIcon");
        }

        public string OnCastSFX()
        {
            return GetTemplateValue<string>("OnCastSFX");
        }

        public string GetHitSFX()
        {
            return GetTemplateValue<string>("hitSFX");
        }

        /// <summary>
        /// Required by Validate and evaluated on each call, so the cost can change with the spell's
        /// context.
        /// </summary>
        public int GetAPCost(Context spellContext)
        {
            return GetInstanceValue<int>("apCost", spellContext);
        }

        public int GetAraCost(Context spellContext)
        {
            return GetInstanceValue<int>("araCost", spellContext);
        }

        public EvaluateValue GetCastButton()
        {
            return GetEvaluateValue("castButton");
        }

        public List<EvaluateValue> GetCastboxInfo()
        {
            return GetTemplateValue<List<EvaluateValue>>("castboxInfo");
        }

        public List<EvaluateValue> GetCastboxInfoOnHover()
        {
            return GetTemplateValue<List<EvaluateValue>>("castboxInfoOnHover");
        }

        public List<Vector2Int> GetAllTargetingRegions()
        {
            return GetTemplateValue<List<Vector2Int>>("allTargetingRegions");
        }

        /// <summary>
        /// Both flags default to false and both must be true: useSlider true with sliderUnlock
        /// absent gives false.
        /// </summary>
        public bool GetIsPowerSliderEnabled(Context context)
        {
            bool sliderAvailable = GetInstanceValueOrDefault<bool>("useSlider", false, context);
            bool sliderUnlock = GetInstanceValueOrDefault<bool>("sliderUnlock", false, context);
            return sliderAvailable && sliderUnlock;
        }

        public SpellTemplate(string folderPath) : base(folderPath) { }

        protected override void Validate()
        {
            ValidateVariableExists("guid");
            ValidateVariableExists("name");
            // tooltip is required although no getter in this class reads it.
            ValidateVariableExists("tooltip");
            ValidateVariableExists("school");
            // Checks the school value only if the entry exists, against Arcane, Fire, Ice, Storm
            // and Earth; the existence check just above covers a missing entry.
            ValidateIfVariableExistsValueIs<School>("school", new List<School>()
            {
                School.Arcane,
                School.Fire,
                School.Ice,
                School.Storm,
                School.Earth
            });
            ValidateVariableExists("apCost");
            ValidateVariableExists("araCost");
            ValidateVariableExists("castButton");
            ValidateVariableExists("OnCastSFX");
        }
    }
}
