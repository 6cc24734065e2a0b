/*
 * Defines the reward entries shown on the character creation end screen. Each subclass keeps the
 * values passed to its constructor. When CreateElement is called with a parent transform, it turns
 * those values into header text, an icon or character and a tooltip, wraps that label data in an
 * EvaluateStaticValue, and instantiates a prefab under the parent. Relationship rewards use a
 * character label prefab, and every other reward shares one reward label prefab. Nothing is built
 * until CreateElement runs, so a reward object can be drawn again into another parent.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Archmage.NPCs;
using Defiance;
using UnityEngine;
using System.Collections.Generic;

namespace Archmage.UI.CharacterCreation
{
    public abstract class CharacterCreationReward
    {
        /// <summary>
        /// Implementations add their UI as a child of parentElement and keep no reference to it, so
        /// clearing old elements is the caller's job.
        /// </summary>
        public abstract void CreateElement(Transform parentElement);
    }

    public class RelationshipReward : CharacterCreationReward
    {
        private Character character;
        private RelationshipState relationshipState;
        private int relationshipPoints;

        public RelationshipReward(Character character, RelationshipState relationshipState, int relationshipPoints)
        {
            this.character = character;
            this.relationshipState = relationshipState;
            this.relationshipPoints = relationshipPoints;
        }

        public override void CreateElement(Transform parentElement)
        {
            // N0 prints the points with group separators and no decimals in the current culture,
            // so 1500 becomes 1,500 under an English culture. The relationship state follows in
            // brackets as its display string.
            var header = $"<b>{character.FullName}</b>: {relationshipPoints:N0} ({EnumText.ToDisplayString(relationshipState)})";
            var desc = "<b>" + character.FullName + "</b>\n" +
                   "+" + Tag.PlusMinus(relationshipPoints, false) + " Relationship Points\n" +
                   "Relationship Level: " + EnumText.ToDisplayString(relationshipState) + ".";
            // Unlike the other rewards, this passes the Character itself to the character label
            // prefab. Its tooltip repeats the name and the level in full.
            UICharacterLabelData labelData = new UICharacterLabelData(header, character, UITooltipData.CreateSimpleTooltip(desc));
            CharacterLabelElement.Create(parentElement, new EvaluateStaticValue(labelData), null, "Prefabs/Character Creation End Screen/CharacterCreationRewardRelationship");
        }
    }

    public class SchoolXPReward : CharacterCreationReward
    {
        private School spellSchool;
        private int xp;
        /// <summary>
        /// Maps each school to an icon name. A School value with no entry here makes CreateElement
        /// throw KeyNotFoundException, so a school must be added here before it can be rewarded.
        /// </summary>
        private static Dictionary<School, string> schoolIcons = new Dictionary<School, string>
        {
          {School.Arcane, "arcaneschool"},
          {School.Fire, "fireschool"},
          {School.Ice, "waterschool"},
          {School.Storm, "airschool"},
          {School.Earth, "earthschool"}
        };

        public SchoolXPReward(School spellSchool, int xp)
        {
            this.spellSchool = spellSchool;
            this.xp = xp;
        }

        public override void CreateElement(Transform parentElement)
        {
            var icon = schoolIcons[spellSchool];
            // The school is printed by its enum name, not a display string, so School.Storm with
            // 50 XP reads "Gained 50 Experience Points in the spell school Storm."
            var tooltip = $"Gained {xp} Experience Points in the spell school {spellSchool}.";

            UILabelData labelData = new UILabelData($"{xp} XP", icon, UITooltipData.CreateSimpleTooltip(tooltip));
            LabelElement.Create(parentElement, new EvaluateStaticValue(labelData), null, "Prefabs/Character Creation End Screen/CharacterCreationRewardLabel");
        }
    }

    public class GoldReward : CharacterCreationReward
    {
        private int gold;

        public GoldReward(int gold)
        {
            this.gold = gold;
        }

        public override void CreateElement(Transform parentElement)
        {
            // Header and tooltip both use N0, so 2500 gold shows as 2,500 followed by the gold
            // icon tag. The label icon is always the fixed name purse.
            var header = $"{gold:N0} {Tag.IconGold()}";
            var tooltip = $"You gained {gold:N0} {Tag.IconGold()} (Gold)";
            UILabelData labelData = new UILabelData(header, "purse", UITooltipData.CreateSimpleTooltip(tooltip));
            LabelElement.Create(parentElement, new EvaluateStaticValue(labelData), null, "Prefabs/Character Creation End Screen/CharacterCreationRewardLabel");
        }
    }

    public class ItemReward : CharacterCreationReward
    {
        private Item item;

        public ItemReward(Item item)
        {
            this.item = item;
        }

        public override void CreateElement(Transform parentElement)
        {
            var header = item.GetName();
            // The text always says one item, because the reward holds a single Item instance.
            var tooltip = "1 " + item.GetName() + " has been added to your inventory";
            UILabelData labelData = new UILabelData(header, item.GetIcon(), UITooltipData.CreateSimpleTooltip(tooltip));
            LabelElement.Create(parentElement, new EvaluateStaticValue(labelData), null, "Prefabs/Character Creation End Screen/CharacterCreationRewardLabel");
        }
    }

    public class UpgradeReward : CharacterCreationReward
    {
        private Buff upgrade;

        public UpgradeReward(Buff upgrade)
        {
            this.upgrade = upgrade;
        }

        public override void CreateElement(Transform parentElement)
        {
            // The buff's owner context is passed to LabelElement.Create instead of null. The
            // tooltip is the template's own tooltip rather than a simple text tooltip, so the
            // label gets both together.
            var context = upgrade.GetOwnerContext();
            var tooltip = upgrade.template.GetTooltip();
            // The header is the template name plus the stack count, so a template named Focus with
            // 3 stacks gives "Focus +3".
            UILabelData labelData = new UILabelData(upgrade.template.Name + $" +{upgrade.stacks:N0}", upgrade.template.Icon, tooltip);
            LabelElement.Create(parentElement, new EvaluateStaticValue(labelData), context, "Prefabs/Character Creation End Screen/CharacterCreationRewardLabel");
        }
    }

    public class SpellReward : CharacterCreationReward
    {
        private string spellGuid;

        public SpellReward(string spellGuid)
        {
            this.spellGuid = spellGuid;
        }

        public override void CreateElement(Transform parentElement)
        {
            // The spell is looked up by template id only when the element is built, so the reward
            // stores just the id string. The context, tooltip, name and icon all come from that
            // looked-up spell.
            var spell = Spells.GetSpellByTemplateId(spellGuid);
            var context = spell.GetOwnerContext();
            var tooltip = spell.template.GetEvaluateValue("tooltip");
            UILabelData labelData = new UILabelData(spell.template.GetName() + "", spell.template.GetIcon(), tooltip);
            LabelElement.Create(parentElement, new EvaluateStaticValue(labelData), context, "Prefabs/Character Creation End Screen/CharacterCreationRewardLabel");
        }
    }
}
