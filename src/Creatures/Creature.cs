/*
 * Creates and describes a tradeable animal by combining a race template with optional prefix
 * templates. Initialize must run after raceTemplate and prefixTemplates are set: it builds the two
 * buff managers first, then derives birth and death dates and the inventory from the constant
 * buffs, and finally copies template and manager ids into the serialized fields. The live
 * template, manager and inventory references are not serialized, so the stored ids stand in for
 * them in save data. Gold value and training skill are drawn from a generator seeded by the world
 * seed, the creature id and the birth minute.
 */
using System;
using Defiance;
using Archmage.BuffSystem;
using SquirrelNoise5;
using System.Collections.Generic;
using Archmage.GameSaveSystems;
using UnityEngine;

namespace Archmage.Creatures
{
    [Serializable]
    public class Creature
    {
        [SerializeField]
        public int creatureId;
        [SerializeField]
        public string raceTemplateId;
        [SerializeField]
        public List<string> prefixTemplateIds;
        [SerializeField]
        public int inventoryId;
        [NonSerialized]
        public CreatureTemplate raceTemplate;
        [NonSerialized]
        public List<CreaturePrefixTemplate> prefixTemplates;
        [NonSerialized]
        public Inventory inventory;
        [NonSerialized]
        private RandomSquirrelNoise random = null;
        [SerializeField]
        private string seed;

        [NonSerialized]
        public BuffManager constantBuffManager;
        [SerializeField]
        public int constantBuffManagerId;
        [NonSerialized]
        public BuffManager mountedBuffManager;
        [SerializeField]
        public int mountedBuffManagerId;

        [SerializeField]
        public WorldDate birthDate;
        [SerializeField]
        public WorldDate deathDate;

        [SerializeField]
        public string name;

        public event Action<Creature> OnDie;

        /// <summary>
        /// Converting a creature for sale always gives a fixed price of 100 and carries the
        /// creature itself as the payload, whatever GetGoldValue would return.
        /// </summary>
        public static implicit operator ItemOrService(Creature c)
        {
            int price = 100;
            return new ItemOrService(c.raceTemplate.Name + " ''", "BUY_ANIMAL", price, 0) { payload = c };
        }

        [SerializeField]
        private bool isDead = false;

        /// <summary>
        /// Created lazily on first use and not serialized. The seed string joins the world seed,
        /// the creature id and birthDate.pureMinutes, so it comes out the same for a given world,
        /// creature and birth minute.
        /// </summary>
        private RandomSquirrelNoise GetRandom()
        {
            if (random == null)
            {
                string seed = String.Format("{0}-{1}-{2}", Game.Instance.world.seed, this.creatureId, this.birthDate.pureMinutes);
                this.random = new RandomSquirrelNoise(seed);
            }
            return random;
        }

        /// <summary>
        /// Order matters: GenerateAge and GenerateInventory both read stat adjustments from
        /// constantBuffManager, which GenerateBuffs creates. Throws if raceTemplate, or
        /// prefixTemplates when IsEmpty does not accept null, is missing.
        /// </summary>
        public void Initialize()
        {
            GenerateBuffs();
            GenerateAge();
            GenerateInventory();

            // The id fields are the serialized form of the non-serialized template and manager
            // references, so they are refreshed here after generation.
            raceTemplateId = raceTemplate.Id;
            prefixTemplateIds = new List<string>();
            if (!prefixTemplates.IsEmpty())
            {
                foreach (var template in prefixTemplates)
                {
                    prefixTemplateIds.Add(template.Id);
                }
            }

            constantBuffManagerId = constantBuffManager.buffManagerId;
            mountedBuffManagerId = mountedBuffManager.buffManagerId;
        }

        /// <summary>
        /// Sums the race's base gold value (0 when the race or its value is missing) with every
        /// prefix's GoldValue, each drawn through the creature's seeded generator.
        /// </summary>
        public int GetGoldValue()
        {
            RandomSquirrelNoise rand = GetRandom();
            int price = raceTemplate?.BaseGoldValue?.Get(rand) ?? 0;
            if (!prefixTemplates.IsEmpty())
            {
                for (int i = 0, len = prefixTemplates.Count; i < len; i++)
                {
                    price += prefixTemplates[i].GoldValue.Get(rand);
                }
            }

            return price;
        }

