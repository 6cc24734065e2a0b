/*
 * Runs a named player battle action while showing its name in a combat banner.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public abstract class PlayerBattleAction
    {
        protected abstract string GetName();

        protected abstract Task Run();

        public async Task Invoke()
        {
            var name = GetName();
            // Both tasks start as the list is built, so banner and action overlap; awaiting each
            // in turn finishes only when both are done.
            var tasks = new List<Task>()
            {
                SceneCombat.instance.ShowBanner(name, 2.25f),
                Run(),
            };

            foreach (var task in tasks)
            {
                await task;
            }
        }
    }

}
