/*
 * Turns this object around its z axis to show the hour of the game day. The angle is set directly
 * at start and animated one hour at a time whenever hours pass.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Defiance;

namespace Archmage
{
	public class RotateToTimeOfDay : MonoBehaviour
	{
		WorldDate lastUpdated;

		void Start ()
		{
			SetPositionWithoutAnimation();
		}

		void OnEnable()
		{
			// The listener is added in OnEnable and removed in OnDisable, so re-enabling the object
			// registers it again.
			Messenger<float>.AddListener(Events.PassHours, StartRotating);
		}

		void Awake()
		{
			// Child moons, inactive ones included, get ids in hierarchy order starting at 0.
			var moons = GetComponentsInChildren<UIMoon>(true).ToList();
			
			for(int a = 0, moonsLength = moons.Count; a < moonsLength; a++)
			{
				moons[a].id = a;
			}
		}

		void OnDisable()
		{
			Messenger<float>.RemoveListener(Events.PassHours, StartRotating);
		}

		void Update()
		{
			if (Game.Instance?.Now == null) return;
			if (lastUpdated != Game.Instance.Now)
			{
				lastUpdated = Game.Instance.Now;
			}
		}

		private void StartRotating(float hoursPassed)
		{
			float currentTime = Game.Instance.Now.Hour;
			float animationDuration = Constants.mapTravelTime/hoursPassed;
			// Queues one delayed rotation per hour, each lasting animationDuration. For example,
			// with Hour 10 and 3 hours passed, the targets are about 152.1, 136.9 and 121.7
			// degrees, delayed by 3, 2 and 1 durations, so the lowest hour's target plays first.
			for(int i =0; i < hoursPassed; i++){
				 // C# % keeps the sign, so when i is larger than the hour the angle comes out
				 // negative.
				 var targetRotationNum = ((currentTime - i) % 24) / 24 * 365;
				 float smoothingOffset = animationDuration * (hoursPassed - i);

				 this.StartCoroutine(SmoothRotate(
					transform,
					new Vector3(0, 0, targetRotationNum),
					animationDuration,
					smoothingOffset
				 ));
			}
		}

		private void SetPositionWithoutAnimation()
		{
			// For example, hour 6 gives 6 / 24 * 365 = 91.25 degrees.
			var targetRotationNum = Game.Instance.Now.Hour % 24f / 24f * 365f;
			transform.eulerAngles = new Vector3(
				0,
				0,
				targetRotationNum
			);
		}

		private IEnumerator SmoothRotate(Transform bodyTransform, Vector3 targetRotation, float seconds, float delay)
		{
			yield return new WaitForSeconds(delay);

			//Never rotate the body back (green HP orb)
			var startRotation = bodyTransform.eulerAngles;
			if (startRotation.z > targetRotation.z)
			{
				bodyTransform.eulerAngles = targetRotation;
				yield break;
			}
			    
			var t = 0.0f;
			// The loop ends on the frame where t passes 1, and SmoothStep clamps t, so the last
			// frame lands exactly on the target.
			while ( t <= 1.0 )
			{
			    t += Time.deltaTime / seconds;
			    bodyTransform.eulerAngles = Vector3.Lerp (
			        startRotation, 
			        targetRotation, 
			        Mathf.SmoothStep (0f, 1f, t)
			    );
			    yield return null;
			}
		}
	}
}
