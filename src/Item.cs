/*
 * Defines the base game item. Each instance registers itself with the Items registry when
 * constructed and gets its own owner context. Its stats come from an older ItemTemplate, a
 * NewItemTemplate whose values are read through that context, or both. The factory methods decide
 * which template kind backs an id, and TempOverrideItemValuesWithDataDirectly copies the template
 * data onto fields and registers the new template's triggers; Destroy and Dispose undo the
 * registration. Use runs the availability check, dispatches the used-item event, runs the subclass
 * effect, then either consumes the item into player buffs or rolls for breakage. A nested builder
 * assembles description text, and a nested data row with CreateDataRow and FillReference saves and
 * restores items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Archmage.Combat;
using Defiance;
using Defiance.SaveSystem;
using Newtonsoft.Json;
using UnityEngine;
using Archmage.DataStructure;
using Archmage.ItemSystem;
using Archmage.Legacy;

namespace Archmage
{
    /// <summary>
    /// Base for all items. Subclasses change behaviour through the virtual hooks (Init,
    /// UseInternal, CanUseNow, UponUnableToUse, GetLegacyStatId, the description steps and
    /// GetGoldValueAdditional) rather than through Use or the constructor.
    /// </summary>
    public class Item : InstanceVariables, ISaveable
    {
        /// <summary>
        /// Replaced by template loading: either "stack-id-" plus the old template's id, or the new
        /// template's "id" value, which can be null.
        /// </summary>
        [Design] public string id;
        public int quality;
        public string origin;
        public string creator;
        public string location;
        public Inventory inventory;
        /// <summary>
        /// TryBreak rolls against this value through Roll. Descriptions print it with a "%" suffix
        /// and mention it only when it is above zero.
        /// </summary>
        [Design] public float breakChance = 0f;
        [Design] public int APCost = 3;
        /// <summary>
        /// Starting point for GetGoldValue when no old template cost applies. A negative total
        /// there is clamped to zero.
        /// </summary>
        [Design] public int baseValue = -1;
        /// <summary>
        /// Set by Break. Once true, TryBreak returns without rolling.
        /// </summary>
        public bool broken = false;
        public float useEffect = 0;
        public WorldDate createdDate;
        public WorldDate acquiredDate;
        public int skillRequired = 0;
        public int knownSkillRequired;
        /// <summary>
        /// Buffs carried by the item. Use moves them to the player when the item is consumable,
        /// ApplyTo moves them to another item, and the save row stores the manager by row id.
        /// </summary>
        public BuffManager buffManager = new BuffManager();
        /// <summary>
        /// Rolled at construction from legacy stat data for non-equipment items with a legacy stat
        /// id. Descriptions show it only when it is nonzero.
        /// </summary>
        public int legacy = 0;
        public int prestige = 0;
        /// <summary>
        /// Fragments provided by subclasses. The builder falls back from the brief and piped forms
        /// to this full text when those have no content.
        /// </summary>
        protected string itemSpecificText;
        protected string itemSpecificBriefText;
        protected string itemSpecificBriefTextPiped;

        /// <summary>
        /// Static, so subscribers hear about every item. Only OnUse raises it; Use does not.
        /// </summary>
        public static event System.Action<Item> Used;

        /// <summary>
        /// Raised only by OnEquippedUse.
        /// </summary>
        public static event Action<Item> EquippedUsed;

        [Design] public string name;
        [Design] public string GenerationTemplateGuid;
        [Design] public string genericTerm;
        /// <summary>
        /// Zero means the item never expires. IsExpired and ExpiresInHours count this many hours
        /// from createdDate.
        /// </summary>
        [Design] public int lifetimeHours = 0;
        [Design] public bool canUseInEncounter = false;
        [Design] public int weight = 0;
        [Design] public float durationOfEffect = 0f;
        [Design] public string unit;
        /// <summary>
        /// The builder's MonetaryValue shows this only when it is positive and differs from the
        /// current gold value.
        /// </summary>
        public int purchasePrice = 0;
        [Design] public string helpText;
        [Design] public string flavorText;
        /// <summary>
        /// Resolved from containsType by prefixing the namespace. It is only assigned when
        /// containsType is not Null.
        /// </summary>
        public Type contains = null;
        [Design] public ArchmageType containsType = ArchmageType.Null;
        public bool unique = false;
        [Design] public bool useOnClick = false;
        /// <summary>
        /// When true, Use hands the item's buffs to the player and destroys the item instead of
        /// rolling for breakage.
        /// </summary>
        [Design] public bool canConsume = false;
        [Design] public bool canEquip = false;
        [Design] public List<ItemTag> tags = new List<ItemTag>();
        [Design] public StorageType storageType;
        [Design] public string useSoundEffect;
        [Design] public AcquireAction acquireAction;
        [Design] public ProcessAction processAction;
        [Design] public bool canPickUp;
        /// <summary>
        /// Break destroys the item only when this is true and the item sits in an inventory.
        /// </summary>
        [Design] public bool removeOnBroken = true;
        [Design] public string icon;
        [Design] public int baseFoodstuffs = 0;
        [Design] public Material material;

        /// <summary>
        /// Older template. The name, icon, flavor and help getters fall back to it when the
        /// matching field is null, and GetGoldValue uses its Cost.
        /// </summary>
        public ItemTemplate template;
        /// <summary>
        /// Newer template whose values are evaluated against ownerContext. It is null when the id
        /// lookup finds nothing, and the new-template branch of the override is then skipped.
        /// </summary>
        public NewItemTemplate newItemTemplate;

        /// <summary>
        /// Holds this item under ValueFunctionMyItem and, once loaded, its new template under
        /// ValueFunctionMyTemplate. Template values and triggers are resolved against it.
        /// </summary>
        public DataStructure.Context ownerContext;

        /// <summary>
        /// Records which template's triggers were last added to ownerContext, so overrides repeated
        /// with the same template do not add them again. Dispose clears it.
        /// </summary>
        private NewItemTemplate triggersTemplate;

        /// <summary>
        /// Registration with Items happens first, so every instance, including ones built only to
        /// be filled from a save, is in the registry until Dispose. While the application is
        /// loading, createdDate and Init are skipped; the save data supplies the date later through
        /// FillReference.
        /// </summary>
        public Item() // Default constructor for item
        {
            Items.AddItem(this);
            template = Items.DefaultTemplate;
            id = "NONE";
            name = "NONE";
            quality = 50;
            genericTerm = "item";
            unique = false;
            knownSkillRequired = 1;
            prestige = 0;
            itemSpecificText = "";

            ownerContext = new Context(null, name);
            // Wait blocks until the asynchronous Set finishes, so template values read right
            // afterwards can already resolve this item from the context.
            ownerContext.Set<ValueFunctionMyItem>(this).Wait();

            // Equipment subclasses skip both the type-name template lookup and the legacy roll in
            // this constructor.
            if (this is not Equipment)
            {
                // The runtime type name serves as the template id, so a Fish instance looks up the
                // template "Fish".
                var directTemplateId = GetType().Name;
                LoadNewItemTemplate(directTemplateId);
                LoadLegacyStats();
            }

            if (ApplicationMaster.isLoading)
            {
                return;
            }

            // Without a running game clock createdDate stays null, and GetCreator then leaves out
            // the date.
            if (Game.Instance?.Now != null)
            {
                createdDate = Game.Instance.Now;
            }

            Init();
        }

        /// <summary>
        /// Combat usability depends only on whether the new template defines combatButtonTriggers.
        /// Items without a new template give false.
        /// </summary>
        public bool IsUsableInCombat() => this.newItemTemplate?.HasValue("combatButtonTriggers") ?? false;

        public virtual string DisplayName => GetName();

        /// <summary>
        /// Tries an old template first. Only when none exists does it try a new-style template,
        /// passing along the type in the Archmage namespace named by the id. For example, an id
        /// that has an old template yields a plain Item, never a subclass. Every path ends with one
        /// more override pass before the item is returned.
        /// </summary>
        public static Item CreateByTemplateId(string id)
        {
            Item item = null;
            var templateId = Items.TryGetItemTemplate(id);
            if (templateId != null)
            {
                item = new Item();
                item.template = templateId;
            }
            else
            {
                // Type.GetType returns null when no type with that name is found, and
                // CreateByNewTemplateId then uses Item.
                var type = Type.GetType("Archmage." + id);

                item = CreateByNewTemplateId(id, type);
            // This is reached when there is no new-style template for the id; a bare instance of
            // the resolved type, or a plain Item if none was resolved, is made with the default template.
            if (item == null)
            {
                item = Activator.CreateInstance(type ?? typeof(Item)) as Item;
                item.template = Items.DefaultTemplate;
            }
                
            }

            // On the old-template path this is the pass that applies the template's id, usability
            // flags and buffs, because the constructor ran with the default template. On the
            // new-template path it repeats the work of LoadNewItemTemplate, and triggersTemplate
            // keeps the triggers from being added twice.
            item.TempOverrideItemValuesWithDataDirectly();
            return item;
        }

        /// <summary>
        /// Returns null when no new-style template exists for the id; CreateByTemplateId treats
        /// that as its cue to fall back. Armor and weapon templates with the same id take priority
        /// and are built by their own factories against the game's owner context. Otherwise an
        /// instance of the given type, or of Item, loads the template and gets the default old
        /// template.
        /// </summary>
        public static Item CreateByNewTemplateId(string id, System.Type type = null)
        {
            if(type == null) type = typeof(Item);

            NewItemTemplate newEquipItemTemplate = Items.TryGetNewItemTemplate(id);
            if(newEquipItemTemplate == null) return null;

            ArmorTemplate armorTemplate = Armors.TryGetArmorTemplate(id);
            if(armorTemplate != null)
            {
                return Armor.CreateArmor(Defiance.utility.random, armorTemplate, Game.Instance.ownerContext);
            }

            WeaponTemplate weaponTemplate = Weapons.TryGetWeaponTemplate(id);
            if(weaponTemplate != null)
            {
                return Weapon.CreateWeapon(weaponTemplate, Game.Instance.ownerContext);
            }

            Item item = Activator.CreateInstance(type) as Item;
            item.LoadNewItemTemplate(id);
            // The default old template gives the name and text getters something to fall back to
            // when the new template leaves a field null.
            item.template = Items.DefaultTemplate;
            return item;
        }

        /// <summary>
        /// Copies template data onto fields, old template first and new template second, so where
        /// both are present the new template's values win for the fields both set. Each
        /// new-template read supplies its own default, which applies when the template lacks the
        /// key. The method can run several times on one item: the constructor, LoadNewItemTemplate,
        /// the factories and save loading all call it.
        /// </summary>
        public virtual void TempOverrideItemValuesWithDataDirectly()
        {
            if(template?.Id != null)
            {
                // For these two ids the old-template pass changes no field, and GetGoldValue
                // likewise ignores their cost.
                if (template.Id == "1" || template.Id == "2")
                {
                    return;
                }
                // Clearing name, help and flavor text makes the getters fall back to the old
                // template's own text.
                name = null;
                helpText = null;
                flavorText = null;
                baseValue = -1;
                // For example, template id 12 gives the id "stack-id-12".
                id = "stack-id-" + template.Id;
                canConsume = template.IsUsableOnSelf;
                useOnClick = template.IsUsableOnSelf;
                if (template.BuffIds != null ) 
                {
                    
                    foreach(var buffId in template.BuffIds)
                    {
                        Buff buff = Buff.CreateFromTemplateId(buffId);
                        buffManager.AddBuff(buff, false);
                    }
                }
            }

            if(newItemTemplate?.id != null)
            {
                id = newItemTemplate.GetInstanceValueOrDefault("id", (string)null, ownerContext);
                breakChance = newItemTemplate.GetInstanceValueOrDefault("breakChance", 0f, ownerContext);
                name = newItemTemplate.GetInstanceValueOrDefault("name", "ERROR", ownerContext);
                genericTerm = newItemTemplate.GetInstanceValueOrDefault("genericTerm", (string)null, ownerContext);
                APCost = newItemTemplate.GetInstanceValueOrDefault("APCost", 0, ownerContext);
                lifetimeHours = newItemTemplate.GetInstanceValueOrDefault("lifetimeInHours", 0, ownerContext);
                canUseInEncounter = newItemTemplate.GetInstanceValueOrDefault("canUseInEncounter", false, ownerContext);
                // A missing weight becomes 1 here rather than the field's initial 0. ThrowText
                // reports this number as damage.
                weight = newItemTemplate.GetInstanceValueOrDefault("weight", 1, ownerContext);
                durationOfEffect = newItemTemplate.GetInstanceValueOrDefault("durationOfEffect", 0f, ownerContext);
                // A missing baseValue becomes 0 here rather than the field's initial -1, so
                // GetGoldValue then starts from 0.
                baseValue = newItemTemplate.GetInstanceValueOrDefault("baseValue", 0, ownerContext);
                unit = newItemTemplate.GetInstanceValueOrDefault("unit", "instance", ownerContext);
                helpText = newItemTemplate.GetInstanceValueOrDefault("helpText", "ERROR", ownerContext);
                flavorText = newItemTemplate.GetInstanceValueOrDefault("flavorText", "ERROR", ownerContext);
                containsType = newItemTemplate.GetInstanceValueOrDefault("containsType", ArchmageType.Null, ownerContext);
                if(containsType != ArchmageType.Null)
                {
                    // The enum's name is joined to the Archmage namespace and resolved with
                    // Type.GetType, which gives null when no matching type is found.
                    var newType = Type.GetType(string.Format("Archmage.{0}", containsType));
                    contains = newType;
                }
                useOnClick = newItemTemplate.GetInstanceValueOrDefault("useOnClick", false, ownerContext);
                canConsume = newItemTemplate.GetInstanceValueOrDefault("canConsume", false, ownerContext);
                canEquip = newItemTemplate.GetInstanceValueOrDefault("canEquip", false, ownerContext);
                // When tags are present the list is replaced, not merged, and each string is
                // converted with ToEnum. When they are absent, the existing tags stay.
                var itemTags = newItemTemplate.GetInstanceValueOrDefault<List<string>>("tags", null, ownerContext);
                if(itemTags != null)
                {
                    tags = new List<ItemTag>();
                    foreach(var stringTag in itemTags)
                    {
                        var enumTag = stringTag.ToEnum<ItemTag>();
                        tags.Add(enumTag);
                    }
                }
                // String defaults go through ToEnum, so "General", "Hunt", "Butcher" and "Other"
                // are the values used when the template has no entry for these keys.
                storageType = newItemTemplate.GetInstanceValueOrDefault("storageType", "General", ownerContext).ToEnum<StorageType>();
                useSoundEffect = newItemTemplate.GetInstanceValueOrDefault("useSoundEffect", "", ownerContext);
                acquireAction = newItemTemplate.GetInstanceValueOrDefault("acquireAction", "Hunt", ownerContext).ToEnum<AcquireAction>();
                processAction = newItemTemplate.GetInstanceValueOrDefault("processAction", "Butcher", ownerContext).ToEnum<ProcessAction>();
                canPickUp = newItemTemplate.GetInstanceValueOrDefault("canPickUp", true, ownerContext);
                icon = newItemTemplate.GetInstanceValueOrDefault("icon", "fireschool", ownerContext);
                baseFoodstuffs = newItemTemplate.GetInstanceValueOrDefault("baseFoodstuff", 0, ownerContext);
                removeOnBroken = newItemTemplate.GetInstanceValueOrDefault("removeOnBroken", true, ownerContext);
                material = newItemTemplate.GetInstanceValueOrDefault("material", "Other", ownerContext).ToEnum<Material>();
                // Triggers are registered on the owner context, and Dispose releases them. They
                // are added once per template.
                ownerContext.Set<ValueFunctionMyTemplate>(newItemTemplate).Wait();
                if (triggersTemplate != newItemTemplate)
                {
                    triggersTemplate = newItemTemplate;
                    TriggerManager.AddTriggersTo(newItemTemplate.triggers, ownerContext);
                }
            }
        }

        
        /// <summary>
        /// The item's own name wins. A null name falls through to the old template's name, which
        /// the old-template override arranges by clearing it.
        /// </summary>
        public string GetName()
        {
            return name ?? template.Name;
        }

        public string GetIcon()
        {
            return icon ?? template.Icon;
        }

        public string GetFlavorText()
        {
            return flavorText ?? template.FlavorText;
        }

        public string GetHelpText()
        {
            return helpText ?? template.HelpText;
        }

        protected virtual string GetDesignDataName()
        {
            return null;
        }

        /// <summary>
        /// A lookup miss leaves newItemTemplate null, so the override skips the new-template branch
        /// and the fields keep their earlier values.
        /// </summary>
        protected void LoadNewItemTemplate(string newItemTemplateGuid)
        {
            newItemTemplate = Items.TryGetNewItemTemplate(newItemTemplateGuid);
            TempOverrideItemValuesWithDataDirectly();
            // Guarantees a non-null tag list. GetItemTags additionally reports None for an empty
            // one.
            if(tags == null) tags = new List<ItemTag>(){ItemTag.None};
        }

        /// <summary>
        /// Subclasses opt in by returning an id from GetLegacyStatId. A blank id, or an id with no
        /// stat data, leaves legacy and prestige as they were. Otherwise each value is drawn from
        /// its own min–max range using the shared random source.
        /// </summary>
        private void LoadLegacyStats()
        {
            var legacyStatsId = GetLegacyStatId();
            if(string.IsNullOrWhiteSpace(legacyStatsId)) return;

            ItemLegacyStatData stats = ItemLegacyStatProvider.GetLegacyStatData(legacyStatsId);
            if(stats == null) return;

            Range ranLegacy = new Range(stats.minLegacy, stats.maxLegacy);
            Range ranPrestige = new Range(stats.minPrestige, stats.maxPrestige);

            legacy = ranLegacy.GetRandomInt(Defiance.utility.random);
            prestige = ranPrestige.GetRandomInt(Defiance.utility.random);
        }

        /// <summary>
        /// Blank by default, which makes LoadLegacyStats return straight away.
        /// </summary>
        protected virtual string GetLegacyStatId()
        {
            return "";
        }

        /// <summary>
        /// Runs at the end of construction, after template and legacy loading, and only when a save
        /// is not being loaded.
        /// </summary>
        public virtual void Init()
        {
        }

        /// <summary>
        /// Maps a category to a representative new item. Most categories construct a fixed
        /// subclass, while Boat, Book and Equipment go through factories. Categories that are not
        /// listed, such as None, return null.
        /// </summary>
        public static Item CreateGenericItem(ItemTag category) {
            if(category == ItemTag.Ale) return new BottleAle();
            if(category == ItemTag.Armor) return new Armor();
            if(category == ItemTag.Art) return new Art();
            if(category == ItemTag.Boat) return Boat.CreateRandomBoat();
            if(category == ItemTag.Book) return Book.BookFactory(Defiance.utility.random);
            if(category == ItemTag.Clothing) return new Clothing();
            // Goes through a new-template id, so the result is null if that template is not
            // registered.
            if(category == ItemTag.Equipment) return CreateByNewTemplateId("PlateChestArmor_Common");
            if(category == ItemTag.Fish) return new Fish();
            if(category == ItemTag.Flower) return new Rose();
            if(category == ItemTag.Food) return new Foodstuff();
            if(category == ItemTag.Furniture) return new Furniture();
            if(category == ItemTag.Grain) return new Grains();
            if(category == ItemTag.Gear) return new Bandage();
            if(category == ItemTag.Herb) return new Herbs();
            if(category == ItemTag.Jewelry) return new Jewelry();
            if(category == ItemTag.Livestock) return new Livestock();
            if(category == ItemTag.Metal) return new Metal();
            if(category == ItemTag.Paper) return new Paper();
            if(category == ItemTag.Potion) return new Potion();
            if(category == ItemTag.Spirit) return new Spirits();
            if(category == ItemTag.Stone) return new Stone();
            if(category == ItemTag.Textile) return new Textiles();
            if(category == ItemTag.Tool) return new Tools();
            if(category == ItemTag.Weapon) return new Weapon();
            if(category == ItemTag.Wine) return new Wine();
            if(category == ItemTag.Wood) return new Wood();
            return null;
        }

        /// <summary>
        /// Expiry is createdDate plus lifetimeHours, compared strictly: at exactly that moment the
        /// item is not yet expired. A zero lifetime returns false before any date arithmetic.
        /// </summary>
        public virtual bool IsExpired()
        {
            if (lifetimeHours == 0) return false;
            WorldDate expiresDate = new WorldDate(createdDate);
            expiresDate.AddHours(lifetimeHours);
            if(Game.Instance.Now > expiresDate) return true;
            return false;
        }

        /// <summary>
        /// A zero lifetime returns 999 without computing a date. Otherwise the result is fractional
        /// hours.
        /// </summary>
        public virtual float ExpiresInHours()
        {
            if(lifetimeHours == 0) return 999;
            WorldDate expiresDate = new WorldDate(createdDate);
            expiresDate.AddHours(lifetimeHours);
            // The sign follows expiry minus now. For example, 10 hours after creation with a 24
            // hour lifetime gives 14.
            return (expiresDate - Game.Instance.Now).InPartialHours;
        }

        /// <summary>
        /// The scene decides which rule applies. Battles check the template's combat triggers,
        /// encounters check canUseInEncounter, and everywhere else uses useOnClick. Use does not
        /// call this; it relies on CanUseNow.
        /// </summary>
        public virtual bool IsUsable()
        {
            if (Game.Instance.sceneSetup == SceneSetup.InsideBattle) return IsUsableInCombat();
            if (Game.Instance.sceneSetup == SceneSetup.InsideEncounter) return IsUsableInEncounter();
            return useOnClick;
        }

        private bool IsUsableInEncounter()
        {
            return canUseInEncounter;
        }

        /// <summary>
        /// The list of allowed targets is kept on this item's old template as target template ids.
        /// A null target or a missing list gives false.
        /// </summary>
        public bool IsApplicableTo(Item other)
        {
            if(other == null)
            {
                return false;
            }
            if(template.ApplicableToItemIds == null)
            {
                return false;
            }
            return template.ApplicableToItemIds.Contains(other.template?.Id);
        }

        /// <summary>
        /// True only for five fixed old-template ids.
        /// </summary>
        public bool TempIsApplicableToEquipment() => template.Id == "3" || template.Id == "4" || template.Id == "7" || template.Id == "8" || template.Id == "9";

        
        /// <summary>
        /// Moves this item's buffs onto the target, then destroys this item, removing it from its
        /// inventory and the registry. The method does not call IsApplicableTo itself.
        /// </summary>
        public void ApplyTo(Item other)
        {
            this.buffManager.TransferBuffsTo(other.buffManager);
            this.Destroy();
        }

        /// <summary>
        /// The steps run in a fixed order. The availability check comes first, then the used-item
        /// event is dispatched, then the subclass effect runs, and only after that is the item
        /// consumed or given a chance to break. Because consumption destroys the item last,
        /// UseInternal still sees it in its inventory.
        /// </summary>
        public void Use()
        {
            if (!CanUseNow())
            {
                Player.Log("Player was unable to use '" + GetName() + "'.");
                UponUnableToUse();
                return;
            }
            Player.Log("Player used '" + GetName() + "'.");

            // Wait blocks the caller until the dispatch task completes.
            Archmage.Combat.EventUsedItem.Dispatch(this).Wait();

            UseInternal(null);
            
            // The inventory windows are refreshed and the encounter event is broadcast only when
            // the item is used inside an encounter.
            if (Game.Instance.sceneSetup == SceneSetup.InsideEncounter) 
            {
                InventorySystemWindow.RefreshShowingInventories();
                Messenger.Broadcast(Events.ItemWasUsedInAnEncounter);
            }

            //  Audio item use
            if(useSoundEffect != null && useSoundEffect != "")
            {
                MasterAudioObjectController.PlaySound(useSoundEffect);
            }

            // Consumables pass their buffs to the player and are destroyed without a break roll.
            // Other items roll against breakChance instead.
            if (canConsume)
            {
                buffManager.TransferBuffsTo(Game.Instance.player.buffs);
                Destroy();
            }
            else
            {
                TryBreak();
            }

            // UseItem is broadcast after consumption or breakage, so by then a destroyed item has
            // already left its inventory.
            Messenger.Broadcast(Events.UseItem);
        }

        /// <summary>
        /// An already broken item is not rolled again, so through this path Break runs at most once
        /// per item.
        /// </summary>
        public void TryBreak()
        {
            if (broken) return;
            if (breakChance.Roll())
            {
                Break();
            }
        }

        /// <summary>
        /// Walks each subfolder of a fixed folder and writes a triggers JSON file that loads one
        /// trigger by guid. It writes only where no Triggers.json exists yet and leaves existing
        /// files as they are.
        /// </summary>
        public static void ReorgFolder()
        {
            string defaultTriggersJson = "{\n\t\"triggers\": [\n\t\t{ \"loadByGuid\": \"Item_ThrowAtBattleSpot\" }\n\t]\n}";
            foreach(string d in Directory.EnumerateDirectories(@"C:\Contoso Labs\ArchmageRises\Assets\Resources\Data\ItemTemplatesOld")) {
                string triggerfilebase = $@"{d}\Triggers.json";
                if(!File.Exists(triggerfilebase)) {
                    File.WriteAllText(triggerfilebase, defaultTriggersJson);
                }
            }
        }

        /// <summary>
        /// Marks the item as broken, logs it and shows a notice. Removal happens only for
        /// removeOnBroken items held in an inventory, so a broken item outside an inventory stays
        /// registered and keeps its triggers.
        /// </summary>
        public virtual void Break()
        {
            broken = true;
            LoggerEx.Log(GetName() + " broke!");
            Game.Instance.Notice(this.DisplayName + " broke");
            if (removeOnBroken && inventory != null)
            {
                Destroy();
            }
        }

        /// <summary>
        /// Removal from the inventory comes before Dispose. An item with no inventory is only
        /// disposed.
        /// </summary>
        public void Destroy()
        {
            if(this.inventory != null)
            {
                this.inventory.Remove(this);
            }
            this.Dispose();
        }

        /// <summary>
        /// Releases the triggers on ownerContext and unregisters the item from Items. Because
        /// triggersTemplate is cleared, a later override with the same template would register its
        /// triggers again.
        /// </summary>
        public void Dispose()
        {
            TriggerManager.Dispose(this.ownerContext);
            triggersTemplate = null;
            Items.RemoveItem(this);
        }

        /// <summary>
        /// Hook for the subclass effect. Use always passes null for the random source.
        /// </summary>
        virtual protected void UseInternal(System.Random random = null)
        {
        }

        /// <summary>
        /// A subclass that returns false makes Use log the failure and call UponUnableToUse instead
        /// of using the item.
        /// </summary>
        virtual protected bool CanUseNow()
        {
            return true;
        }

        virtual protected void UponUnableToUse()
        {
        }

        /// <summary>
        /// The output list is computed before Destroy, so GrindsInto can still read the item's
        /// fields. The item is already gone from its inventory and the registry when the list is
        /// returned.
        /// </summary>
        public virtual List<Item> Grind()
        {
            MasterAudioObjectController.PlaySound("Grinder");
            var items = GrindsInto();
            Destroy();
            return items;
        }

        /// <summary>
        /// Equipment yields one new Metal, and a positive baseFoodstuffs adds Foodstuff through
        /// AddMany with that count. A non-equipment item with no foodstuffs gives an empty list.
        /// Each new item made here registers itself with Items.
        /// </summary>
        public virtual List<Item> GrindsInto()
        {
            List<Item> items = new List<Item>();
            if (this is Equipment) items.Add(new Metal());
            if (baseFoodstuffs > 0) items.AddMany(new Foodstuff(), baseFoodstuffs);
            return items;
        }

        /// <summary>
        /// Returns an empty string when the name has no content; the builder then drops the
        /// component.
        /// </summary>
        protected string GetDescriptionTitle()
        {
            if (!this.GetName().IsContent()) return "";
            return Tag.Title(this.GetName().ToTitleCase());
        }

        /// <summary>
        /// Only positive durations produce text.
        /// </summary>
        protected string GetDescriptionDurationOfEffect()
        {
            if (durationOfEffect <= 0) return "";
            return $"{Tag.Field("Duration: ")}{durationOfEffect}";
        }

        protected virtual void RefreshDescriptionState()
        {
        }

        /// <summary>
        /// Each Newline call attaches to the component before it, and PreNewline(2) puts one extra
        /// newline before the flavor text. Steps that produce empty text vanish from the output.
        /// </summary>
        protected virtual void RebuildDescription(ItemDescriptionBuilder builder)
        {
            builder
                .Title().Newline().HelpText().BreakChance().ItemSpecific().Newline().Buffs().Newline().LegacyStats().Newline()
                .MonetaryValue().ValidUsePlaces().Creator().PreNewline(2).FlavorText()
                ;
        }

        /// <summary>
        /// Menu text is only the help text plus the brief item-specific text.
        /// </summary>
        protected virtual void RebuildMenuDescription(ItemDescriptionBuilder builder) {
            builder
                .HelpText().ItemSpecificPreferBrief()
                ;
        }

        /// <summary>
        /// RefreshDescriptionState runs before a fresh builder is filled, so any state it updates
        /// is what the builder reads.
        /// </summary>
        public string GetDescription()
        {
            RefreshDescriptionState();
            ItemDescriptionBuilder builder = new ItemDescriptionBuilder(this);
            RebuildDescription(builder);
            return builder.GetDescription();
        }

        /// <summary>
        /// Weapons read from their weapon template and other items from the new template, each
        /// falling back to flavorText. An item with neither returns a fixed placeholder string.
        /// </summary>
        public string GetTemplateDescription()
        {
            if(this is Weapon weapon) {
                return weapon.weaponTemplate.GetTemplateValueOrDefault("description", flavorText);
            }
            if(newItemTemplate != null) {
                return newItemTemplate.GetTemplateValueOrDefault("description", flavorText);
            }
            return $"TEMPLATE NOT SET UP FOR PROPER USE";
        }

        public string GetMenuDescription()
        {
            RefreshDescriptionState();
            ItemDescriptionBuilder builder = new ItemDescriptionBuilder(this);
            RebuildMenuDescription(builder);
            return builder.GetDescription();
        }

        public virtual string GetEquipDescription()
        {
            return GetDescription();
        }

        /// <summary>
        /// Builds "Created on &lt;date&gt; in &lt;origin&gt; by &lt;creator&gt;", skipping null
        /// parts. With no date but an origin, the text starts with " in ". When everything is null
        /// the result is an empty string, which the builder drops.
        /// </summary>
        protected string GetCreator()
        {
            string result = "";
            if (createdDate != null)
                result += $"Created on {createdDate.ToString()}";
            if (origin != null)
                result += " in " + origin;
            if (creator != null)
                result += " by " + creator;
            return result;
        }

        public virtual string UseDescription()
        {
            return "Use";
        }

        public string GetDescriptionCreation()
        {
            return GetDescription();
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so reference fields such as buffManager, tags,
        /// inventory and the templates are shared with the original. Only the context is copied,
        /// and it points at the clone. The clone is not added to Items here.
        /// </summary>
        public Item Clone()
        {
            Item clone = (Item)this.MemberwiseClone();
            clone.ownerContext = this.GetOwnerContext().Clone();
            clone.ownerContext.Set<ValueFunctionMyItem>(clone).Wait();
            return clone;
        }

        public override string ToString()
        {
            return GetName();
        }

        /// <summary>
        /// An old template other than the two excluded ids sets the value alone through its Cost.
        /// Otherwise the value is baseValue, plus buff values for equipment, plus any subclass
        /// additions, clamped at zero. For example, baseValue -1 with no additions gives 0.
        /// </summary>
        public virtual int GetGoldValue()
        {
            if (template?.Id != null && template.Id != "1" && template.Id != "2") return template.Cost;

            int result = this.baseValue;
            if(this is Equipment) result += this.buffManager.GetBuffValues();
            result += this.GetGoldValueAdditional();
            if (result < 0) return 0;
            return result;
        }

        protected virtual int GetGoldValueAdditional() => 0;

        /// <summary>
        /// Empty tags come back as a new list holding only None. A non-empty list is returned as
        /// the item's own list, so a caller that changes it changes the item.
        /// </summary>
        public List<ItemTag> GetItemTags()
        {
            if(tags.IsEmpty())
            {
                return new List<ItemTag>(){ItemTag.None};
            }
            return tags;
        }

        /// <summary>
        /// Wraps the item for trade lists with its name and gold value, and carries the item itself
        /// as the payload. The other constructor arguments are fixed values.
        /// </summary>
        public static implicit operator ItemOrService(Item i)
        {
            var value = i.GetGoldValue();
            return new ItemOrService(i.GetName(), "", value, 0, 50, true)
            {
                payload = i,
            };
        }

        /// <summary>
        /// Gives the raw material a category depends on. Categories without one give None.
        /// </summary>
        public static ItemTag DependencyResource(ItemTag category) {
            if(category == ItemTag.Ale) return ItemTag.Grain;
            if(category == ItemTag.Armor || category == ItemTag.Weapon || category == ItemTag.Tool) return ItemTag.Metal;
            if(category == ItemTag.Clothing) return ItemTag.Textile;
            if(category == ItemTag.Furniture || category == ItemTag.Paper) return ItemTag.Wood;
            if(category == ItemTag.Potion) return ItemTag.Herb;
            return ItemTag.None;
        }

        /// <summary>
        /// Exposes goldValue, APCost and location to template lookups by key. Any other key goes to
        /// the base lookup.
        /// </summary>
        public override async Task<object> GetInstanceVariable(string key)
        {
            switch (key)
            {
                case "goldValue":
                    return GetGoldValue();
                case "APCost":
                    return APCost;
                case "location":
                    return location;
                default:
                    return await base.GetInstanceVariable(key);
            }
        }

        

        /// <summary>
        /// Gives true both when there is no new template and when the template has no isBlockable
        /// value.
        /// </summary>
        public bool IsBlockable()
        {
            return this.newItemTemplate?.GetInstanceValueOrDefault("isBlockable", true, this.ownerContext) ?? true;
        }

        public Context GetOwnerContext()
        {
            return this.ownerContext;
        }
        public async Task SetParentContext(Context parentContext)
        {
            this.ownerContext.parentContext = parentContext;
        }

        /// <summary>
        /// These only raise the static events; Use does not call them.
        /// </summary>
        public void OnUse() {
            Used?.Invoke(this);
        }

        public void OnEquippedUse() {
            EquippedUsed?.Invoke(this);
        }

        #region DataAccess

        /// <summary>
        /// Collects text components in call order. Each content step adds one component, while the
        /// newline steps attach to the last component instead of adding their own. Components with
        /// empty text are dropped on output, together with any newlines attached to them.
        /// </summary>
        protected class ItemDescriptionBuilder
        {
            protected Item item;
            protected Component prevComponent;
            protected List<Component> components = new List<Component>();
            private string prependToNext = "";

            public ItemDescriptionBuilder(Item item) {
                this.item = item;
            }

            public string GetDescription()
            {
                // Components are joined with single newlines, so a Newline on a component adds to
                // that separator. Trim removes leading and trailing whitespace from the result.
                return string.Join("\n", components.Where(c => c.text.IsContent()).Select(c => c.ToString())).Trim();
            }

            public ItemDescriptionBuilder Clear()
            {
                components.Clear();
                return this;
            }

            public ItemDescriptionBuilder Text(string s)
            {
                var c = new Component(s);
                // A pending PreNewline prefix goes onto this component only and is then cleared.
                c.Prepend(prependToNext);
                prependToNext = "";
                prevComponent = c;
                components.Add(c);
                return this;
            }

            public ItemDescriptionBuilder Newline(int count = 1)
            {
                // Counts below 1 still add one newline. Append replaces rather than adds, so two
                // Newline calls in a row keep only the last count.
                if (prevComponent != null) prevComponent.Append(String.Join("", Enumerable.Repeat("\n", Math.Max(1, count))));
                return this;
            }

            public ItemDescriptionBuilder PreNewline(int count = 1) {
                // Stores count minus one newlines, with a minimum of one, because the join already
                // supplies one. For example, PreNewline(3) stores two; PreNewline(2) and
                // PreNewline(1) each store one.
                prependToNext = String.Join("", Enumerable.Repeat("\n", Math.Max(1, count-1)));
                return this;
            }

            public ItemDescriptionBuilder Title()
            {
                return Text(item.GetDescriptionTitle());
            }

            public ItemDescriptionBuilder TitleFormattedRarity(Rarity rarity)
            {
                return Text($"{Tag.RarityOpen(rarity)}{item.GetDescriptionTitle()}{Tag.RarityClose(rarity)}");
            }

            /// <summary>
            /// Can add two components: the value, and the purchase price when that is positive and
            /// differs from the value.
            /// </summary>
            public ItemDescriptionBuilder MonetaryValue()
            {
                var goldValue = item.GetGoldValue();
                ItemDescriptionBuilder result = Text("Value: " + Tag.Gold(goldValue, true));
                if (item.purchasePrice > 0 && item.purchasePrice != goldValue)
                {
                    result = result.Text("Purchased for " + Tag.Gold(item.purchasePrice, true));
                }
                return result;
            }

            public ItemDescriptionBuilder Creator()
            {
                return Text(item.GetCreator());
            }

            /// <summary>
            /// Writes nothing when the item can be used in all three ways, or in none. Otherwise it
            /// lists the places where use is allowed. For example, an item usable on click and in
            /// encounters but not in combat lists World Travel, Dungeons and Encounters.
            /// </summary>
            public ItemDescriptionBuilder ValidUsePlaces()
            {
                var validUsePlaces = new StringBuilder();
                if (!item.useOnClick || !item.IsUsableInCombat() || !item.canUseInEncounter)
                {
                    var inMenu = new List<string>();
                    if (item.useOnClick)
                    {
                        inMenu.Add("World Travel");
                        inMenu.Add("Dungeons");
                    }

                    if (item.IsUsableInCombat())
                    {
                        inMenu.Add("Combat");
                    }

                    if (item.canUseInEncounter)
                    {
                        inMenu.Add("Encounters");
                    }

                    if (inMenu.Count > 0)
                    {
                        validUsePlaces.Append("Can use in " + utility.ListToStringAnd(inMenu) + ".");
                    }
                }
                return Text(validUsePlaces.ToString());
            }

            /// <summary>
            /// One line per active buff in the item's manager. With no buffs the component is empty
            /// and is dropped.
            /// </summary>
            public ItemDescriptionBuilder Buffs(string separator = "\n")
            {
                return Text(string.Join(separator, item.buffManager.GetUpdateAllActiveBuffs().Select(BuffUIText.GetDescription)));
            }

            /// <summary>
            /// When legacy and prestige are both zero it adds no component at all, so a following
            /// Newline attaches to the component before it.
            /// </summary>
            public ItemDescriptionBuilder LegacyStats(string separator = "\n")
            {
                List<string> textFields = new List<string>();
                if(item.legacy != 0)
                {
                    textFields.Add("Legacy: " + Tag.PlusMinus(item.legacy, true));
                }
                if(item.prestige != 0)
                {
                    textFields.Add("Prestige: " + Tag.PlusMinus(item.prestige, true));
                }

                if(textFields.Count > 0)
                {
                    return Text(string.Join(separator, textFields));
                }

                return this;
            }

            /// <summary>
            /// Equipment shows its brief text instead of the buff descriptions.
            /// </summary>
            public ItemDescriptionBuilder StatBuffs(string separator = "\n")
            {
                if(item is Equipment equipment)
                {
                    return Text(equipment.itemSpecificBriefText);
                }
                var textFields = BuffUIText.GetBuffManagerDescriptions(item.buffManager);
                return Text(string.Join(separator, textFields));
            }

            public ItemDescriptionBuilder BreakChance()
            {
                // breakChance is printed as stored with a percent sign; for example, 5 shows as
                // "5%".
                return Text(item.breakChance > 0 ? Tag.Bad(item.breakChance + "%") + " chance of breaking on each use." : "");
            }

            public ItemDescriptionBuilder HelpText()
            {
                return Text(item.GetHelpText());
            }

            public ItemDescriptionBuilder ThrowText() {
                // The weight field is shown as the damage number.
                return Text(String.Format("Throw for {0} Physical damage with a {1} chance of breaking.", item.weight, Tag.Bad(item.breakChance + "%")));
            }

            public ItemDescriptionBuilder FlavorText()
            {
                // Flavor text is tagged only when it has content.
                Text(item.GetFlavorText().IsContent() ? Tag.Flavor(item.GetFlavorText()) : "");
                return this;
            }

            public ItemDescriptionBuilder ItemSpecific()
            {
                return Text(item.itemSpecificText);
            }

            public ItemDescriptionBuilder ItemSpecificPreferBrief() {
                // Uses the brief text when it has content and the full item-specific text
                // otherwise.
                return Text(item.itemSpecificBriefText.IsContent() ? item.itemSpecificBriefText : item.itemSpecificText);
            }

            public ItemDescriptionBuilder ItemSpecificPreferBriefPiped() {
                return Text(item.itemSpecificBriefTextPiped.IsContent() ? item.itemSpecificBriefTextPiped : item.itemSpecificText);
            }
            

            protected enum ComponentType
            {
                Empty,
            }

            /// <summary>
            /// Output wraps pre and post around the text. Whether a component counts as empty
            /// depends on its text alone.
            /// </summary>
            protected class Component
            {
                public ComponentType type;
                public string text = "";
                public string pre = "";
                public string post = "";

                public Component(string text)
                {
                    this.text = text;
                }

                /// <summary>
                /// Replaces any earlier suffix instead of adding to it.
                /// </summary>
                public Component Append(string s)
                {
                    post = s;
                    return this;
                }

                public Component Prepend(string s)
                {
                    pre = s;
                    return this;
                }

                public override string ToString()
                {
                    return pre + text + post;
                }
            }
        }
        
        /// <summary>
        /// Flat save record. Plain fields are copied directly, references to other saveable objects
        /// are stored as row ids (0 for null), and templates are stored by id and looked up again
        /// on load.
        /// </summary>
        public class ItemDataRow : BaseDataRow
        {
            public string itemId;
            public int quality;
            public string origin;
            public string creator;
            public string location;
            public UInt64 inventoryID;
            public float breakChance;
            public bool broken;
            public float useEffect;
            public UInt64 createdDateID;
            public UInt64 acquiredDateID;
            public int skillRequired;
            public int knownSkillRequired;
            public UInt64 buffManagerID;
            public int legacy;
            public int prestige;

            public string name;
            public string genericTerm;
            public string templateId;
            public string newTemplateId;
            public int purchasePrice;

            /// <summary>
            /// Restores the plain fields and the template lookups, then reruns the override, so
            /// values the templates define replace the saved ones for those fields. References are
            /// filled in later by FillReference.
            /// </summary>
            protected virtual void SetBaseItem(Item item)
            {
                item.id = this.itemId;
                item.quality = this.quality;
                item.origin = this.origin;
                item.creator = this.creator;
                item.location = this.location;
                item.breakChance = this.breakChance;
                item.broken = this.broken;
                item.useEffect = this.useEffect;
                item.skillRequired = this.skillRequired;
                item.knownSkillRequired = this.knownSkillRequired;
                item.legacy = this.legacy;
                item.prestige = this.prestige;

                item.name = this.name;
                item.genericTerm = this.genericTerm;
                item.purchasePrice = this.purchasePrice;
                item.template = Items.TryGetItemTemplate(this.templateId);
                item.newItemTemplate = Items.TryGetNewItemTemplate(this.newTemplateId);
                item.TempOverrideItemValuesWithDataDirectly();
            }

            /// <summary>
            /// Each referenced object writes its own row, and its returned id is stored; a null
            /// reference stores 0.
            /// </summary>
            public virtual void SetBaseItemRow(Item item)
            {
                this.itemId = item.id;
                this.quality = item.quality;
                this.origin = item.origin;
                this.creator = item.creator;
                this.location = item.location;
                this.inventoryID = item.inventory?.CreateDataRow() ?? 0;
                this.breakChance = item.breakChance;
                this.broken = item.broken;
                this.useEffect = item.useEffect;
                this.createdDateID = item.createdDate?.CreateDataRow() ?? 0;
                this.acquiredDateID = item.acquiredDate?.CreateDataRow() ?? 0;
                this.skillRequired = item.skillRequired;
                this.knownSkillRequired = item.knownSkillRequired;
                this.buffManagerID = item.buffManager?.CreateDataRow() ?? 0; 
                this.legacy = item.legacy;
                this.prestige = item.prestige;

                this.name = item.name;
                this.genericTerm = item.genericTerm;
                this.templateId = item.template.Id;
                this.newTemplateId = item.newItemTemplate?.guid;
                this.purchasePrice = item.purchasePrice;
            }

            /// <summary>
            /// Builds a plain Item. When ApplicationMaster.isLoading is set, that constructor skips
            /// createdDate and Init.
            /// </summary>
            public override ISaveable Extract()
            {
                var item = new Item();
                SetBaseItem(item);
                return item;
            }
        }

        /// <summary>
        /// An item already visited during this save returns its existing row id, so an item reached
        /// more than once gets only one row. SaveRow is called before SetBaseItemRow writes the
        /// rows of the referenced objects.
        /// </summary>
        public virtual UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            var row = new ItemDataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseItemRow(this);

            return row.id;
        }

        /// <summary>
        /// Second loading step after Extract: resolves the saved row ids to objects. Each as cast
        /// leaves the field null when the id resolves to an object of another type.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            var data = (ItemDataRow)row;

            this.inventory = GameSaveSystem.GetById(data.inventoryID) as Inventory;
            this.createdDate = GameSaveSystem.GetById(data.createdDateID) as WorldDate;
            this.acquiredDate = GameSaveSystem.GetById(data.acquiredDateID) as WorldDate;
            this.buffManager = GameSaveSystem.GetById(data.buffManagerID) as BuffManager;
        }

        #endregion
    }
}
