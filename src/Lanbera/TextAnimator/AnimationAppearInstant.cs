/*
 * Reveals a character with no fade: Init lowers its alpha by 255 and Start adds the full 255 back
 * at once.
 */
namespace Lanbera.TextAnimator
{
    public class AnimationAppearInstant : Animation
    {
        //Opacity is defaulted to 0 for all chars
        public override void Init()
        {
            data.SetRelativeColor(0f, 0f, 0f, -255f);
        }

        public override void Start(float animationOffset, float textSpawnTime)
        {
            data.SetRelativeColor(0f, 0f, 0f, 255f);
        }
    }
}
