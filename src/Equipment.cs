/*
 * Builds, describes and saves wearable items, mainly armor generated from templates.
 * Armor.CreateArmor picks or takes a template and gives the armor its own child context. It
 * applies the template through SetTemplate, then rolls protection, resistances and enchantments
 * into per-stat buffs that apply while the armor is equipped. Last, it builds an id from the rolls
 * and raises the item-generated event. Equipment supplies the slot, rarity, quality, the equip
 * action and the description layout that Armor fills in. Armor saves only its template guid and
 * buff references, and it rebuilds the rest by applying the template again on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.Combat;
using Archmage.DataStructure;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class Armor : Equipment
    {
        /// <summary>
        /// Set by SetTemplate; SpecialDescription falls back to the rarity when this is null.
        /// </summary>
        public Archmage.Combat.ArmorTemplate armorTemplate;

        public override string DisplayName => GetName();

        public Armor()
        {
            this.slot = Slot.Body;
            this.quality = 0;
            // Every armor gets a context under the game's context and binds itself into it as the
            // item, blocking until that finishes. CreateArmor later replaces this context with one
            // under its own parent.
            ownerContext = Game.Instance.ownerContext.CreateChildContext("ArmorContext");
            ownerContext.Set<ValueFunctionMyItem>(this).Wait();
        }

        public async Task SetTemplate(string templateId)
        {
            armorTemplate = Archmage.Armors.GetArmorTemplate(templateId);
            await ownerContext.Set<ValueFunctionMyTemplate>(armorTemplate);
			
            // Triggers already attached to this context are disposed before the template's
            // triggers are added, so running SetTemplate again, as loading does, does not leave
            // two sets.
            TriggerManager.Dispose(ownerContext);
            TriggerManager.AddTriggersTo(armorTemplate.triggers, ownerContext);

            this.slot = armorTemplate.Slot();
            this.icon = armorTemplate.Icon();
            this.name = armorTemplate.Name();
            // Each call rolls a new gold value between the template's minimum and maximum.
            this.baseValue = Defiance.utility.RandomRange (armorTemplate.MinimumGoldValue (), armorTemplate.MaximumGoldValue ());
            // genericTerm is read after name is set, so it follows the template's name.
            this.genericTerm = GetName();
            this.canPickUp = true;
        }

        #region static

        public static void GenerateArmorByGuid(string guid)
        {
            // Uses the game's shared random source and context and puts the armor straight into
            // the player's inventory.
            var armor = Armor.CreateArmor(utility.random, guid, Game.Instance.ownerContext);

            Game.Instance.player.inventory.Add(armor);
        }

        public static Armor CreateArmor(Random random, ArmorTemplate template, Context ownerContext)
        {
            Armor armor = new Armor();

            // Replaces the context the constructor made, so the armor's context sits under the
            // caller's context.
            armor.ownerContext = ownerContext.CreateChildContext("ArmorContext");
            armor.ownerContext.Set<ValueFunctionMyItem>(armor).Wait();

            // SetTemplate should be called before accessing the context values 
            armor.SetTemplate(template.Guid()).Wait();

            var bonuses = new List<(string bonusStatName, string bonusStatDisplayname, int bonusValue)>();

            // A protection of 0 or less adds no bonus.
            int protection = template.Protection(armor.ownerContext);
            if(protection > 0)
            {
                bonuses.Add(("MaximumProtectionStat", "Protection", protection));
            }

            // A d100 roll at or below the template's chance grants the resistance, so a higher
            // chance passes more rolls; a rolled value of 0 or less still adds nothing.
            if (random.d100() <= template.PhysicalResistanceRollChance(armor.ownerContext))
            {
                var resistance = template.PhysicalResistance(armor.ownerContext);
                if (resistance > 0)
                {
                    bonuses.Add(("Physical Resistance", "Physical Resistance", resistance));
                }
            }

            if (random.d100() <= template.MagicalResistanceRollChance(armor.ownerContext))
            {
                int resistance = template.MagicalResistance(armor.ownerContext);
                if (resistance > 0)
                {
                    // Magical resistance becomes one buff that raises all five element resistances
                    // by the same value. It goes straight onto the armor instead of into bonuses,
                    // so it is not part of the id built below.
                    Buff buff = new Buff();
                    buff.durationType = DurationType.None;
                    buff.showIcon = false;
                    buff.name = "All Magic Resistance";
                    ownerContext.Set<ValueFunctionTargetWorldBuff>(buff).Wait();

                    buff.characterStatsAdjustments.Add(Combat.Stats.Find("Arcane Resistance"), resistance);
                    buff.characterStatsAdjustments.Add(Combat.Stats.Find("Earth Resistance"), resistance);
                    buff.characterStatsAdjustments.Add(Combat.Stats.Find("Fire Resistance"), resistance);
                    buff.characterStatsAdjustments.Add(Combat.Stats.Find("Ice Resistance"), resistance);
                    buff.characterStatsAdjustments.Add(Combat.Stats.Find("Storm Resistance"), resistance);

                    armor.buffModifiersAppliedWhenEquiped.Add(buff);
                }
            }

            // roll for enchantment(s)
            var enchantmentCount = template.MaximumEnhancementCount(armor.ownerContext);

            // With exactly one enchantment, a roll against the core chance decides whether it
            // comes from the core pool or the secondary pool; a count of 0 or less adds none.
            if (enchantmentCount == 1)
            {
                List<WeightedStatModifier> modifiers;
                if (random.d100() <= template.CoreEnhancementChance(armor.ownerContext))
                {
                    modifiers = template.CoreEnhancements(armor.ownerContext);
                }
                else
                {
                    modifiers = template.SecondaryEnhancements(armor.ownerContext);
                }

                StatModifier modifier = GetWeightedStatModifier(modifiers);

                // This branch uses the modifier's stat key as both the name and the display name
                // of the bonus, with no stat lookup.
                bonuses.Add((modifier.stat, modifier.stat, modifier.GetAmount(armor.ownerContext)));
            }
            else if (enchantmentCount > 1)
            {
                // With more than one enchantment, the first always comes from the core pool and
                // the rest from the secondary pool. A count of 3 gives one core roll and two
                // secondary rolls, and the same stat can be drawn more than once.
                var coreModifiers = template.CoreEnhancements(armor.ownerContext);
                var secondaryModifiers = template.SecondaryEnhancements(armor.ownerContext);


                StatModifier modifier = GetWeightedStatModifier(coreModifiers);
                var statData = Combat.Stats.Find(modifier.stat);
                bonuses.Add((statData.GetName(), statData.GetDisplayName(), modifier.GetAmount(armor.ownerContext)));

                for (int i = 1; i < enchantmentCount; i++)
                {
                    modifier = GetWeightedStatModifier(secondaryModifiers);
                    statData = Combat.Stats.Find(modifier.stat);
                    bonuses.Add((statData.GetName(), statData.GetDisplayName(), modifier.GetAmount(armor.ownerContext)));
                }
            }

            foreach (var bonus in bonuses)
            {
                // Each bonus becomes its own buff, added in the order it was rolled.
                armor.AddStatBuffToArmor(bonus.bonusStatName, bonus.bonusStatDisplayname, bonus.bonusValue);
            }

            // The id lists the template guid, material, quality and every bonus as name:value
            // joined by a pipe, so two armors from the same template with the same rolls get the
            // same id.
            armor.id =
                $"Armor_{template.Guid()}_{template.Material()}_{template.Quality()}_{String.Join("|", bonuses.Select(x =>$"{x.bonusStatName}:{x.bonusValue}"))}";

            // Generation ends by dispatching the item-generated event and blocking until the
            // dispatch completes.
            armor.OnItemGenerated().Wait();

            return armor;
        }

        public static Armor CreateArmor(Random random, string ArmorGeneratorTemplateGuid, Context ownerContext)
        {
            return CreateArmor(random, Archmage.Armors.GetArmorTemplate(ArmorGeneratorTemplateGuid), ownerContext);
        }

        public static Armor CreateArmor(
            Random random,
            List<Material> includedMaterials = null,
            List<Slot> includedSlots = null,
            List<string> includedQualities = null,
            Context ownerContext = null)
        {
            // A null filter list leaves that property unrestricted, which the assertion message
            // reports as any.
            var sourceList = Armors.Query(includedMaterials, includedSlots, includedQualities);

            DLogger.Assert(sourceList.Count > 0, () => $"Found no armor templates for the given query - materials:{includedMaterials?.ToStringList(", ") ?? "any"} slots:{includedSlots?.ToStringList(", ") ?? "any"} qualities:{includedQualities?.ToStringList(", ") ?? "any"}");

            var weights = sourceList.Select(t => t.SelectionWeight()).ToList();
            // Picks one template, using each template's SelectionWeight as its weight.
            var choice = utility.ChooseWeightedCustom(random, sourceList, weights);

            // With no caller context, the armor's context goes under the game's context.
            return CreateArmor(random, choice, ownerContext ?? Game.Instance.ownerContext);
        }

        public static Armor CreateArmor(Random random, Material type, Slot slot, int skill)
        {
            // A d100 roll of exactly 100 ignores the requested material and slot and returns one
            // of the unique armors instead.
            if(random.d100() == 100)
            {
                return CreateUniqueArmor(random);
            }

            // The quality roll uses utility.d10 instead of the passed random. A roll above 8 draws
            // from the masterwork qualities and anything else from the basic ones.
            int rand = utility.d10();

            return CreateArmor(random, new List<Material>(){type}, new List<Slot>(){slot}, rand > 8 ? MasterworkQualities : BasicQualities);
        }

        public static Armor CreateUniqueArmor(Random random)
        {
            List<Armor> choicesList = new List<Armor>();

            // All three unique armors are fully generated, each with its own rolls, before one is
            // chosen; the other two are thrown away.
            choicesList.Add(Armor.CreateDrinkingCap(random));
            choicesList.Add(Armor.CreateGirdleOfGrinding(random));
            choicesList.Add(Armor.CreateBootsOfEscaping(random));


            return Defiance.utility.ChooseOne(random, choicesList);
        }

        public static Armor CreateArmorRandom(Random random, Slot slot, int skill)
        {
            return CreateArmor(random, null, new List<Slot>() { slot });
        }

        public static Armor CreateArmorRandom(Random random, int skill)
        {
            return CreateArmor(random);
        }

        public static Armor CreateBasicArmorRandom(Random random)
        {
            return CreateArmor(random, null, null, BasicQualities);
        }

        public static Armor CreateBasicArmorRandom(Random random, Material material, Slot slot)
        {
            return CreateArmor(random, new List<Material>(){material}, new List<Slot>(){slot}, BasicQualities);
        }

        public static Armor CreateMasterworkArmorRandom(Random random, int skill)
        {
            return CreateArmor(random, null, null, MasterworkQualities);
        }

        public static Armor CreateMasterworkArmorRandom(Random random, Material material, Slot slot, int skill)
        {
            return CreateArmor(random, new List<Material>() { material }, new List<Slot>() { slot }, MasterworkQualities);
        }

        public static Armor CreateDrinkingCap(Random random)
        {
            // The unique item starts as a random masterwork leather head piece, keeps its rolled
            // bonuses, and then gains the named stat on top.
            Armor armor = CreateMasterworkArmorRandom(random, Material.Leather, Slot.Head, 50);

            armor.name = "Drinking Cap";
            var stat = Combat.Stats.Find("ResistanceAlcoholStat");
            armor.AddStatBuffToArmor(stat.GetName(), stat.GetDisplayName(), 50);

            // genericTerm is refreshed after the rename so it follows the new name.
            armor.genericTerm = armor.GetName();

            // The id built from the rolls in CreateArmor is replaced with the next game id.
            armor.id = Game.Instance.GetNextId().ToString();

            return armor;
        }

        public static Armor CreateGirdleOfGrinding(Random random)
        {
            Armor armor = CreateMasterworkArmorRandom(random, Material.Leather, Slot.Body, 50);

            armor.name = "Girdle of Grinding";
            var stat = Combat.Stats.Find("GrindingStat");
            armor.AddStatBuffToArmor(stat.GetName(), stat.GetDisplayName(), 33);

            armor.genericTerm = armor.GetName();

            armor.id = Game.Instance.GetNextId().ToString();

            return armor;
        }

        public static Armor CreateBootsOfEscaping(Random random)
        {
            Armor armor = CreateMasterworkArmorRandom(random, Material.Leather, Slot.Feet, 50);

            armor.name = "Boots of Escaping";
            var stat = Combat.Stats.Find("RunStat");
            armor.AddStatBuffToArmor(stat.GetName(), stat.GetDisplayName(), 50);

            armor.genericTerm = armor.GetName();

            armor.id = Game.Instance.GetNextId().ToString();

            return armor;
        }

        public static StatModifier GetWeightedStatModifier(List<WeightedStatModifier> modifiers)
        {
            // Walks the weights as a running total. With weights 2, 3 and 5 the total is 10: a
            // roll up to 2 returns the first modifier, up to 5 the second and up to 10 the third.
            int totlalWeight = 0;
            foreach (WeightedStatModifier modifier in modifiers)
            {
                totlalWeight += modifier.weight;
            }

            int weight = Defiance.utility.RandomRange(0, totlalWeight);

            totlalWeight = 0;
            foreach (WeightedStatModifier modifier in modifiers)
            {
                totlalWeight += modifier.weight;
                if (weight <= totlalWeight)
                {
                    return modifier.modifier;
                }
            }

            // Reached only when no running total reaches the roll, for example with an empty list.
            return null;
        }
        #endregion

        private void AddStatBuffToArmor(string statName, string displayName, int value)
        {
            // Each stat bonus is its own permanent buff with no icon, named with the display name
            // that the menu description shows.
            Buff buff = new Buff();
            buff.durationType = DurationType.None;
            buff.showIcon = false;
            buff.name = displayName;
            ownerContext.Set<ValueFunctionTargetWorldBuff>(buff).Wait();

            var stat = Combat.Stats.Find(statName);
            if(stat == null)
            {
                // An unknown stat is logged, but the buff is still added with no adjustments, and
                // the menu description skips it.
                DLogger.Error("Couldn't find stat for armor: " + statName);
            }
            else
            {
                buff.characterStatsAdjustments.Add(stat, value);
            }

            buffModifiersAppliedWhenEquiped.Add(buff);
        }

        #region description

        protected override string SpecialDescription()
        {
            // Reads as quality, material, slot and the word Equipment; with no template the
            // quality part becomes Unknown followed by the rarity in parentheses.
            return string.Format("{0} {1}{2} Equipment", armorTemplate?.Quality() ?? $"Unknown ({this.rarity})",
                                 $"{armorTemplate?.Material()} " ?? (this.material == Material.Other ? "" : $"{this.material} "),
                                 slot.ToString());
        }

        private string GenerateDescriptionWithSeperator(string seperator)
        {
            string description = "";
            int count = 0;
            foreach (Buff statModifier in this.buffModifiersAppliedWhenEquiped)
            {
                // count rises for every buff, including skipped ones, so if the first buff has no
                // adjustments the next entry still gets a leading separator.
                string pipe = count > 0 ? seperator : "";
                if(statModifier.characterStatsAdjustments.Count > 0)
                {
                    // Only the first adjustment's value is shown; for the five-part magic
                    // resistance buff that is the shared value.
                    description += Tag.Field(pipe + statModifier.name + ": ") + statModifier.characterStatsAdjustments.First().Value.ToString();
                }

                count++;
            }

            return description;
        }

        protected override string SpecialMenuDescription()
        {
            return GenerateDescriptionWithSeperator("\n");
        }

        protected override string SpecialMenuDescriptionPiped()
        {
            return GenerateDescriptionWithSeperator(" | ");
        }

        protected override void RebuildMenuDescription(Item.ItemDescriptionBuilder builder)
        {
            builder
            .HelpText()
            .ItemSpecificPreferBriefPiped();
        }
        #endregion

        public override int GetGoldValue()
        {
            // The value is the one rolled in SetTemplate, so it stays fixed until SetTemplate runs
            // again.
            return baseValue;
        }

        #region data

        public override UInt64 CreateDataRow ()
        {
            // An armor already in visitedObjects is not saved twice; the id of its earlier row is
            // returned.
            if(GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new ArmorDataRow();

            GameSaveSystem.SaveRow(row, this);
            row.SetBaseItemRow(this);

            return row.id;
        }

        public override void FillReference (Defiance.SaveSystem.BaseDataRow row)
        {
            // Base references are resolved first, and then the saved buff ids are turned back into
            // this armor's buff objects.
            base.FillReference (row);

            var armorRow = (row as ArmorDataRow);

            this.buffModifiersAppliedWhenEquiped.ToReferencedObject(armorRow.buffModifiersAppliedWhenEquiped);
        }

        public class ArmorDataRow : EquipmentDataRow
        {
            public string templateID;

            public List<UInt64> buffModifiersAppliedWhenEquiped = new List<ulong>();

            public ArmorDataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(Archmage.Armor.ArmorDataRow).ToString ();
            }

            public override ISaveable Extract()
            {
                Armor armor = new Armor ();
                SetBaseItem (armor);

                return armor;
            }

            /// <summary>
            /// The template is reapplied on load, which rerolls the gold value (it is not saved) and
            /// rebuilds the icon and triggers; the saved name and generic term are kept.
            /// </summary>
            protected override void SetBaseItem(Item item)
            {
                base.SetBaseItem (item);

                var armor = item as Archmage.Armor;
                // The name and generic term are captured before SetTemplate overwrites them, so a
                // renamed unique piece such as the Drinking Cap keeps its own name and not the
                // template's.
                var savedName = armor.name;
                var savedGenericTerm = armor.genericTerm;
                armor.SetTemplate(templateID).Wait();
                armor.name = savedName;
                armor.genericTerm = savedGenericTerm;
            }

            public override void SetBaseItemRow(Item item)
            {
                base.SetBaseItemRow (item);

                Archmage.Armor armor = item as Archmage.Armor;

                // Buffs are stored as save ids and resolved back into objects in FillReference.
                this.buffModifiersAppliedWhenEquiped.ToID(armor.buffModifiersAppliedWhenEquiped);

                // Only the template guid is saved; the gold value, icon and triggers derived from
                // it are rebuilt by SetTemplate on load.
                this.templateID = armor.armorTemplate.Guid();
            }
        }
        #endregion
    }

    public class Equipment : Item
    {
        public Rarity rarity;

        [DesignAttribute]
        public Slot slot;

        [DesignAttribute]
        public bool twoHanded;

        /// <summary>
        /// A new list is built on every access, so a caller that changes the returned list does not
        /// affect later calls.
        /// </summary>
        protected static List<string> BasicQualities { get { return new List<string>() { "Rough", "Common" }; } }
        protected static List<string> MasterworkQualities { get { return new List<string>() { "Excellent", "Superior", "Flawless" }; } }

        #region generation

        public bool HasQuality => quality > 0;
        /// <summary>
        /// A quality of 5 or more counts as masterwork, which adds the Masterwork! prefix to the
        /// brief texts.
        /// </summary>
        public bool Masterwork => quality >= 5;

        #endregion

        public List<Buff> buffModifiersAppliedWhenEquiped = new List<Buff>();
        public AcquireAction AcquireAction = AcquireAction.None;

        public Equipment()
        {
            this.unique = true;

            this.slot = Slot.Head;
            twoHanded = false;
            this.rarity = Rarity.Common;
            this.quality = 0;
        }

        protected override void UseInternal(Random random = null)
        {
            // Using equipment passes it to the player's Equip; UseDescription labels the action
            // Unequip when this exact item is already worn.
            Game.Instance.player.Equip(this);
        }

        public override string UseDescription()
        {
            if(Game.Instance.player.EquipmentManager.DoesHaveSpecificEquipped(this))
            {
                return "Unequip";
            }
            else
            {
                return "Equip";
            }
        }

        public virtual bool CanEquip(Slot slot, bool inRightHandedSlot)
        {
            // The base rule compares slots only; overrides can also take inRightHandedSlot into
            // account.
            if(this.slot == slot)
            {
                return true;
            }

            return false;
        }

        public async Task OnItemGenerated()
        {
            await Archmage.Combat.EventItemGenerated.Dispatch(this);
        }

        protected override void RefreshDescriptionState() {
            this.itemSpecificText = SpecialDescription();
            // Both brief texts put the masterwork prefix, formatted with the item's rarity, in
            // front of the menu description.
            this.itemSpecificBriefText = (Masterwork ? Tag.Rarity("Masterwork! ", rarity) : "") + SpecialMenuDescription();
            this.itemSpecificBriefTextPiped = (Masterwork ? Tag.Rarity("Masterwork! ", rarity) : "") + SpecialMenuDescriptionPiped();
        }

        protected override void RebuildDescription(Item.ItemDescriptionBuilder builder)
        {
            // Sections appear in this order: a title formatted by rarity, help text, stat buffs
            // one per line, item-specific text, value and creator, then flavor text after two line
            // breaks.
            builder
            .TitleFormattedRarity(this.rarity)
            .Newline(1)
            .HelpText()
            .StatBuffs("\n")
            .ItemSpecific()
            .Newline(1)
            .MonetaryValue()
            .Creator()
            .PreNewline(2)
            .FlavorText();
        }

        protected virtual string SpecialDescription()
        {
            return "";
        }

        protected virtual string SpecialMenuDescription()
        {
            // By default the menu texts repeat SpecialDescription; Armor overrides both with its
            // list of buffs.
            return this.SpecialDescription();
        }

        protected virtual string SpecialMenuDescriptionPiped()
        {
            return this.SpecialDescription();
        }

        #region data

        public override UInt64 CreateDataRow ()
        {
            if(GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new EquipmentDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseItemRow(this);

            return row.id;
        }

        public class EquipmentDataRow : ItemDataRow
        {
            /// <summary>
            /// Enums are stored as ints and cast back in SetBaseItem, so reordering the Slot or
            /// Rarity members would change what old saves load as.
            /// </summary>
            public int slot;

            public int rarity;

            public int damageReduction;

            public bool twoHanded;

            public EquipmentDataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(Archmage.Equipment.EquipmentDataRow).ToString ();
            }

            public override ISaveable Extract()
            {
                // Extract builds a plain Equipment, so subclasses with extra fields, like Armor,
                // need their own row type.
                Equipment equipment = new Equipment ();
                SetBaseItem (equipment);

                return equipment;
            }

            public override void SetBaseItemRow(Item item)
            {
                base.SetBaseItemRow (item);

                var equipment = item as Archmage.Equipment;
                this.slot = (int)equipment.slot;
                this.rarity = (int)equipment.rarity;
                this.twoHanded = equipment.twoHanded;
            }

            protected override void SetBaseItem(Item item)
            {
                base.SetBaseItem (item);

                (item as Archmage.Equipment).slot = (Slot)this.slot;
                (item as Archmage.Equipment).rarity = (Rarity)this.rarity;
                (item as Archmage.Equipment).twoHanded = this.twoHanded;
            }
        }
        #endregion
    }
}
