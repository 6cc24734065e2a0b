/*
 * Jitters a character without end: it marks itself continuous so it never holds up completion,
 * moves its four vertex offsets toward a random target within ±pointSize×bound×strength, and draws
 * a new target whenever the first vertex arrives.
 */
using UnityEngine;

namespace Lanbera.TextAnimator
{
	public class AnimationContinuousShake : Animation
    {
		public float duration = 0.025f;
		public float strength = 1f;
		public float boundX = 0.05f;
		public float boundY = 0.0625f;

		Vector3[] positionsRelative = new Vector3[4];
		Vector3 targetRelative = Vector3.zero;

		public override void Init()
        {
			continuous = true;
		}

        public override void Update(float deltaTime)
        {
			deltaTime = ApplyAnimationOffset(deltaTime);
			float multiplierX = data.info.pointSize * boundX * strength;
			float multiplierY = data.info.pointSize * boundY * strength;

			Vector3[] verticesPrev = new Vector3[4];
			positionsRelative.CopyTo(verticesPrev, 0);
			// The speed covers the gap to the target in duration; the first target is zero, so the
			// first frame moves nothing and draws a real target at once.
			float speed = deltaTime * (Vector3.Distance(Vector3.zero, targetRelative) * (1f / duration));

			for (int i = 0, c = positionsRelative.Length; i < c; i++)
			{
				positionsRelative[i] = Vector3.MoveTowards(positionsRelative[i], targetRelative, speed);
				verticesPrev[i] -= positionsRelative[i];
				verticesPrev[i] *= -1f;
			}
			data.SetRelativeVerticesPositions(verticesPrev);

			if (positionsRelative[0] == targetRelative)
			{
				targetRelative = new Vector3(Random.Range(-multiplierX, multiplierX), Random.Range(-multiplierY, multiplierY), 0);
			}
		}
    }
}
