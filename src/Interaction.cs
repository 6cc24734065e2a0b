/*
 * Base for actions the player picks from a menu. GenerateMenuCommand adds an entry whose tooltip
 * comes from ToolTip and whose handler is menuMethod, which is Process unless a subclass swaps it.
 * Process stores the payload, runs the ProcessInternal hook, then spends staminaCost and passes
 * duration hours. Subclasses shape behaviour through the virtual hooks and through the fields set
 * in their constructors, which drive the tooltip text. tmpNpc and tmpPayload carry state between
 * these calls.
 */
using Defiance;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public abstract class Interaction
    {
        public string title;
        public string description;

        public bool submenu;
        public string subcommandAppear;
        public string subcommandExecute;

        public string command;
        public string completionCommand;
        /// <summary>
        /// Keys of the menus this interaction belongs to, e.g. HEXSTART.
        /// </summary>
        public List<string> menuToAppearIn = new List<string>();

        public int wellbeingGainListener;
        public int wellbeingGainSpeaker;

        public bool canSucceed = true;
        public bool canFail = false;
        public virtual int successRelationship { get; set; } = 0;
        public bool successRelationshipVaries = false;
        public string successOther = null;
        public bool failureRelationshipVaries = false;
        public int relationshipMin = -100000;
        public int relationshipMax = 100000;
        public int failRelationshipMin = 0;
        public int failRelationshipMax = 0;
        public string failOther = null;
        public bool repeatCheck;
        public bool repeatIsFail;
        public int repeatEvery;
        public bool repeatOnceADay;
        public bool repeatOnceEver;
        public int duration = 0;
        public MemoryType verb;
        public bool recordInteraction = true;
        public Stat skill = Stat.None;
        public Stat opposedSkill = Stat.None;
        public int difficulty;
        public string flavor;
        public bool notImplemented = false;

        public float staminaCost = 0;

        public bool leaveCommand;

        /// <summary>
        /// Handler bound to the menu entry; the constructor defaults it to Process.
        /// </summary>
        public Action<object> menuMethod;
        public Action<object> submenuMethod;

        /// <summary>
        /// Set by ToolTip so later hooks can see the character the tooltip was built for.
        /// </summary>
        protected Character tmpNpc;

        public Interaction()
        {
            menuMethod = Process;
            submenuMethod = Process;
        }

        /// <summary>
        /// Stored by Process and handed to Menu.MenuAdd by GenerateMenuCommand; ClearPayload resets
        /// it to null.
        /// </summary>
        protected object tmpPayload;

        public void ClearPayload()
        {
            tmpPayload = null;
        }

        /// <summary>
        /// The entry is always added and is only disabled when staminaCost exceeds current stamina
        /// or the action is not implemented. Equal values still allow it, e.g. a cost of 20 with 20
        /// stamina.
        /// </summary>
        public virtual void GenerateMenuCommand(Scene s, Character npc)
        {
            bool canSelect = true;
            if (staminaCost > Game.Instance.player.Stamina)
            {
                canSelect = false;
            }
            if (notImplemented)
            {
                canSelect = false;
            }
            Menu.MenuAdd(GetTitle(), ToolTip(npc), command, menuMethod, canSelect, tmpPayload);
        }

        public virtual void SubMenu(object payload)
        {
            // default do nothing
        }

        protected virtual string GetTitle()
        {
            return title;
        }

        /// <summary>
        /// Builds the tooltip in a fixed order and records npc in tmpNpc as a side effect.
        /// </summary>
        public virtual string ToolTip(Character npc)
        {
            tmpNpc = npc;

            string s = ($"{GetTitle()}").Title();
            if (notImplemented)
            {
                s += $"\n{"NOT IMPLEMENTED".Bad()}";
            }
            s += $"\n{description}";
            s += SpecialDescription();
            if (skill != Stat.None)
            {
                s += $"\n{skill.ToSpacedString().TagSkill()}";
            }
            if (opposedSkill != Stat.None)
            {
                s += $" versus {opposedSkill.ToSpacedString().TagSkill()}";
            }

            s += Modifier(npc);

            // The Cost label appears only when there is time or stamina to show. Stamina is
            // truncated to an int, e.g. 20.7 shows as 20.
            if (duration > 0 || staminaCost > 0)
            {
                s = s + "\nCost:";
            }
            if (duration > 0)
            {
                s = s + " " + duration.TagTime();
            }
            if (staminaCost > 0)
            {
                s = s + " " + ((int)(staminaCost)).TagStamina();
            }

            if (repeatEvery > 0)
            {
                s = s + $"\nRepeat: Once every {TimeUIText.GetAgeInLargestTimeUnit(repeatEvery, false)}";
            }
            if (repeatOnceADay)
            {
                s = s + "\nRepeat: Once every day.";
            }
            if (repeatOnceEver)
            {
                s = s + "\nRepeat: Can only be done once.";
            }
            // Only the Success label depends on canSucceed; the relationship, wellbeing and
            // successOther parts below are appended regardless.
            if (canSucceed)
            {
                s += $"\n<style=success>Success:</style> ";
            }
            if (successRelationshipVaries)
            {
                s = s + $"{Tag.IconRelationship()} Varies.";
            }
            if (successRelationship != 0)
            {
                s += successRelationship.TagRelationship();
            }
            if (wellbeingGainListener != 0)
            {
                s = s + $"  Their Wellbeing {wellbeingGainListener.GoodBadNumber()}";
            }
            if (wellbeingGainSpeaker != 0)
            {
                s = s + $"  Your Wellbeing {wellbeingGainSpeaker.GoodBadNumber()}";
            }
            if (successOther != null)
            {
                s += $"{successOther}";
            }
            // repeatIsFail also opens the Fail section when canFail is false. The varying range
            // and failRelationshipMax can both be shown.
            if (canFail || repeatIsFail)
            {
                s = s + "\n<style=fail>Fail:</style>";
                if (failureRelationshipVaries)
                {
                    s = s + $" {Tag.IconRelationship()} {failRelationshipMin} to {failRelationshipMax}";
                }
                if (failRelationshipMax != 0)
                {
                    s = s + $" {failRelationshipMax.TagRelationship()}";
                }
                if (failOther != null)
                {
                    s += $"{failOther}";
                }
            }
            if (flavor != null)
            {
                s = s + $"\n" + Tag.Flavor(flavor);
            }
            return s;
        }

        /// <summary>
        /// The default ignores commandString and rests on SpecialRequirementsMet, which is true
        /// unless overridden.
        /// </summary>
        public virtual bool ShowInMenu(string commandString, Character npc)
        {
            return SpecialRequirementsMet(npc);
        }

        protected virtual bool SpecialRequirementsMet(Character npc)
        {
            return true;
        }

        protected virtual string Modifier(Character npc)
        {
            return "";
        }

        /// <summary>
        /// ProcessInternal runs before any cost is applied. Stamina is reduced only for a positive
        /// cost, and PassHours is called even when duration is 0.
        /// </summary>
        public virtual void Process(Object payload)
        {
            tmpPayload = payload;

            ProcessInternal();

            if (staminaCost > 0)
            {
                Game.Instance.player.Stamina -= staminaCost;
            }
            Game.Instance.PassHours(duration);
        }
        protected virtual void ProcessInternal()
        {
        }

        public virtual string FailResponse()
        {
            return "";
        }

        public virtual string SuccessResponse()
        {
            return "";
        }

        protected virtual string SpecialDescription()
        {
            return "";
        }
    }
}
