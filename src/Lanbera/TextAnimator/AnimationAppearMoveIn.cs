/*
 * Slides a character into place: Init shifts its four vertices by positionStart scaled by point
 * size, and each Update moves a tracked offset toward zero, applies only this frame's change to
 * the mesh, and requests cleanup once the first vertex's offset is zero.
 */
using UnityEngine;

namespace Lanbera.TextAnimator
{
    public class AnimationAppearMoveIn : Animation
    {
        public Vector3 positionStart = new Vector3(4f, 0f, 0f);
        public float duration = 0.04f;

        Vector3 positionStartAdjusted;

        Vector3[] positionsRelative = new Vector3[4];

        public override void Init()
        {
            positionStartAdjusted = new Vector3(data.info.pointSize * positionStart.x, data.info.pointSize * positionStart.y, data.info.pointSize * positionStart.z);
            for (int i = 0, c = positionsRelative.Length; i < c; i++)
            {
                positionsRelative[i] += positionStartAdjusted;
            }
            data.SetRelativeVerticesPositions(positionsRelative);
        }

        public override void Update(float deltaTime)
        {
            deltaTime = ApplyAnimationOffset(deltaTime);
            Vector3[] verticesPrev = new Vector3[4];
            positionsRelative.CopyTo(verticesPrev, 0);
            // The speed covers the whole start offset in duration: point size 10 gives a 40-unit
            // start, so at duration 0.04 and a 0.016 s frame each vertex moves 16 units.
            float distance = deltaTime * (Vector3.Distance(positionStartAdjusted, Vector3.zero) * (1f / duration));

            for (int i = 0, c = positionsRelative.Length; i < c; i++)
            {
                positionsRelative[i] = Vector3.MoveTowards(positionsRelative[i], Vector3.zero, distance);
                // Leaves new minus old offset, the change for this frame, because
                // SetRelativeVerticesPositions adds to the mesh rather than setting it.
                verticesPrev[i] -= positionsRelative[i];
                verticesPrev[i] *= -1f;
            }
            data.SetRelativeVerticesPositions(verticesPrev);

            if (positionsRelative[0] == Vector3.zero)
            {
                cleanup = true;
            }
        }
    }
}
