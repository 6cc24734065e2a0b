using UnityEngine;
using Defiance;
using Archmage;
using Archmage.Combat;
using Archmage.Quests;
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Defiance.SaveSystem;

namespace Archmage
{
    public class EncounterTrap : Encounter
    {
        private Dungeon dungeon;
        private SceneDungeon sceneDungeon;
        private Trap trap;
        [Design] static int injurychance = 16;
        private RoomFeatureDungeon rf;
        private string trapDescription;
        private int playerSkillLevel;
        private int initialActionPoints;
        private float staminaCost = 5;

        public EncounterTrap(SceneDungeon _sceneDungeon, RoomFeatureDungeon _rf)
        {
            sceneDungeon = _sceneDungeon;
            dungeon = sceneDungeon.dungeon;
            rf = _rf;
            trap = rf.Trap;
        }

        public override bool Setup()
        {
            SetupActionPointSystem(true, false, Stat.Perception);
            initialActionPoints = Game.Instance.player.ActionPoints;
            playerSkillLevel = (int)Game.Instance.player.GetTotalStatValue(Stat.Perception);
            titleText = rf.name.Capitalize() + " Trapped!";
            SetImage("trap");
            trapDescription = trap.GetTrapDescription();
            MasterAudioObjectController.PlaySound(trap.triggerSound);
            Game.Instance.player.MaxOutStress();
            return true;
        }

        private void RefreshMenu()
        {
        }

        public void LeaveAndInteract(object payload = null)
        {
            EndEncounter();
            rf.OnClick(sceneDungeon);
        }

        public void Leave(object payload = null)
        {
            EndEncounter();
        }

        public override void StartMenu(object payload = null)
        {
            string icons = "";
            for (int i = 0; i < Game.Instance.player.ActionPoints; i++)
            {
                icons += Tag.Icon("actionpoint");
            }
            text = "[trap]\n\nYour Perception of [perception] allows the use of [apmax] Action Points before impact.\n\n[effect]\n\nAction Points remaining: [ap]";
            if (trap is ColdTrap)
            {
                text = text.Replace("[effect]", "Trap saps you for [min] - [max]% of your stamina.");
            }
            else
            {
                text = text.Replace("[effect]", "Trap inflicts [min] - [max] [damagetype] damage.");
            }
            text = text.Replace("[trap]", trapDescription);
            text = text.Replace("[perception]", Game.Instance.player.GetTotalStatValue(Stat.Perception).ToString());
            text = text.Replace("[apmax]", initialActionPoints.ToString());
            text = text.Replace("[min]", trap.damageMin.ToString());
            text = text.Replace("[max]", trap.damageMax.ToString());
            text = text.Replace("[damagetype]", trap.damageType.ToString());
            text = text.Replace("[ap]", icons);
            UpdateText(text);
            EncounterMenu.Clear();
            EncounterMenu.SetTopMenu(new Action<object>(StartMenu));
            bool known = Spells.IsSpellKnownByPlayer(trap.counterSpell);
            Spell spell = Spells.GetSpellByTemplateId(trap.counterSpell);
            if (known)
            {
                EncounterMenu.MenuAdd("Quick Cast " + spell.template.GetName(), SpellToolTip(spell), new Action<object>(Cast), Game.Instance.player.Stamina >= staminaCost, spell);
            }
            else
            {
                EncounterMenu.MenuAdd("Quick Cast " + spell.template.GetName(), "You do not know this spell.", null, false, false);
            }
            EncounterMenu.MenuAdd("Dodge", DodgeToolTip(), new Action<object>(Dodge));
        }

        public string SpellToolTip(Spell spell)
        {
            return (Tag.Title("Quick Cast [name]") + "\nStamina Cost: [stamina]\n<style=success>Success:</style>  Avoid taking damage.").Replace("[stamina]", Tag.Stamina((int)staminaCost)).Replace("[name]", spell.template.GetName());
        }

