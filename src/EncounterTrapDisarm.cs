/*
 * Runs the interactive choice screen shown when the player faces a trap on a dungeon room feature.
 * Setup snapshots the player's best thieves tools, a ten foot pole and the two strategic spells,
 * and StartMenu builds the options from the trap type, or only pole and trigger in pole-only mode.
 * Most options end in one of two places: Disarm, which marks the trap disarmed and offers to carry
 * on into the feature, or Trigger, which hands over to a full trap encounter. The thieves tools
 * path runs in three steps through a skill-check card, with the result carried to the last step as
 * the card's payload.
 */
using Defiance;
using System.Collections.Generic;
using System;
using System.Linq;
using Archmage.Combat;
using UnityEngine;

namespace Archmage
{
    public class EncounterTrapDisarm : Encounter
    {
        public Trap trap;

        // Internal
        int playerSkillLevel;
        int initialActionPoints;
        private Dungeon dungeon;
        private RoomFeatureDungeon rf;
        private SceneDungeon sceneDungeon;
        private ThievesTools tools;
        private TenFootPole pole;
        private Spell freezeSpell;
        private Spell dispelSpell;
        /// <summary>
        /// Set when the encounter comes from poking with the pole; it swaps the intro text and
        /// limits the menu to pole and trigger.
        /// </summary>
        private bool isTenFootPoleOnly;

        private readonly string freezeSpellId = "_IceSpell_Strategic_04";
        private readonly string dispelSpellId = "_ArcaneSpell_Strategic_02";

        public EncounterTrapDisarm(SceneDungeon _sceneDungeon, RoomFeatureDungeon _rf, bool isTenFootPoleOnly = false)
        {
            sceneDungeon = _sceneDungeon;
            dungeon = _sceneDungeon.dungeon;
            rf = _rf;
            trap = _rf.Trap;
            this.isTenFootPoleOnly = isTenFootPoleOnly;
        }

        public override bool Setup()
        {
            SetupActionPointSystem(true, false, Stat.Perception);

            initialActionPoints = Game.Instance.player.ActionPoints;
            playerSkillLevel = (int)Game.Instance.player.GetTotalStatValue(Stat.Perception);
            // Picks the highest-quality thieves tools; ordering runs on the base item type before
            // filtering, and having no tools leaves this null, which disables the tools option.
            tools = Game.Instance.player.inventory.GetItemsOfType(typeof(ThievesTools)).OrderByDescending(i => i.quality).OfType<ThievesTools>().FirstOrDefault();
            pole = Game.Instance.player.inventory.GetItemOfType(typeof(TenFootPole)) as TenFootPole;
            // Magical traps get an enchanted title; all other types are titled as trapped.
            if (trap.type == TrapType.Magical)
            {
                titleText = "Disarm Enchanted " + rf.name.Capitalize();
            }
            else
            {
                titleText = "Disarm Trapped " + rf.name.Capitalize();
            }

            SetImage("trap");
            if (isTenFootPoleOnly)
            {
                text = "While poking around with your trusty Ten Foot Pole, you notice something a little off.";
            }
            else
            {
                text = trap.GetTrapDisarmDescription(rf);
            }
            MasterAudioObjectController.PlaySound(trap.triggerSound);
            // Spell objects are looked up by template id so menus and tooltips can show their
            // names and Cast can play their effects, while knowing the spell is checked
            // separately.
            freezeSpell = Spells.GetSpellByTemplateId(freezeSpellId);
            dispelSpell = Spells.GetSpellByTemplateId(dispelSpellId);

            return true;
        }

        private void RefreshMenu()
        {
            EncounterMenu.Clear();
            EncounterMenu.SetTopMenu(StartMenu);
            UpdateText(text);
            // Pole-only mode offers no Leave entry, so the player must use the pole or spring the
            // trap.
            if (isTenFootPoleOnly)
            {
                EncounterMenu.MenuAdd("Use ten foot pole", TenFootPoleTooltip(), UseTenFootPole, HasTenFootPole());
                EncounterMenu.MenuAdd("Trigger", TriggerTooltip(), Trigger);
            }
            else
            {
                // Mechanical traps get pole, tools and freeze; magical traps get dispel; a trap of
                // any other type gets only Trigger and Leave.
                if (trap.type == TrapType.Mechanical)
                {
                    EncounterMenu.MenuAdd("Use ten foot pole", TenFootPoleTooltip(), UseTenFootPole, HasTenFootPole());
                    EncounterMenu.MenuAdd("Use thieves tools", ThievesToolsTooltip(), UseThievesTools, HasThievesTools());
                    // The spell option is enabled only when known and affordable: with a disarm DC
                    // of 15, having 12 stamina leaves it disabled.
                    bool freezeActive = HasFreezeSpell() && Game.Instance.player.Stamina >= GetStaminaCost();
                    EncounterMenu.MenuAdd("Cast " + freezeSpell.template.GetName(), FreezeTooltip(), Freeze, freezeActive);
                }

                if (trap.type == TrapType.Magical)
                {
                    bool dispelActive = HasDispelMagic() && Game.Instance.player.Stamina >= GetStaminaCost();
                    EncounterMenu.MenuAdd("Cast Dispel Magic", DispelTooltip(), DispelMagic, dispelActive);
                }
                EncounterMenu.MenuAdd("Trigger", TriggerTooltip(), Trigger);
                EncounterMenu.MenuAdd("Leave", "", EndEncounter);
            }
        }

