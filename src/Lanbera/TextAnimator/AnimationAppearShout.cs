/*
 * Makes a character swell and shrink back: each Update turns elapsed time into a target growth,
 * passes the change since the last frame to SetRelativeScale, and requests cleanup once time
 * reaches duration.
 */
using UnityEngine;

namespace Lanbera.TextAnimator
{
    public class AnimationAppearShout : Animation
    {
        public float duration = 2f;
        public float strength = 2f;

        float scaleBig;
        float currentScale;

        float time;

        public override void Start(float animationOffset, float textSpawnTime)
        {
            base.Start(animationOffset, textSpawnTime);
            scaleBig = data.info.pointSize * strength;
        }

        public override void Update(float deltaTime)
        {
            deltaTime = ApplyAnimationOffset(deltaTime);
            time += deltaTime;
            if (time > duration)
            {
                time = duration;
            }

            float halfDuration = duration * 0.5f;
            float timeCentered = time - halfDuration;
            // Equals scaleBig × time × (duration − time) / (duration/2)²: zero at both ends and
            // scaleBig at mid-duration; with duration 2 and scaleBig 20, time 1 gives 20 and time
            // 0.5 gives 15.
            float currentScaleTarget = scaleBig / ((0 - halfDuration) * (0 + halfDuration)) * (timeCentered - halfDuration) * (timeCentered + halfDuration);
            float addSize = currentScaleTarget - currentScale;
            currentScale = currentScaleTarget;

            data.SetRelativeScale(addSize);

            if (time >= duration)
            {
                cleanup = true;
            }
        }
    }
}
