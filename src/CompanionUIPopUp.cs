/*
 * Fills a companion popup from a Character. SetUp stores the companion and then writes the name
 * and race, an armor and weapon summary, and hides the status effect zone. The social zone fields
 * and the status effect prefabs are held by the class but are not filled by this code.
 */
using Archmage;
using Defiance.SaveSystem;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
 
namespace Archmage {
    public class CompanionUIPopUp : MonoBehaviour
    {
        private Character companion;
        public VerticalLayoutGroup topLayoutGroup;

        [Header("Name Zone")]
        public TMP_Text nameText;
        public TMP_Text raceText;
        public Slider healthBarSlider;
        public TMP_Text healthBarText;

        [Header("Social Zone")]
        public Image relationshipFillImage;
        public TMP_Text relationshipBarText;
        public Image moodIconBackground;
        public Image moodIcon;

        [Header("Stats Zone")]
        public TMP_Text armorText;
        public TMP_Text damageText;

        [Header("Status Effects Zone")]
        public GameObject statusEffectZoneGO;
        public Transform statusEffectsParent;
        public GameObject statusEffectPrefab;
        public GameObject dividingLinePrefab;

        /// <summary>
        /// Later steps read the stored companion, so it has to be set before the zone methods run.
        /// </summary>
        public void SetUp(Character _companion) {
            companion = _companion;

            SetUpNameZone();
            SetUpStatsZone();
            SetUpStatusEffectsZone();
        }

        private void SetUpNameZone() {
            nameText.text = companion.FullName;
            raceText.text = companion.Race.name;
        }

        private void SetUpStatsZone() {
            var armor = companion.EquipmentManager.GetArmor();
            var weapon = companion.EquipmentManager.GetWeapon();
            // A missing armor or weapon gives an empty name and a 0-0 damage range. The armor line
            // is the total Armor stat followed by the item name, so a total of 12 with an armor
            // named X reads "12 X".
            var armorName = armor != null ? armor.DisplayName : "";
            var weaponName = weapon != null ? weapon.DisplayName : "";
            var minDamage = weapon?.minimumDamageRoll ?? 0;
            var maxDamage = weapon?.maximumDamageRoll ?? 0;
            armorText.text = $"{companion.GetTotalStatValue(Stat.Armor)} {armorName}";
            damageText.text = $"{minDamage}-{maxDamage} {weaponName}";
        }

        /// <summary>
        /// The status effect zone is always hidden here, whatever effects the companion has.
        /// </summary>
        private void SetUpStatusEffectsZone() {
            statusEffectZoneGO.SetActive(false);
        }
    }
}
