/*
 * Provides the Talk entry on the start menu and the talk menu it opens. TalkMenu lists the
 * interactions and falls back to the home's start menu when the player is at home with nobody to
 * talk to. At home with an NPC it also adds the People option and a highlighted Leave entry.
 * EndTalk, run on cancel or on leaving the menu, hides the NPC dialog outside buildings.
 */
using UnityEngine;
using static Defiance.utility;

namespace Archmage
{
    public class InteractionTalkMenu : InteractionNPC
    {
        public InteractionTalkMenu() : base()
        {
            menuToAppearIn.Add("START");
            title = "Talk";
            description = "TODO: ADD DESCRIPTION";
            command = "TALK";
            completionCommand = "TALK";
            relationshipMin = -100000;
            relationshipMax = 100000;
            canSucceed = false;
            leaveCommand = true;
        }

        protected override string SpecialDescription()
        {
            return $"Speak with {Game.Instance.CurrentNPC.FirstName}";
        }

        public override void GenerateMenuCommand(Scene s, Character npc)
        {
            // Links straight to TalkMenu, skipping the base Process and its checks.
            Menu.MenuAdd(GetTitle(), "", command, TalkMenu);
        }
        protected override void ProcessInternal()
        {
        }

        public static void TalkMenu(object payload)
        {
            string endTalk = "End Talk";
            Menu.ProcessInteractions();

            // Returns before the end entry and leave callback are added, since the start menu
            // takes over.
            if (Game.Instance.player.currentLocation is Home && Game.Instance.CurrentNPC == null)
            {
                (Game.Instance.player.currentLocation as Home).ShowStartMenu();
                return;
            }

            if (Game.Instance.player.currentLocation is Home)
            {
                PeopleList.AddPeopleMenuOption();
                endTalk = Tag.Highlight("Leave");
            }

            Menu.MenuAdd(endTalk, "", "CANCEL", EndTalk);
            Menu.RegisterMenuLeaveCallback(EndTalk);
        }

        /// <summary>
        /// Inside a building the dialog stays visible.
        /// </summary>
        public static void EndTalk(object payload = null)
        {
            if (!(Game.Instance.player.currentLocation is Building))
            {
                Messenger.Broadcast(Events.HideNPCDialog);
            }
        }
        public static void EndTalkAttack(object payload = null)
        {
            if (!(Game.Instance.player.currentLocation is Building))
            {
                Messenger.Broadcast(Events.HideNPCDialog);
            }
        }
    }
}
