/*
 * Judges topics and dialogue line conditions about the player's equipped weapon and the armor,
 * helm and footwear worn. For armor it picks one deciding material: a material shared by two
 * pieces wins; otherwise the body armor's material is used when the helm or footwear is missing.
 * IsValidForDialogueLine parses a "Kind:Name" condition and dispatches to the weapon or armor
 * check. Those checks then match display names to template weapon types or materials.
 */
using System;
using Defiance;
using System.Collections.Generic;

namespace Archmage.DynamicDialogue
{
    [Serializable]
    public class TopicTrackerEquipment : TopicTracker
    {
        public override bool IsTopicValid(string topic)
        {
            if (Game.Instance == null) return false;
            var player = Game.Instance.player;
            // NotableWeapon only requires that GetWeapon returns an object.
            if (topic == "NotableWeapon") return player.EquipmentManager.GetWeapon() != null;
            // NotableGarb fails only when armor, helm and footwear are all worn and each has a
            // different material; a missing piece or any two pieces sharing a material makes it
            // valid. Example: leather armor with a leather helm gives true at the helm check;
            // cloth armor, a leather helm and plate boots give false.
            if (topic == "NotableGarb")
            {
                var armor = player.EquipmentManager.GetArmor();
                if (armor == null) return true;
                var helm = player.EquipmentManager.GetHelm();
                var footwear = player.EquipmentManager.GetFootwear();
                // The dictionary acts as a set of materials already seen.
                var materials = new Dictionary<Material, int> { { armor.material, 1 } };
                if (helm != null)
                {
                    if (materials.ContainsKey(helm.material)) return true;
                    materials.Add(helm.material, 1);
                }

                if (footwear != null && materials.ContainsKey(footwear.material)) return true;
                if (footwear == null || helm == null) return true;
                return false;
            }

            return false;
        }

        public override bool IsValidForDialogueLine(string topic)
        {
            // Example: "Weapon:Sword" checks the weapon and "armor:Chain Mail" checks the armor,
            // with the kind compared case-insensitively. Any other kind fails.
            var types = topic.Split(":");
            if (types[0].Equals("Weapon", StringComparison.OrdinalIgnoreCase)) return EvaluateWeapon(types[1]);
            return types[0].Equals("Armor", StringComparison.OrdinalIgnoreCase) && EvaluateArmor(types[1]);
        }

        private bool EvaluateWeapon(string topic)
        {
            var weapon = Game.Instance.player.EquipmentManager.GetWeapon();
            // The Fists template counts as no weapon, so no weapon condition holds while unarmed.
            if (weapon.weaponTemplate.Guid().Equals("Fists", StringComparison.OrdinalIgnoreCase)) return false;
            var playerWeapon = weapon.weaponTemplate.WeaponType();
            // Condition names differ from template weapon types in places: BattleAxe matches
            // Greataxe, and Sword matches ShortSword.
            if (topic.Equals("BattleAxe", StringComparison.OrdinalIgnoreCase))
                return playerWeapon.Equals("Greataxe", StringComparison.OrdinalIgnoreCase);
            if (topic.Equals("Crossbow", StringComparison.OrdinalIgnoreCase))
                return playerWeapon.Equals("Crossbow", StringComparison.OrdinalIgnoreCase);
            if (topic.Equals("Dagger", StringComparison.OrdinalIgnoreCase)) return false;
            if (topic.Equals("Mace", StringComparison.OrdinalIgnoreCase))
                return playerWeapon.Equals("Mace", StringComparison.OrdinalIgnoreCase);
            if (topic.Equals("Polearm", StringComparison.OrdinalIgnoreCase))
                return playerWeapon.Equals("Polearm", StringComparison.OrdinalIgnoreCase);
            if (topic.Equals("Staff", StringComparison.OrdinalIgnoreCase))
                return playerWeapon.Equals("Staff", StringComparison.OrdinalIgnoreCase);
            if (topic.Equals("Sword", StringComparison.OrdinalIgnoreCase))
                return playerWeapon.Equals("ShortSword", StringComparison.OrdinalIgnoreCase);
            if (topic.Equals("Greatsword", StringComparison.OrdinalIgnoreCase))
                return playerWeapon.Equals("Greatsword", StringComparison.OrdinalIgnoreCase);
            if (topic.Equals("Bow", StringComparison.OrdinalIgnoreCase))
                return playerWeapon.Equals("Bow", StringComparison.OrdinalIgnoreCase);
            if (topic.Equals("Hatchet", StringComparison.OrdinalIgnoreCase))
                return playerWeapon.Equals("Hatchet", StringComparison.OrdinalIgnoreCase);
            if (topic.Equals("Throwing Dagger", StringComparison.OrdinalIgnoreCase))
                return playerWeapon.Equals("ThrowingDagger", StringComparison.OrdinalIgnoreCase);
            if (topic.Equals("Throwing Axe", StringComparison.OrdinalIgnoreCase))
                return playerWeapon.Equals("ThrowingAxe", StringComparison.OrdinalIgnoreCase);
            // Unknown weapon names are logged and fail.
            DLogger.Error($"TopicTrackerEquipment tried to evaluate an unknown Weapon {topic}");
            return false;
        }

        /// <summary>
        /// Applies the same deciding-material rule as NotableGarb, but reads materials from the
        /// armor templates and passes the chosen material to EvaluateArmorType. With no body armor,
        /// only the "None" condition holds.
        /// </summary>
        private bool EvaluateArmor(string topic)
        {
            var player = Game.Instance.player;
            var armor = player.EquipmentManager.GetArmor();
            if (armor == null) return topic.Equals("None", StringComparison.OrdinalIgnoreCase);
            var helm = player.EquipmentManager.GetHelm();
            var footwear = player.EquipmentManager.GetFootwear();
            var materials =
                new Dictionary<Material, int> { { armor.armorTemplate.Material(), 1 } };
            if (helm != null)
            {
                if (materials.ContainsKey(helm.armorTemplate.Material()))
                    return EvaluateArmorType(topic, helm.armorTemplate.Material());
                materials.Add(helm.armorTemplate.Material(), 1);
            }

            if (footwear != null && materials.ContainsKey(footwear.armorTemplate.Material()))
                return EvaluateArmorType(topic, footwear.armorTemplate.Material());
            // With no shared material, the body armor decides if the helm or footwear is missing.
            // With all three present and distinct, no armor condition holds.
            return (footwear == null || helm == null) && EvaluateArmorType(topic, armor.armorTemplate.Material());
        }

        /// <summary>
        /// Matches a display name to a Material value; unknown names are logged and fail.
        /// </summary>
        private bool EvaluateArmorType(string topic, Material material)
        {
            if (topic.Equals("Cloth Armor", StringComparison.OrdinalIgnoreCase)) return material == Material.Cloth;
            if (topic.Equals("Leather Armor", StringComparison.OrdinalIgnoreCase)) return material == Material.Leather;
            if (topic.Equals("Chain Mail", StringComparison.OrdinalIgnoreCase)) return material == Material.Chainmail;
            if (topic.Equals("Plate Mail", StringComparison.OrdinalIgnoreCase)) return material == Material.Plate;
            DLogger.Error($"TopicTrackerEquipment tried to evaluate an unknown Armor {topic}");
            return false;
        }
    }
}