        /// <summary>
        /// Replaces both managers with new ones. Race buffs come first, then each prefix's constant
        /// and on-mount lists, skipping prefix lists that are null. Race lists are not
        /// null-checked.
        /// </summary>
        public void GenerateBuffs()
        {
            constantBuffManager = BuffManagers.CreateNewBuffManager();
            mountedBuffManager = BuffManagers.CreateNewBuffManager();

            var constantBuffTemplates = new List<string>();
            var mountBuffTemplates = new List<string>();

            constantBuffTemplates.AddRange(raceTemplate.BuffTemplates);
            mountBuffTemplates.AddRange(raceTemplate.BuffTemplatesOnMount);

            if (!prefixTemplates.IsEmpty())
            {
                foreach (var template in prefixTemplates)
                {
                    if (template.BuffTemplates != null)
                        constantBuffTemplates.AddRange(template.BuffTemplates);
                    if (template.BuffTemplatesOnMount != null)
                        mountBuffTemplates.AddRange(template.BuffTemplatesOnMount);
                }
            }

            foreach (var templateId in constantBuffTemplates)
            {
                Buff newBuff = Buff.CreateFromTemplateId(templateId);
                // Effects are not applied yet, and a buff replaces any earlier buff of the same
                // type, so a later prefix buff can override a race buff of that type.
                constantBuffManager.AddBuff(newBuff, doOnApplyEffects: false, removeBuffsOfSameType: true);
            }

            foreach (var templateId in mountBuffTemplates)
            {
                Buff newBuff = Buff.CreateFromTemplateId(templateId);
                mountedBuffManager.AddBuff(newBuff, doOnApplyEffects: false, removeBuffsOfSameType: true);
            }
        }

        /// <summary>
        /// Example: with age 600 and life expectancy 6000 at world minute 10000, birth is minute
        /// 9400 and death is 15400, then a LifetimeInMinutes adjustment of 500 moves it to 15900.
        /// </summary>
        private void GenerateAge()
        {
            ulong lifeExpectancy = (ulong)raceTemplate.LifeExpectancy.Get(random);
            ulong age = (ulong)raceTemplate.PurchaseAge.Get(random);
            birthDate = Game.Instance.Now.SubtractMinutes(age);
            // AddMinutes is also used without assignment below, so it changes the date in place;
            // Clone keeps birthDate from moving with deathDate.
            deathDate = birthDate.Clone().AddMinutes(lifeExpectancy);

            // Buffs on LifetimeInMinutes lengthen the life expectancy.
            var lifetimeAdjustment = (ulong)constantBuffManager.GetStatAdjustment(Stat.LifetimeInMinutes);
            deathDate.AddMinutes(lifetimeAdjustment);
        }

        public void GenerateInventory()
        {
            // Slot count comes only from the constant buffs' InventorySlots adjustment; a creature
            // with no such buff gets no inventory and an id of -1.
            int inventorySlots = (int)constantBuffManager.GetStatAdjustment(Stat.InventorySlots);
            if (inventorySlots == 0)
            {
                inventoryId = -1;
                return;
            }
            inventory = Inventories.CreateNewInventory(name, inventorySlots, 32);
            inventoryId = inventory.inventoryId;
        }


        public string GetIcon()
        {
            // Falls back to a default icon name when there is no race or the race has no icon.
            return raceTemplate?.Icon ?? "animalIcon";
        }

        /// <summary>
        /// Same pattern as GetGoldValue: the race requirement (0 when missing) plus each prefix's
        /// requirement.
        /// </summary>
        public int GetAnimalTrainingSkillRequired()
        {
            RandomSquirrelNoise rand = GetRandom();
            int skillReq = raceTemplate?.AnimalTrainingSkillRequired?.Get(rand) ?? 0;
            if (!prefixTemplates.IsEmpty())
            {
                for (int i = 0, len = prefixTemplates.Count; i < len; i++)
                {
                    skillReq += prefixTemplates[i].AnimalTrainingSkillRequired.Get(rand);
                }
            }

            return skillReq;
        }

        /// <summary>
        /// Once dead, the flag stays set without rechecking the date, so OnDie is raised at most
        /// once, on the first call where currentTime reaches deathDate.
        /// </summary>
        public bool IsDead(WorldDate currentTime)
        {
            if (!this.isDead)
            {
                this.isDead = currentTime >= deathDate;
                if (this.isDead && OnDie != null)
                    OnDie(this);
            }
            return isDead;
        }

        public string GetPettingSound()
        {
            return raceTemplate.PettingSound;
        }
    }

    [Serializable]
    public class CreaturePrefixAdditionTemplate
    {
        public bool DisplayName;
        public int Level = 1;

        public int Multiplier = 1;
    }

    /// <summary>
    /// Design-data shape for a prefix. Its buff lists and values are added on top of the race
    /// template's by the Creature methods above.
    /// </summary>
    [Serializable]
    public class CreaturePrefixTemplate
    {
        public bool Enabled;
        public string Id;
        public string Name;
        public int Level;
        public string[] BuffTemplates;
        public string[] BuffTemplatesOnMount;
        public FlexibleValue AnimalTrainingSkillRequired;
        public FlexibleValue GoldValue;
        public CreaturePrefixAdditionTemplate[] AddOtherPrefixes;
    }
}
