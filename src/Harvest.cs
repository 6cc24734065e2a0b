/*
 * Offers harvesting at the player's current location as a submenu rather than a single action.
 * SubMenu lists every raw material plus each known, sufficiently explored resource, and disables
 * entries that lack stamina, a tool or remaining stock, as well as livestock. Choosing an entry
 * goes through HarvestRawMaterial or HarvestResource into HarvestItem. HarvestItem rechecks
 * stamina and inventory space, passes time, spends stamina, adds the created item and raises
 * resourceHarvested. Tool, skill, stamina and duration all come from the item's AcquireAction
 * through small lookup helpers, while the interaction's own costs stay at zero.
 */
using System;
using Defiance;

namespace Archmage
{
    public class Harvest : Interaction
    {
        /// <summary>
        /// Raised after each harvest with the listed template item (the raw material or
        /// resource.creates), not the newly created instance.
        /// </summary>
        public static event Action<Item> resourceHarvested;
        private int rainingModifier = -4;
        /// <summary>
        /// menuMethod points at SubMenu, so picking Harvest opens the item list instead of running
        /// the base Process. Stamina and time are charged per item in HarvestItem instead.
        /// </summary>
        public Harvest()
        : base()
        {
            menuToAppearIn.Add("HEXSTART");
            title = "Harvest";
            description = "Collect natural resources for crafting or sale.";
            successOther = "Receive one or more items.";
            failOther = "None.";
            menuMethod = SubMenu;
            submenu = true;
            staminaCost = 0.0f;
            duration = 0;
        }

        /// <summary>
        /// Shown only when the location has known harvestables; the base SpecialRequirementsMet
        /// check is not consulted.
        /// </summary>
        public override bool ShowInMenu(string commandString, Character npc)
        {
            return Game.Instance.player.currentLocation.DoesHaveKnownHarvestables();
        }

        /// <summary>
        /// Rebuilds the whole list on each call. Each failed condition appends its own red line, so
        /// an entry can show several reasons while staying listed but unusable.
        /// </summary>
        public override void SubMenu(object payload)
        {
            Location location = Game.Instance.player.currentLocation;
            Menu.SetSubMenu(SubMenu);

            // Raw materials are listed with no known-state or exploration filter, only stamina and
            // tool checks.
            foreach (Item item in location.RawMaterials)
            {
                bool usable = true;
                string description = Description(item);
                string toolName = ToolNameForAquisition(item.acquireAction);
                float staminaCost = StaminaForAquisition(item.acquireAction);
                if (Game.Instance.player.Stamina < staminaCost)
                {
                    usable = false;
                    description += $"\n<style=fail>Need {((int)staminaCost).TagStamina()} to harvest.</style>";
                }
                if (!MeetsRequirement(item.acquireAction))
                {
                    usable = false;
                    description += $"\n<style=fail>Need {toolName} to harvest.</style>";
                }
                Menu.SubMenuAdd(
                    item.GetName(),
                    description,
                    HarvestRawMaterial,
                    usable,
                    item);
            }
            // Skips fisheries, unknown resources and those whose knownSkillRequired exceeds
            // ExploredAmount, e.g. a requirement of 30 stays hidden at explored 25.
            foreach (Resource resource in location.resources)
            {
                if (resource is Fishery)
                {
                    continue;
                }
                if (!resource.known)
                {
                    continue;
                }
                if (resource.creates.knownSkillRequired > location.ExploredAmount)
                {
                    continue;
                }
                bool usable = true;
                string description = Description(resource.creates);
                string toolName = ToolNameForAquisition(resource.creates.acquireAction);
                float staminaCost = StaminaForAquisition(resource.creates.acquireAction);
                if (!resource.IsHarvestable())
                {
                    usable = false;
                    description += $"\n<style=fail>No {resource.creates.GetName()} remain.</style>";
                }
                if (Game.Instance.player.Stamina < staminaCost)
                {
                    usable = false;
                    description += $"\n<style=fail>Need {((int)staminaCost).TagStamina()} to harvest.</style>";
                }
                if (!MeetsRequirement(resource.creates.acquireAction))
                {
                    usable = false;
                    description += $"\n<style=fail>Need {toolName} to harvest.</style>";
                }

                // Livestock herds are always listed as unusable.
                if (resource is HerdLivestock)
                {
                    usable = false;
                    description += $"\n<style=fail>STEALING LIVESTOCK NOT IMPLEMENTED</style>";
                }

                Menu.SubMenuAdd(
                    resource.creates.GetName(),
                    description,
                    HarvestResource,
                    usable,
                    resource);
            }
        }

        /// <summary>
        /// Tooltip text only, showing the rain penalty value.
        /// </summary>
        protected override string Modifier(Character npc)
        {
            if (Game.Instance.player.currentLocation.isRaining)
            {
                return $"\n\t{rainingModifier.GoodBadNumber()} modifier in rain.";
            }
            return "";
        }

