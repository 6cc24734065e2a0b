using System.Collections.Concurrent;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.UI
{
    /// <summary>
    /// The base class for playing named animations, with a counted disable. Each Disable increments
    /// the counter and pauses playback. Each Enable decrements it and unpauses only when the
    /// counter reaches zero. AwaitAnimationResult gets a track from the subclass and awaits whether
    /// the animation completes (true) or is interrupted (false). It returns false at once while
    /// disabled or when no track is found.
    /// </summary>
    public abstract class AnimationController
    {
        /// <summary>
        /// Example: two Disable calls and then one Enable leave the count at 1, so playback stays
        /// paused. A second Enable brings it to 0 and unpauses.
        /// </summary>
        uint timesDisabled = 0;

        protected ConcurrentQueue<AnimationTrack> animationTracks = new();

        protected abstract AnimationTrack GetAnimationTrack(string animationName, bool loop, bool randomStartTime = false);
        protected abstract void Pause();
        protected abstract void Unpause();

        bool IsEnabled()
        {
            return timesDisabled == 0;
        }

        /// <summary>
        /// Does not await the animation complete logic.
        /// For awaiting completion logic, use the AwaitanimationResults
        /// </summary>
        /// <param name="animationName"></param>
        public async Task<bool> AwaitAnimationResult(string animationName, bool loop, bool randomStartTime = false)
        {
            // While disabled, no track is requested at all, so no animation is started.
            if (IsEnabled())
            {
                var track = GetAnimationTrack(animationName, loop, randomStartTime);
                if (track == null)
                {
                    DLogger.Error($"No animation track found for {animationName}.");
                    return false;
                }

                return await track.AwaitAnimationResult();
            }

           return false;
        }

        /// <summary>
        /// An Enable with no earlier Disable has no effect.
        /// </summary>
        public void Enable()
        {
            // This guard keeps the unsigned count from wrapping around to its maximum value.
            if (timesDisabled == 0)
            {
                return;
            }
            --timesDisabled;
            if (IsEnabled())
            {
                Unpause();
            }
        }

        public void Disable()
        {
            ++timesDisabled;
            if (!IsEnabled())
            {
                // Pause runs on every Disable call, not only on the first one.
                Pause();
            }
        }
    }
}