        void Cast(object payload = null)
        {
            Spell spell = payload as Spell;
            if (spell == null)
            {
                DLogger.Error("Couldn't find spell to cast for EncounterTrap");
                return;
            }
            titleText = "Avoided!";
            text = trap.GetSpellResult();
            UpdateText(text);
            trap.PlaySound();
            HUDController.Instance.currentScene.DoSpellParticleEffects(spell);
            Game.Instance.player.Stamina -= staminaCost;
            Game.Instance.player.DecreaseStress(20);
            trap.state = TrapState.Disarmed;
            MagicProgressionConfig config = MagicProgressionConfig.Config;
            if (config.xpOnCastChance.Roll())
            {
                MagicXPGainData xpgain = config.xpGainData[0];
                Game.Instance.player.statExp.Add(spell.template.GetSchool(), xpgain);
            }
            EncounterMenu.Clear();
            EncounterMenu.SetTopMenu(new Action<object>(StartMenu));
            EncounterMenu.MenuAdd(GetContinueDescription(), new Action<object>(LeaveAndInteract));
            EncounterMenu.MenuAdd("Leave", new Action<object>(Leave));
        }

        public string DodgeToolTip()
        {
            string tooltip = Tag.Title(string.Format("Dodge - {0}%", Game.Instance.player.ChanceOfSuccess(Stat.Athletics, trap.difficulty, trap.dodgeModifier)));
            tooltip += string.Format("\n<style=skill>{0} Skill: {1}</style>", Stat.Athletics, trap.difficulty);
            tooltip += string.Format("\n<style=success>Success:</style>  Avoid taking damage.");
            if (trap is ColdTrap)
            {
                tooltip += string.Format("\n<style=fail>Failure:</style> Saps {0}-{1}% stamina.", trap.damageMin, trap.damageMax);
            }
            else
            {
                tooltip += string.Format("\n<style=fail>Failure:</style> Take {0}-{1} {2} damage.", trap.damageMin, trap.damageMax, trap.damageType.ToString());
            }
            return tooltip;
        }

        void Dodge(object payload = null)
        {
            EventCardManager.CardSkillCheck(Stat.Athletics, trap.difficulty, CompleteDodge);
        }

        void CompleteDodge(int roll)
        {
            SkillTestResult result = Game.Instance.player.SkillCheck(Stat.Athletics, trap.difficulty, trap.dodgeModifier, roll);
            string title = "Success!";
            if (result.Fail)
            {
                title = "Fail";
            }
            EventCardManager.QueueEventCard(new EventCardData(title, "athletics", "", EventCardAction.None, null, "", true, result.resultString, result.total.ToString(), result.resultLabels, result.DisplayDifficulty) { onClose = DodgeFinal, payload = result });
        }

        void DodgeFinal(object payload = null)
        {
            System.Random random = utility.NewRandom();
            if (((SkillTestResult)payload).Fail)
            {
                titleText = "Hit!";
                text = trap.Trigger(random);
                if (injurychance.Roll(random))
                {
                    Game.Instance.player.GenerateInjury(this.trap.ToString());
                }
            }
            else
            {
                titleText = "Avoided!";
                text = "You leap out of the way and avoid taking any damage.";
                Game.Instance.player.DecreaseStress(20);
            }
            trap.PlaySound();
            UpdateText(text);
            trap.state = TrapState.Disarmed;
            EncounterMenu.Clear();
            EncounterMenu.MenuAdd(GetContinueDescription(), new Action<object>(LeaveAndInteract));
            EncounterMenu.MenuAdd("Leave", new Action<object>(Leave));
        }

        public string GetContinueDescription()
        {
            if (this.rf is Door)
                return "Open the door";
            if (this.rf is Lever)
                return "Pull the lever";
            if (this.rf.HasItem)
                return "Search the " + this.rf.name;
            return "Interact with the " + this.rf.name;
        }
    }
}