        /// <summary>
        /// Spell stamina cost equals the trap's disarm DC, so harder traps cost more to freeze or
        /// dispel.
        /// </summary>
        int GetStaminaCost()
        {
            return trap.disarmDC;
        }

        /// <summary>
        /// Shared success step for every disarm route: it cuts stress by 20, marks the trap
        /// disarmed and replaces the menu with a follow-up action and Leave.
        /// </summary>
        public void Disarm()
        {
            Game.Instance.player.DecreaseStress(20);
            trap.state = TrapState.Disarmed;
            titleText = "Trap Disarmed";
            string buttonText = "";
            // The follow-up label is picked by the first match in order: door, lever, a feature
            // holding an item, then a generic fallback.
            if (rf is Door)
            {
                buttonText = "Open the door";
            }
            else if (rf is Lever)
            {
                buttonText = "Pull the lever";
            }
            else if (rf.HasItem)
            {
                buttonText = "Search the " + rf.name;
            }
            else
            {
                buttonText = "Interact with the " + rf.name;
            }

            EncounterMenu.Clear();
            EncounterMenu.SetTopMenu(StartMenu);
            EncounterMenu.MenuAdd(buttonText, Continue, null, true);
            EncounterMenu.MenuAdd("Leave", EndEncounter, true, true);
        }

        /// <summary>
        /// Closes this encounter first, then replays the click on the feature, which now sees its
        /// trap as disarmed.
        /// </summary>
        public void Continue(object payload = null)
        {
            EndEncounter();
            rf.OnClick(sceneDungeon);
        }

        #region Intro Menu

        public override void StartMenu(object payload = null)
        {
            RefreshMenu();
        }

        public string TriggerTooltip()
        {
            string s = Tag.Title("Trigger Trap") + "\nDetecting the trap provides [+2] to dodging it.";
            s = s.Replace("[+2]", Tag.Good("+2"));
            s = s.Replace("[object]", rf.name);
            return s;
        }

        /// <summary>
        /// The +2 dodge bonus is set before the trap encounter starts so that it applies to the
        /// dodge there.
        /// </summary>
        public void Trigger(object payload = null)
        {
            trap.dodgeModifier = 2;
            EndEncounter();
            Game.Instance.RunEncounter(new EncounterTrap(sceneDungeon, rf));
        }

        public bool HasFreezeSpell()
        {
            return Spells.IsSpellKnownByPlayer(freezeSpellId);
        }

        public bool HasDispelMagic()
        {
            return Spells.IsSpellKnownByPlayer(dispelSpellId);
        }

        public string FreezeTooltip()
        {
            string name = freezeSpell.template.GetName();
            // An unknown spell returns a short notice instead of the full tooltip.
            if(!HasFreezeSpell())
            {
                return name + " Spell is not available.";
            }

            string desc = SpellTooltipTemplate();
            string stamina = Tag.Stamina(GetStaminaCost());
            desc = desc.Replace("[Title]", Tag.Title("Freeze Mechanism"));
            desc = desc.Replace("[Description]", "The most ingenious trap is rendered inert encased in ice.");
            desc = desc.Replace("[Stamina Cost]", "Stamina Cost: " + stamina);
            desc = desc.Replace("[Success]", Tag.Success("Success:") + " Disarm trap.");
            // A known, affordable spell removes the error placeholder entirely; otherwise the
            // stamina message is inserted on its own line.
            if (!HasFreezeSpell())
            {
                desc = desc.Replace("[Error]", "\n" + Tag.Bad("You haven't learned the " + name + " spell."));
            }
            else if (Game.Instance.player.Stamina < GetStaminaCost())
            {
                desc = desc.Replace("[Error]", "\n" + Tag.Bad("You don't have enough stamina to cast this spell."));
            }
            else
            {
                desc = desc.Replace("[Error]", "");
            }
            return desc;
        }

