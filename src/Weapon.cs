/*
 * Creates weapons from templates, saves them and reloads them. Every weapon owns a child context
 * that holds the weapon itself under ValueFunctionMyItem. SetTemplate then stores the template in
 * that context, swaps the context's triggers for the template's, and copies the slot, hands, icon,
 * name, acquire action and a random gold value from it. The static factories narrow a query by
 * weapon type and quality, pick a template by weight, and build the weapon under the caller's
 * context or the game's. Saving records only the template guid; loading builds a bare weapon,
 * restores the base item fields and calls SetTemplate again.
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
    /// <summary>
    /// A weapon held in the weapon slot; the template assigned later sets the slot, hands, icon,
    /// name and value, and the damage and AP cost are read from the template in the weapon's
    /// context.
    /// </summary>
    public class Weapon : Equipment
    {
        public WeaponTemplate weaponTemplate;

        public override string DisplayName => GetName();

        /// <summary>
        /// Both bounds are asked of the template on every read, using this weapon's context, so
        /// they follow whatever that context holds; SetTemplate must have run first.
        /// </summary>
        public int minimumDamageRoll => weaponTemplate.MinDamageRoll(ownerContext);
        public int maximumDamageRoll => weaponTemplate.MaxDamageRoll(ownerContext);

        public Weapon()
        {
            this.slot = Slot.Weapon;
            this.quality = 0;
            // Hangs the weapon's context under the game's context and stores this weapon in it;
            // Wait blocks until the set completes, so the constructor returns with the item in
            // place.
            ownerContext = Game.Instance.ownerContext.CreateChildContext("WeaponContext");
            ownerContext.Set<ValueFunctionMyItem>(this).Wait();
        }

        public async Task SetTemplate(string templateId)
        {
            weaponTemplate = Weapons.GetWeaponTemplate(templateId);
            await ownerContext.Set<ValueFunctionMyTemplate>(weaponTemplate);

            // Clears triggers already tied to this context before adding the template's triggers,
            // so a second SetTemplate call does not stack two sets.
            TriggerManager.Dispose(ownerContext);
            TriggerManager.AddTriggersTo(weaponTemplate.triggers, ownerContext);

            this.slot = weaponTemplate.Slot();
            this.twoHanded = weaponTemplate.TwoHanded();
            this.icon = weaponTemplate.Icon();
            this.name = weaponTemplate.Name();
            this.AcquireAction = weaponTemplate.AcquireAction(ownerContext);
            // The gold value is rolled on each call, between the template's minimum and maximum
            // gold values.
            this.baseValue = Defiance.utility.RandomRange(weaponTemplate.MinimumGoldValue(), weaponTemplate.MaximumGoldValue());
            // This runs after name is set, so GetName can use the template's name.
            this.genericTerm = GetName();
            this.canPickUp = true;
        }

        #region static

        public static Weapon CreateWeapon(WeaponTemplate template, Context ownerContext)
        {
            Weapon weapon = new Weapon();

            // Like armor, the weapon's context hangs under the caller's context.
            weapon.ownerContext = ownerContext.CreateChildContext("WeaponContext");
            weapon.ownerContext.Set<ValueFunctionMyItem>(weapon).Wait();
            // SetTemplate looks the template up again by its guid rather than using the object
            // passed in.
            weapon.SetTemplate(template.Guid()).Wait();

            // The id depends only on the template, so two weapons made from one template share it,
            // for example Weapon_<guid>_<quality>.
            weapon.id = $"Weapon_{template.Guid()}_{template.Quality()}";
            // Runs only after the template and id are set.
            weapon.OnItemGenerated().Wait();

            return weapon;
        }

        public static Weapon CreateWeapon(string guid, Context ownerContext)
        {
            return CreateWeapon(Weapons.GetWeaponTemplate(guid), ownerContext);
        }

        public static Weapon CreateWeaponByGuid(string guid, Context ownerContext)
        {
            return CreateWeapon(guid, ownerContext);
        }

        /// <summary>
        /// Picks a template among those of the given types and qualities (null means any), weighted
        /// by each template's selection weight.
        /// </summary>
        private static Weapon CreateWeapon(Random random, List<string> weaponTypes, List<string> qualities, Context ownerContext = null)
        {
            // A null list matches any type or any quality.
            var sourceList = Weapons.Query(weaponTypes, qualities);

            DLogger.Assert(sourceList.Count > 0, () => $"Found no weapon templates for the given query - types:{weaponTypes?.ToStringList(", ") ?? "any"} qualities:{qualities?.ToStringList(", ") ?? "any"}");

            // The weights line up with sourceList by index, so each template's selection weight
            // sets its odds against the others.
            var weights = sourceList.Select(t => t.SelectionWeight()).ToList();
            var choice = utility.ChooseWeightedCustom(random, sourceList, weights);

            // Without a caller context, the weapon hangs under the game's context.
            return CreateWeapon(choice, ownerContext ?? Game.Instance.ownerContext);
        }

        /// <summary>
        /// Masterwork forces a masterwork quality; otherwise canBeMasterwork gives a 20% chance of
        /// one. The skill does not change the pick.
        /// </summary>
        public static Weapon CreateWeapon(Random random, WeaponType type, int skill, bool masterwork, bool canBeMasterwork, Context ownerContext = null)
        {
            // masterwork skips the roll. This roll uses utility.d10 and not random, so the passed
            // generator's seed does not decide it.
            bool isMasterwork = masterwork || (canBeMasterwork && utility.d10() > 8);
            // qualities is never null here, so the pick is always either basic or masterwork.
            return CreateWeapon(random, GetTemplateWeaponTypes(type), isMasterwork ? MasterworkQualities : BasicQualities, ownerContext);
        }

        public static Weapon CreateWeapon(Random random, WeaponType type)
        {
            // canBeMasterwork is true, so a random weapon of this type may roll masterwork.
            return CreateWeapon(random, type, 0, false, true);
        }

        public static Weapon CreateBasicWeapon(WeaponType type)
        {
            // Never masterwork; the shared utility.random picks the template.
            return CreateWeapon(utility.random, type, 0, false, false);
        }

        public static Weapon CreateWeaponRandom(Random random, int skill, bool masterwork = false)
        {
            // With masterwork false, qualities is null, so a template of any quality, masterwork
            // included, may be picked; the null type list allows any weapon type.
            return CreateWeapon(random, null, masterwork ? MasterworkQualities : null);
        }

        public static Weapon CreateBasicWeaponRandom(Random random)
        {
            // Any weapon type, always basic quality.
            return CreateWeapon(random, null, BasicQualities);
        }

        public static Weapon CreateMasterworkWeaponRandom(Random random, int skill)
        {
            return CreateWeapon(random, null, MasterworkQualities);
        }

        /// <summary>
        /// The templates name their weapon types more finely than WeaponType does.
        /// </summary>
        private static List<string> GetTemplateWeaponTypes(WeaponType type) => type switch
        {
            WeaponType.Sword1H => new List<string>() { "ShortSword" },
            WeaponType.Sword2H => new List<string>() { "Greatsword" },
            WeaponType.Dagger => new List<string>() { "ThrowingDagger" },
            WeaponType.Axe => new List<string>() { "Hatchet", "Greataxe", "ThrowingAxe" },
            _ => new List<string>() { type.ToString() },
        };

        #endregion

        protected override string SpecialDescription()
        {
            // Before a template is set, this yields "Unknown (<rarity>) Weapon".
            return string.Format("{0} {1}", weaponTemplate?.Quality() ?? $"Unknown ({this.rarity})", weaponTemplate?.WeaponType() ?? "Weapon");
        }

        public override int GetGoldValue()
        {
            // The value is the rolled baseValue as it stands, with no further adjustment here.
            return baseValue;
        }

        #region data

        public override UInt64 CreateDataRow ()
        {
            if(GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new WeaponDataRow();

            // SaveRow gets the row before SetBaseItemRow fills in its fields, including
            // templateID.
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseItemRow(this);

            return row.id;
        }

        public class WeaponDataRow : EquipmentDataRow
        {
            public string templateID;

            public WeaponDataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                // rowType is the full type name of this nested row class.
                this.rowType = typeof(Archmage.Weapon.WeaponDataRow).ToString ();
            }

            public override ISaveable Extract()
            {
                Weapon weapon = new Weapon ();
                SetBaseItem (weapon);

                return weapon;
            }

            protected override void SetBaseItem(Item item)
            {
                // SetTemplate runs after the base fields are restored, so for every field it sets,
                // its values are the ones that remain.
                base.SetBaseItem (item);

                (item as Archmage.Weapon).SetTemplate(templateID).Wait();
            }

            public override void SetBaseItemRow(Item item)
            {
                base.SetBaseItemRow (item);

                // Only the template guid is saved; the rest is rebuilt by SetTemplate on load.
                this.templateID = (item as Archmage.Weapon).weaponTemplate.Guid();
            }
        }
        #endregion
    }
}
