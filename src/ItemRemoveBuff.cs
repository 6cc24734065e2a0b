using System;

namespace Archmage
{
    /// <summary>
    /// Base for items that remove one buff type from the player outside battle.
    /// </summary>
    public abstract class ItemRemoveBuff : Item
    {
		protected BuffType buffToRemove;

        protected override void UseInternal(Random random = null)
        {

            // In battle, using the item removes nothing.
            if (Game.Instance.sceneSetup != SceneSetup.InsideBattle)
                Game.Instance.player.RemoveBuffByType(buffToRemove);
        }
    }
}
