/*
 * A menu interaction labelled Leave that issues the CANCEL command, cannot succeed, is not
 * recorded, and is shown for every command and NPC.
 */
using UnityEngine;
using Defiance;

namespace Archmage
{
    public class InteractionLeave : Interaction
    {
        public InteractionLeave() : base()
        {
            title = "Leave";
            description = "";
            command = "CANCEL";
            canSucceed = false;
            recordInteraction = false;
        }

        public override bool ShowInMenu(string commandString, Character npc)
        {
            return true;
        }
    }
}
