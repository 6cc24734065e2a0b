using System.Threading.Tasks;

namespace Archmage
{
    public abstract partial class GraphicBattleObject
    {
        /// <summary>
        /// Base visuals have no animations, so the named animation is skipped and the task is
        /// already complete.
        /// </summary>
        public virtual Task PlayAnimation(string animationName)
        {
            return Task.CompletedTask;
        }
    }
}
