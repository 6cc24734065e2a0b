/*
 * Base class for per-character animations: TextAnimator calls Init once the mesh is built, Start
 * when the character is revealed, then Update each frame; setting cleanup asks for removal.
 */
namespace
    Lanbera.TextAnimator
{
    public class Animation
    {
        public CharData data;

        public bool cleanup;
        public bool continuous;

        protected float animationOffset;

        public virtual void Init()
        {
        }

        public virtual void Start(float animationOffset, float textSpawnTime)
        {
            this.animationOffset = animationOffset;
        }

        public virtual void Update(float deltaTime)
        {
            deltaTime = ApplyAnimationOffset(deltaTime);
        }

        /// <summary>
        /// Subtracts the start offset from the first delta only, then zeroes it, so an offset of
        /// -0.005 turns a 0.016 frame into 0.021.
        /// </summary>
        protected float ApplyAnimationOffset(float deltaTime)
        {
            if (animationOffset != 0)
            {
                deltaTime -= animationOffset;
                animationOffset = 0;
            }

            return deltaTime;
        }
    }
}
