/*
 * Provides a combat wait button. It is enabled only inside a battle, broadcasts WaitAction on left
 * click, and reports the click as handled. Its tooltip describes ending the turn and converting
 * unused AP.
 */
using Defiance;

namespace Archmage
{
    public class UIButtonMeditation : UIButton
    {       
        public override string Prefab => "UI/Buttons/Combat Wait Button";

        protected override bool IsEnabledInternal()
        {
            if (Game.Instance.sceneSetup != SceneSetup.InsideBattle)
            {
                return false;
            }
            return true;
        }

        public override bool OnClickedLeft()
        {
            Messenger.Broadcast(Events.WaitAction);
            // Returning true makes the base class broadcast Click, not PlayerActionDenied.
            return true;
        }

        public override string GetTooltip()
        {
            return Tag.Title("Focus") + "\nEnd the current combat turn.\nUnused AP  " + Tag.AP() + "  is converted to Ara";
        }
    }
}