        /// <summary>
        /// Built like FreezeTooltip, checking the dispel spell instead.
        /// </summary>
        public string DispelTooltip()
        {
            string name = dispelSpell.template.GetName();
            if(!HasDispelMagic())
            {
                return name + " is not available.";
            }

            string desc = SpellTooltipTemplate();
            string stamina = Tag.Stamina(GetStaminaCost());
            desc = desc.Replace("[Title]", Tag.Title("Dispel Magic"));
            desc = desc.Replace("[Description]", "Dispells the threads of enchantment.");
            desc = desc.Replace("[Stamina Cost]", "Stamina Cost: " + stamina);
            desc = desc.Replace("[Success]", Tag.Success("Success:") + " Disarm trap.");
            if (!HasDispelMagic())
            {
                desc = desc.Replace("[Error]", "\n" + Tag.Bad("You haven't learned the " + name + " spell."));
            }
            else if (Game.Instance.player.Stamina < GetStaminaCost())
            {
                desc = desc.Replace("[Error]", "\n" + Tag.Bad("You don't have enough stamina to cast this spell."));
            }
            else
            {
                desc = desc.Replace("[Error]", "");
            }
            return desc;
        }

        /// <summary>
        /// Placeholder skeleton filled by the spell tooltips; [Success] and [Error] share one line,
        /// so each error text begins with its own newline.
        /// </summary>
        public string SpellTooltipTemplate()
        {
            string s = "";
            s += "[Title]\n";
            s += "[Description]\n";
            s += "[Stamina Cost]\n";
            s += "[Success]";
            s += "[Error]";
            return s;
        }

        public void Freeze(object payload=null)
        {
            float cost = GetStaminaCost();
            text = "A steady stream of frigid air blows upon the mechanism, encasing it in ice. It is disabled.";
            Cast(freezeSpell, cost, text);
        }

        public void DispelMagic(object payload = null)
        {
            float cost = GetStaminaCost();
            // This local shadows the text field; Cast copies it into the field so later menu
            // refreshes show it.
            string text = "The [device] begins to vibrate with a low hum. The vibration gains in speed and volume. Suddenly, there is an explosion of magical light, like tiny shards of glass. The spell has been broken.";
            text = text.Replace("[device]", rf.name);
            Cast(dispelSpell, cost, text);
        } 

        /// <summary>
        /// Common spell path: shows the narration, plays the spell's particles, deducts stamina and
        /// disarms, then may grant school experience.
        /// </summary>
        void Cast(Spell spell, float staminaCost, string text)
        {
            this.text = text;
            UpdateText(text, true);
            HUDController.Instance.currentScene.DoSpellParticleEffects(spell);
            Game.Instance.player.Stamina -= staminaCost;
            Disarm();

            var progressionObject = MagicProgressionConfig.Config;
            // On a successful roll against the configured cast chance, the first entry of the XP
            // gain table is credited to the spell's school; a failed roll grants nothing.
            if (Defiance.ExtensionMethodFloat.Roll(progressionObject.xpOnCastChance))
            {
                MagicXPGainData data = progressionObject.xpGainData[0];
                Game.Instance.player.statExp.Add(spell.template.GetSchool(), data, false);
            }
        }
        #endregion
        #region Thieves Tools

        bool HasThievesTools()
        {
            return tools != null;
        }

        /// <summary>
        /// Without tools the tooltip still shows a success chance with no quality bonus and a
        /// default 50% break chance.
        /// </summary>
        string ThievesToolsTooltip()
        {
            float qualityBonus = 0;
            float breakChance = 50;
            if (HasThievesTools())
            {      
                qualityBonus = tools.useEffect;
                breakChance = tools.breakChance;
            }

            // Success chance is Stealth against the disarm DC, plus the tools' use effect.
            string s = Tag.Title($"Disarm - {Game.Instance.player.ChanceOfSuccess(Stat.Stealth, trap.disarmDC, qualityBonus)}%");
            s += $"\n<style=skill>{Stat.Stealth} Skill: {trap.disarmDC}</style>";
            s += $"\n<style=success>Success:</style>  Trap disarmed.";
            s += $"\n<style=fail>Failure:</style> Triggers the trap.";
            s += $"\n{breakChance}% chance of breaking thieves tools upon failure.";
            if (!HasThievesTools())
            {
                s += Tag.Bad($"\nNo thieves tools in your inventory.");
            }
            return s;
        }

