/*
 * A physical die that reports its result once it comes to rest. LateUpdate broadcasts DieResult
 * once, with resultSideValue, which this class never sets itself. Collisions broadcast a dice
 * sound scaled by impact speed. RollCompleted plays a crit or success effect and destroys the die
 * two seconds later, while a DestroyAllDie message removes it at once.
 */
using UnityEngine;

namespace Archmage
{
	public class RealDie : MonoBehaviour
	{
		private bool isSettled;
		public int resultSideValue;

		public bool isCritEffectEnabled = true;
		public bool isSuccessEffectEnabled = true;
		public int successValue = 20;

		Rigidbody dieRigidbody;
		public GameObject critEffectGo;

		void Start()
		{
			dieRigidbody = GetComponent<Rigidbody> ();
			// The die counts as settled once its rigidbody falls asleep under this threshold.
			dieRigidbody.sleepThreshold = 0.04f;
		}

		private void DieResult()
		{
			Messenger<RealDie, int>.Broadcast (Events.DieResult, this, resultSideValue);
		}

		private void LateUpdate()
		{
			// isSettled keeps the result from being broadcast more than once per die.
			if (isSettled)
			{
				return;
			}

			if (GetComponent<Rigidbody>().IsSleeping())
			{
				isSettled = true;
				DieResult();
			}
		}

		private void OnEnable()
		{
			// The listener is subscribed only while the die is enabled, so disabled dice ignore
			// DestroyAllDie.
			Messenger.AddListener (Events.DestroyAllDie, DestroyDie);
		}

		private void OnDisable()
		{
			Messenger.RemoveListener (Events.DestroyAllDie, DestroyDie);
		}

		private void OnCollisionEnter (Collision other)
		{
			// Loudness is relative speed divided by 10, so an impact at 5 gives 0.5.
			makeSound (other.relativeVelocity.magnitude / 10f);
		}

		public void makeSound ()
		{
            makeSound (dieRigidbody.velocity.magnitude / 10f);
		}

        void makeSound (float velocity)
        {
			float soundLoudness = velocity;
			Messenger<Vector3, float>.Broadcast (Events.PlayDiceSound, transform.position, soundLoudness);
		}

		public void RollCompleted ()
		{
			Destroy (gameObject, 2f);

			// A 20 takes the crit branch first. With the default successValue of 20, the success
			// branch runs for a 20 only when the crit effect is disabled.
			if (resultSideValue == 20 && isCritEffectEnabled)
			{
				DiceCritEffect ();
			} 
			else if (resultSideValue >= successValue && isSuccessEffectEnabled)
			{
				DiceSuccessEffect ();
			}
		}

		private void DiceFailedEffect ()
		{
		}

		private void DiceSuccessEffect ()
		{
			MasterAudioObjectController.PlaySound ("DiceHitGeneralSuccess");
			GetComponent<Animator> ().SetTrigger ("success");
		}

		private void DiceCritEffect ()
		{
			MasterAudioObjectController.PlaySound ("DiceHitCrit");
			critEffectGo.SetActive (true); 
		}

		private void DestroyDie ()
		{
			Destroy (gameObject);
		}
	}
}
