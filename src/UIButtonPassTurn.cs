/*
 * Provides a combat button that, on wake, registers itself with the PlayerAction tag and the
 * player's owner context. A left click ends the turn through SceneCombat.
 */
using Archmage.Combat;
using Defiance;

namespace Archmage
{
    public class UIButtonPassTurn : UIButton
    {
        public override string Prefab => "UI/Buttons/Combat Pass Button";

        void Awake()
        {
            // The PlayerAction tag lets UIElementManager enable or disable this button with the
            // other player-action elements, as the run button does.
            uiTag = UI.UIElementTag.PlayerAction;
            Archmage.DataStructure.Context context = Game.Instance.player.GetOwnerContext();
            Setup(null, context);
        }

        protected override void SetupInternal()
        {
        }


        public override bool OnClickedLeft()
        {
            SceneCombat.EndTurn();
            return true;
        }

        public override string GetTooltip()
        {            
            return Tag.Title("Pass Turn") + "\nEnd the current combat turn.\nUnused Ara " + Tag.Ara() + " is saved and can be used on the next turn.";           
        }
    }
}
