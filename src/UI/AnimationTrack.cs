/*
 * Turns one animation playback into a task. AwaitAnimationResult gives true when the subclass
 * reports completion and false when it reports cancellation. Either report then detaches the
 * subclass's hooks through Dispose. A TaskCompletionSource result can be set only once. ToString
 * marks tracks that are already disposed.
 */
using System.Threading.Tasks;

namespace Archmage.UI
{
    public abstract class AnimationTrack
    {
        TaskCompletionSource<bool> animationTcs = new TaskCompletionSource<bool>();
        protected bool isDisposed;

        public async Task<bool> AwaitAnimationResult()
        {
            return await animationTcs.Task;
        }

        protected void OnComplete()
        {
            animationTcs.SetResult(true);
            Dispose();
        }

        protected void OnCancel()
        {
            animationTcs.SetResult(false);
            Dispose();
        }

        void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            DisposeInternal();
            // The flag is set after DisposeInternal runs, so any later call returns early at the
            // check above.
            isDisposed = true;
        }

        protected abstract void DisposeInternal();

        public override string ToString()
        {
            if (isDisposed)
            {
                return "(DISPOSED) " + base.ToString();
            }

            return base.ToString();
        }
    }
}