        void UseThievesTools(object payload = null)
        {
            // Opens a Stealth skill-check card; the roll it produces comes back through
            // CompleteThievesTools.
            int dc = trap.disarmDC;
            EventCardManager.CardSkillCheck(Stat.Stealth, dc,
                CompleteThievesTools, null);
        }

        void CompleteThievesTools(int roll)
        {
            // The tools' use effect adds to the check, so this step expects tools to be present.
            SkillTestResult skillTest = Game.Instance.player.SkillCheck(Stat.Stealth, trap.disarmDC, tools.useEffect, roll);
            string cardHeader = "Success!";
            if(skillTest.Fail)
            {
                cardHeader = "Fail";
            }
            EventCardData data = new EventCardData(cardHeader, Stat.Stealth.ToString(), "",
                                                    EventCardAction.None, null, "", true,
                                                    skillTest.resultString, skillTest.total.ToString(),
                                                    skillTest.resultLabels, skillTest.DisplayDifficulty);
            // The skill result travels as the card payload, and the outcome is applied only once
            // the player closes the card.
            data.onClose = ThievesToolsFinal;
            data.payload = skillTest;
            EventCardManager.QueueEventCard(data);
        }

        /// <summary>
        /// Applies the outcome: success disarms; any failure adds 20 stress, a plain failure uses
        /// up the tools and Continue sends the player into the full trap encounter with the +2
        /// dodge bonus, and a critical failure springs the trap at once and destroys the tools.
        /// </summary>
        void ThievesToolsFinal(object payload=null)
        {
            SkillTestResult skillTest = (SkillTestResult)payload;
            if (skillTest.Fail)
            {
                titleText = "Triggered Trap!";
                Game.Instance.player.IncreaseStress(20);
                text = utility.Choose(
                    "You tried your best, but the trap's creator proved better.  The trap is sprung.",
                    "The trap is too difficult, you end up triggering it.",
                    "This trap is beyond your skill and you trigger it.",
                    "Disarming the trap was enjoyable, up until the point when you triggered it.",
                    "Everything was going well, until you triggered the trap."
                    );
                if(skillTest.CritFail)
                {
                    text = "Moments into the attempt, you [fumble], [breaking] your tool inside the mechanism and triggering the trap!";
                    // Each bracketed word is replaced using the listed alternatives to vary the
                    // fumble line.
                    text = text.Replace("[fumble]", new string[] { "fumble", "make a rookie mistake", "blunder", "sneeze", "slip", "become distracted" });
                    text = text.Replace("[breaking]", new string[] { "breaking", "jamming", "dropping", "releasing" });
                    // The trap fires right here and its outcome text is appended, so no separate
                    // trap encounter follows; the menu is left with only Leave.
                    text += trap.Trigger(utility.random);
                    UpdateText(text, true);
                    EncounterMenu.Clear();
                    EncounterMenu.MenuAdd("Leave", EndEncounter);
                    // Broken tools are also taken out of the inventory.
                    tools.Break();
                    Game.Instance.player.inventory.Remove(tools);
                }
                else
                {
                    // A normal failure only calls Use, leaving the tools in the inventory.
                    tools.Use();
                    EncounterMenu.Clear();
                    UpdateText(text, true);
                    EncounterMenu.MenuAdd("Continue", Trigger);
                }
            }
            else
            {
                text = utility.Choose(
                    "Though the trap was clever, you proved the smarter.",
                    "The trap was simpler than expected and easily disarmed.",
                    "Your skill pays off!  The trap is disarmed.",
                    "Though more difficult than expected, your calm persistence prevailed.");
                UpdateText(text, true);
                // Success text is shown before Disarm rebuilds the menu.
                Disarm();
            }
        }

        #endregion

        #region Ten Foot Pole

        bool HasTenFootPole()
        {
            return pole != null;
        }

        string TenFootPoleTooltip()
        {
            string s = Tag.Title("Ten Foot Pole");
            s += "\nTrigger the trap from a safe distance, breaking the pole in the process.";
            if (!HasTenFootPole())
            {
                s += Tag.Bad($"\nNo Ten Foot Pole in your inventory.");
            }
            return s;
        }

        /// <summary>
        /// Triggers the trap from range: the trap sound plays, the pole breaks and the trap counts
        /// as disarmed.
        /// </summary>
        void UseTenFootPole(object payload=null)
        {
            trap.PlaySound();
            text = "Your trusty 10 foot pole triggered the trap early!  " + utility.Choose("Sadly", "Unfortunately", "Giving all it had to give", "Lovingly crafted for this singular purpose") + ", the pole was destroyed.";
            LoggerEx.Log(text);
            UpdateText(text, true);
            pole.Break();
            Disarm();
        }

        #endregion

    }
}
