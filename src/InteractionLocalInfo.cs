/*
 * Defines the talk option for asking an acquaintance or closer about local knowledge, allowed once
 * per game day. The shared base processing shows the fixed SuccessResponse text, and RepeatFail
 * supplies a refusal when it was already asked today.
 */
using Lanbera.TextAnimator;
using UnityEngine;

namespace Archmage
{
    using Defiance;

    public class InteractionLocalInfo : InteractionNPC
    {
        public InteractionLocalInfo()
        {
            menuToAppearIn.Add("TALK");
            title = "Local Information";
            description = "What the locals know about this place and the surrounding area.  Like where a good place to fish is,\nwhere certain plants grow, or inside knowledge of town citizens.";
            command = "TALK_LOCALINFO";
            completionCommand = "TALK";
            relationshipMin = Relationship.AcquaintanceMin();
            relationshipMax = 100000;
            repeatCheck = true;
            repeatOnceADay = true;
            duration = 1;
            verb = MemoryType.Local;
        }

        /// <summary>
        /// Returned by the base Process when CheckRepeat finds a local-information memory dated
        /// today.
        /// </summary>
        public override string RepeatFail(Scene s, Character npc)
        {
            return utility.Choose(new string[]
            {
                "That's all I can think of, sorry!",
                "Nothing new to say.",
                "Nothing else comes to mind, maybe later I'll think of something.",
            });
        }
        public override string SuccessResponse()
        {
            return "Plant your corn early.";
        }
    }
}
