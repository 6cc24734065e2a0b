/*
 * A lever that only sets off a trap. It starts trapped; once disarmed, pulling it just shows one
 * of three messages saying it does nothing. Clicks go through the dungeon's Search before the
 * first pull, and ProcGenTrigger disarms and pulls it during generation without animation.
 */
using UnityEngine;

namespace Archmage
{
    public class LeverTrap : Lever 
    {
        // Prefab Constructor
        public LeverTrap() : base()
        {
            name = "trapped lever";
            // Starts trapped, so the first click springs the trap through SceneDungeon.
            Trapped = true;
        }

        protected override void OnClickInternal(SceneDungeon sceneDungeon)
        {
            if (Trapped)
            {
                sceneDungeon.SpringTrap(this);
            }
            else
            {
                // A disarmed, unpulled lever is pulled only when Search returns true; otherwise
                // the click does nothing. After the pull, each click just calls Search again.
                if (!clicked && sceneDungeon.dungeon.Search(this))
                {
                    clicked = true;
                    TriggerPulledVisualsAndSFX();
                    var popupOptions = new string[3] { "The lever is either broken, or never served a purpose.",
                                     "Further inspection reveals the lever was designed solely to trigger a trap.",
                                     "This normal looking lever is remarkable in only one regard: it does nothing."};
                    clickDescription = Defiance.utility.Choose(popupOptions);
                }
                else if (clicked)
                {
                    sceneDungeon.dungeon.Search(this);
                }
            }
        }

        // General Purpose Functions
        public override bool IsClickable()
        {
            // Clickable until pulled, and after that only while a description is set.
            return !clicked || clickDescription != null;
        }

        // Trigger Logic
        public override void ProcGenTrigger()
        {
            // Does not call the base ProcGenTrigger; it sets clicked, clears Trapped and picks the
            // description itself.
            clicked = true;
            clickDescription = Defiance.utility.Choose(new string[3] { "The lever is either broken, or never served a purpose.",
                                     "Further inspection reveals the lever was designed solely to trigger a trap.",
                                     "This normal looking lever is remarkable in only one regard: it does nothing." });
            Trapped = false;
            this.TriggerPulledVisualsAndSFX(false);
        }
    }
}
