/*
 * Abstract item that, when used outside battle, hands the player to AddBuff, which subclasses
 * override to apply their buff.
 */
using System;

namespace Archmage
{
    public abstract class ItemAddBuff : Item
    {
        protected override void UseInternal(Random random = null)
        {
            if (Game.Instance.sceneSetup != SceneSetup.InsideBattle)
                AddBuff(Game.Instance.player);
        }

        protected virtual void AddBuff(Character target)
        {
        }
    }
}
