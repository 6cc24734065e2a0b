/*
 * The Spine implementation. It loads the skeleton data on first use, finds the animation by name
 * and sets it on track 0, replacing whatever was playing there. The entry is wrapped in a track
 * that reports completion or interruption. An unknown name logs every available animation name and
 * returns null. Pause sets the animation state's time scale to 0, and Unpause restores the current
 * Time.timeScale.
 */
using System.Linq;
using Defiance;
using UnityEngine;
using Spine;
using Spine.Unity;

namespace Archmage.UI
{
    public class AnimationControllerSpine : AnimationController
    {
        SkeletonAnimation graphic;
        SkeletonData skeletonData;

        public AnimationControllerSpine(SkeletonAnimation graphic)
        {
            this.graphic = graphic;
        }

        protected override AnimationTrack GetAnimationTrack(string animationName, bool loop, bool randomStartTime = false)
        {
            if (skeletonData == null)
            {
                // The data is cached after the first lookup, so later calls skip the asset fetch.
                skeletonData = graphic.skeletonDataAsset.GetSkeletonData(quiet: true);
            }

            var animation = skeletonData.FindAnimation(animationName);
            if (animation == null)
            {
                string availableAnimations = skeletonData.Animations.Items.Select(x => x.Name).ToStringList("\n");
                DLogger.Error($"Could not find animation by name \"{animationName}\".\n" +
                    $"AvailableAnimations: {availableAnimations}.", ErrorSeverity.Error, ProcessTag.Animation);
                return null;
            }

            var track = graphic.state.SetAnimation(0, animation, loop);
            var newInstance = new AnimationTrackSpine(track);

            if (randomStartTime)
            {
                // Example: in a 2 s animation, a random value of 0.25 starts playback at 0.5 s.
                track.TrackTime = animation.Duration * utility.RandomRange(0f, 1f);
            }
            // The track's speed copies Time.timeScale once, when the animation starts.
            track.TimeScale = Time.timeScale;

            return newInstance;
        }

        protected override void Pause()
        {
            graphic.AnimationState.TimeScale = 0;
        }

        protected override void Unpause()
        {
            graphic.AnimationState.TimeScale = Time.timeScale;
        }
    }
}
