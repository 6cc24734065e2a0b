/*
 * Bobs a character up and down without end: marked continuous, it sets each vertex's y offset to
 * pointSize×boundY×sin(time/(duration/4)) and applies only the change since the last frame.
 */
using UnityEngine;

namespace Lanbera.TextAnimator
{
	public class AnimationContinuousSing : Animation
	{
		public float duration;
		public float charOffset;
		public float boundY;

		Vector3[] positionsRelative = new Vector3[4];
		float time;

		public override void Init()
		{
			continuous = true;
		}

		public override void Start(float animationOffset, float textSpawnTime)
		{
			base.Start(animationOffset, textSpawnTime);
			// Seeds the phase with the reveal time plus index×charOffset, so with charOffset 0.125
			// each character is 0.125 s further along the wave than the one before it and the line
			// ripples.
			time += textSpawnTime + data.info.index * charOffset;
		}

		public override void Update(float deltaTime)
		{
			deltaTime = ApplyAnimationOffset(deltaTime);
			time += deltaTime;

			float multiplierY = data.info.pointSize * boundY;
			// Sin(t / (duration/4)) has a period of about 1.57 × duration.
			float durationQuarter = duration * 0.25f;
			float target = multiplierY * Mathf.Sin(time / durationQuarter);

			Vector3[] verticesPrev = new Vector3[4];
			positionsRelative.CopyTo(verticesPrev, 0);
			
			for (int i = 0, c = positionsRelative.Length; i < c; i++)
			{
				positionsRelative[i].y = target;
				verticesPrev[i] -= positionsRelative[i];
				verticesPrev[i] *= -1f;
			}
			data.SetRelativeVerticesPositions(verticesPrev);
		}
	}
}
