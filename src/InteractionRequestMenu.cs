/*
 * Adds the Request entry to the talk menu. Choosing it calls RequestMenu directly, which lists the
 * available interactions and an End Request option, and registers EndRequest as the callback for
 * leaving the menu.
 */
using UnityEngine;
using static Defiance.utility;

namespace Archmage
{
    public class InteractionRequestMenu : InteractionNPC
    {
        public InteractionRequestMenu() : base()
        {
            menuToAppearIn.Add("TALK");
            title = "Request";
            description = "Ask a question or a favor.";
            command = "REQUEST";
            completionCommand = "REQUEST";
            relationshipMin = Relationship.AmbivalentMin();
            relationshipMax = 100000;
            duration = 0;
            submenu = true;
            menuMethod = SubMenu;
        }

        public override void GenerateMenuCommand(Scene s, Character npc)
        {
            // Calling RequestMenu directly bypasses the base Process, so no repeat check or
            // talk-time cost applies to opening the submenu.
            Menu.MenuAdd(GetTitle(), description, command, RequestMenu);
        }
        protected override void ProcessInternal()
        {
        }

        public static void RequestMenu(object payload)
        {
            Menu.ProcessInteractions();

            Menu.MenuAdd("End Request", "", "CANCEL", EndRequest);
            Menu.RegisterMenuLeaveCallback(EndRequest);
        }

        private static void EndRequest(object payload = null)
        {
        }
    }
}
