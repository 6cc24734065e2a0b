/*
 * Shows one resistance row for an enemy: a colored, signed percentage and the icon for the damage
 * type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Archmage {
    public class EnemyResistanceUI : MonoBehaviour {
        private string path = "Textures/icons/";
        public Image icon;
        public TMP_Text resistanceAmount;

        /// <summary>
        /// A positive value is a resistance, shown in red as a minus, so 0.25 gives "-25%". A
        /// negative value shows in white as a plus, so -0.1 gives "+10%". A value of zero leaves
        /// the text and color unchanged.
        /// </summary>
        public void SetUp(KeyValuePair<DamageType, float> damageModification) {
            if(damageModification.Value > 0) {
                resistanceAmount.color = Color.red;
                resistanceAmount.text = string.Format("-{0}%", damageModification.Value * 100);
            } else if(damageModification.Value < 0) {
                resistanceAmount.color = Color.white;
                resistanceAmount.text = string.Format("+{0}%", damageModification.Value * -100);
            }

            // Damage types without an icon entry, such as Celestial, keep the row's own icon.
            if(DamageModifier.effectIcons.TryGetValue(damageModification.Key, out string iconName)) {
                // The sprite is loaded from Resources under "Textures/icons/" followed by the
                // mapped icon name.
                icon.sprite = Resources.Load<Sprite>(path + iconName);
            }
        }
    }
}
