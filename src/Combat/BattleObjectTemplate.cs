/*
 * Describes a battle object through template entries. Fixed data such as guid, team, race, loot
 * and the per-component templates is read without a context, while name, sprite and skeleton
 * settings are evaluated against a caller-supplied Context. Most getters use OrDefault lookups, so
 * an absent entry falls back to the literal given in that call, and the component getters return
 * null for components the template does not define. Validate requires guid, name and startingTeam,
 * and race only for enemies.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    /// <summary>
    /// template for an anim
    /// </summary>
    [System.Serializable]
    public class BattleObjectTemplate : TemplateWithEvaluatesAndTriggers
    {
        public string GetGuid()
        {
            return GetTemplateValue<string>("guid");
        }

        public string GetName(Context context)
        {
            return GetInstanceValue<string>("name", context);
        }

        public string GetSprite(Context context)
        {
            return GetInstanceValue<string>("sprite", context);
        }

        /// <summary>
        /// Prefab and skeleton data default to null when absent, while the skin falls back to
        /// "default" and the scale to 1.0, so a template with only skeletonData still gets the
        /// default skin at scale 1.0.
        /// </summary>
        public string GetPrefab(Context context)
        {
            return GetInstanceValueOrDefault<string>("prefab", null, context);
        }

        public string GetSkeletonData(Context context)
        {
            return GetInstanceValueOrDefault<string>("skeletonData", null, context);
        }

        public string GetSkeletonSkin(Context context)
        {
            return GetInstanceValueOrDefault<string>("skeletonSkin", "default", context);
        }

        public float GetSkeletonScale(Context context)
        {
            return GetInstanceValueOrDefault<float>("skeletonScale", 1.0f, context);
        }

        /// <summary>
        /// Falls back to "Enemy" when the template has no startingTeam entry, which also makes
        /// Validate demand a race for such a template.
        /// </summary>
        public string GetStartingTeam()
        {
            return GetTemplateValueOrDefault("startingTeam", "Enemy");
        }

        public string GetRace()
        {
            return GetTemplateValueOrDefault("race", "");
        }

        /// <summary>
        /// A null result means the template has no healthData entry; the other component getters
        /// below follow the same rule for their own keys.
        /// </summary>
        public HealthComponentTemplate GetHealthData()
        {
            //heavy code duplication, but don't want to meddle with template code data structure that's
            //already in place
            return GetTemplateValueOrDefault<HealthComponentTemplate>("healthData", null);
        }

        public BuffComponentTemplate GetBuffData()
        {
            return GetTemplateValueOrDefault<BuffComponentTemplate>("buffData", null);
        }

        public MovementComponentTemplate GetMovementData()
        {
            return GetTemplateValueOrDefault<MovementComponentTemplate>("movementData", null);
        }

        public BlockingComponentTemplate GetBlockingData()
        {
            return GetTemplateValueOrDefault<BlockingComponentTemplate>("blockingData", null);
        }

        public ActionComponentTemplate GetActionData()
        {
            return GetTemplateValueOrDefault<ActionComponentTemplate>("actionData", null);
        }

        public EvaluateValue GetBattleObjectInfo()
        {
            // Blocks on the lookup task through Result and returns null when battleObjectInfo is
            // absent.
            return templateVariables.GetEvaluateValueOrDefault("battleObjectInfo", null).Result;
        }

        public Vector3 GetGraphicOffset()
        {
            return GetTemplateValueOrDefault<Vector3>("graphicOffset", Vector3.zero);
        }

        public int GetLootChanceDrop()
        {
            return GetTemplateValueOrDefault("lootChanceDrop", 0);
        }

        public int GetLootGold()
        {
            return GetTemplateValueOrDefault("lootGold", 0);
        }

        public bool IsGroundEffect()
        {
            return GetTemplateValueOrDefault("isGroundEffect", false);
        }

        public BattleObjectTemplate(string folderPath) : base(folderPath) { }

        /// <summary>
        /// Supplies fallback names for the moveSFX, tookDamageSFX and deathSFX entries, which no
        /// getter in this class reads.
        /// </summary>
        protected override void ApplyDefaults()
        {
            ApplyDefault<string>("moveSFX", "SFX_Move");
            ApplyDefault<string>("tookDamageSFX", "TestSound");
            ApplyDefault<string>("deathSFX", "SFX_Death");
        }

        protected override void Validate()
        {
            ValidateVariableExists("guid");
            ValidateVariableExists("name");
            ValidateVariableExists("startingTeam");

            // Example: startingTeam "Player" skips the race check, while "Enemy" or a missing
            // entry, read as "Enemy", requires race.
            if (GetStartingTeam() == "Enemy")
            {
                ValidateVariableExists("race");
            }
        }
    }
}