        /// <summary>
        /// The factory clones the listed material on each harvest; the location's RawMaterials list
        /// is not changed here.
        /// </summary>
        private void HarvestRawMaterial(object payload)
        {
            Item material = payload as Item;
            HarvestItem(material, () =>
            {
                return material.Clone();
            });
        }
        /// <summary>
        /// The factory calls resource.Harvest, which only runs after HarvestItem's checks pass, so
        /// a refused attempt doesn't touch the resource.
        /// </summary>
        private void HarvestResource(object payload)
        {
            Resource resource = payload as Resource;
            HarvestItem(resource.creates, () =>
            {
                return resource.Harvest();
            });
        }

        /// <summary>
        /// Checks run before any effect, so a refusal costs neither time nor stamina. After the
        /// checks come the skill check against the item's skillRequired, PassHours, the stamina
        /// deduction and a notice. Then the factory's item is added and the location stats are
        /// redrawn before the event fires.
        /// </summary>
        private void HarvestItem(Item item, Func<Item> createItemFromResource)
        {
            string name = item.GetName();
            float staminaCost =
                StaminaForAquisition(item.acquireAction);
            int time = DurationForAquisition(item.acquireAction);
            Stat skill = SkillForAquisition(item.acquireAction);

            if (Game.Instance.player.Stamina < staminaCost)
            {
                Game.Instance.Notice("Too tired to harvest.");
                return;
            }
            // Zero means the inventory can't take even one more of this item.
            if (Game.Instance.player.inventory.GetMaxItemsCouldBeAdded(item) == 0)
            {
                Game.Instance.Notice($"No room for more {name.Pluralize()}.");
                return;
            }
            Game.Instance.player.SkillCheck(skill, item.skillRequired, 0);
            Game.Instance.PassHours(time);
            Game.Instance.player.Stamina -= staminaCost;
            Game.Instance.Notice("Harvested " + name);
            Game.Instance.player.inventory.Add(createItemFromResource());

            Game.Instance.player.currentLocation.DisplayLocationStats();

            resourceHarvested?.Invoke(item);
        }

        /// <summary>
        /// Used by both list loops for the entry tooltip. The Requires line appears only for Cut
        /// and Mine, and is shown in Bad style when the player lacks the tool.
        /// </summary>
        public string Description(Item item)
        {
            float staminaCost =
                StaminaForAquisition(item.acquireAction);
            int time = DurationForAquisition(item.acquireAction);
            string toolName = ToolNameForAquisition(item.acquireAction);
            Stat skill = SkillForAquisition(item.acquireAction);

            string text = $"Harvest {item.GetName()}".Title();

            if (toolName != null)
            {
                text += $"\nRequires: {(MeetsRequirement(item.acquireAction) ? toolName : toolName.Bad())}";
            }

            text += $"\n{skill.ToSpacedString().TagSkill()}";
            text += $"\nCost: {((int)staminaCost).TagStamina()} {time.TagTime()}";
            text += $"\n<style=success>Success:</style> Gain one {item.GetName()}";

            return text;
        }

        /// <summary>
        /// A null return means the action needs no tool, and Description then omits the Requires
        /// line.
        /// </summary>
        private string ToolNameForAquisition(AcquireAction action)
        {
            if (action == AcquireAction.Cut)
            {
                return "Hatchet";
            }
            if (action == AcquireAction.Mine)
            {
                return "Pickaxe";
            }
            return null;
        }

        /// <summary>
        /// Cutting and mining test Strength; every other action tests Survival.
        /// </summary>
        private Stat SkillForAquisition(AcquireAction action)
        {
            if (action == AcquireAction.Cut)
            {
                return Stat.Strength;
            }
            if (action == AcquireAction.Mine)
            {
                return Stat.Strength;
            }
            return Stat.Survival;
        }

        /// <summary>
        /// Every action costs 5 stamina.
        /// </summary>
        private float StaminaForAquisition(AcquireAction action)
        {
            if (action == AcquireAction.Cut)
            {
                return 5.0f;
            }
            return 5.0f;
        }

        /// <summary>
        /// Time handed to PassHours: 8 for Cut or Mine, 4 otherwise.
        /// </summary>
        private int DurationForAquisition(AcquireAction action)
        {
            if (action == AcquireAction.Cut)
            {
                return 8;
            }
            if (action == AcquireAction.Mine)
            {
                return 8;
            }
            return 4;
        }

        /// <summary>
        /// For Mine it looks for any inventory Item whose acquireAction is Mine; for Cut it looks
        /// among Weapons for one whose acquireAction is Cut. A null or empty list gives false, and
        /// any other action needs no tool.
        /// </summary>
        private bool MeetsRequirement(AcquireAction acquireAction)
        {
            if (acquireAction == AcquireAction.Mine)
            {
                var pickaxes = 
                    Game.Instance.player.inventory.GetItemsOfType(typeof(Item));
                if (pickaxes != null && pickaxes.Count > 0)
                {
                    foreach (Item item in pickaxes)
                    {
                        if (item.acquireAction == acquireAction)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                return false;
            }
            if (acquireAction == AcquireAction.Cut)
            {
                var axes = 
                    Game.Instance.player.inventory.GetItemsOfType(typeof(Weapon));
                if (axes != null && axes.Count > 0)
                {
                    foreach (Item item in axes)
                    {
                        if (item.acquireAction == acquireAction)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                return false;
            }
            return true;
        }
    }
}
