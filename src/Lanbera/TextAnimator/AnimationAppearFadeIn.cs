/*
 * Fades a character in: Init lowers its alpha by 255, and each Update adds back 255/duration per
 * second until exactly 255 has been returned, then requests cleanup.
 */
using UnityEngine;

namespace Lanbera.TextAnimator
{
    public class AnimationAppearFadeIn : Animation
    {
        public float duration = 0.15f;

        float opacity;

        public override void Init()
        {
            data.SetRelativeColor(0f, 0f, 0f, -255f);
        }

        public override void Update(float deltaTime)
        {
            deltaTime = ApplyAnimationOffset(deltaTime);
            float addOpacity = deltaTime * (255f * (1f / duration));
            opacity += addOpacity;
            if (opacity >= 255f)
            {
                // Trims the overshoot: at duration 0.15 with two 0.1 s frames, 170 and then 85 is
                // added.
                addOpacity -= opacity - 255f;
                opacity = 255f;
                cleanup = true;
            }
            data.SetRelativeColor(0f, 0f, 0f, addOpacity);
        }
    }
}
