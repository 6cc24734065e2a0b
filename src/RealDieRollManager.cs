/*
 * Rolls physical d20 dice on request. It listens through Messenger for single and multiple throw
 * events, clears any dice still in play, spawns a die prefab at a random throw position and flings
 * it with physics. Each die reports back through the DieResult event. The mode set by the last
 * request decides whether the value goes straight to the single callback or is collected until
 * every expected die has reported, and then DieRollComplete is broadcast. Only one request is
 * tracked at a time, so a new throw replaces the stored mode, callbacks and count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Archmage
{
	public class RealDieRollManager:MonoBehaviour
	{
		/// <summary>
		/// Passed as the success value when effects are off.
		/// </summary>
		private const int NoSuccessValue = -1;

		public Transform[] ThrowPositions;
		private List<int> dieResults = new List<int>();

		private Mode mode;
		private Action<int> callback;
		private Action<List<int>> multiCallback;

		private int numberOfDie;

		// Use this for initialization
		void Start () {
		}

		public void OnEnable()
		{
			// Registered in OnEnable and removed in OnDisable, so the manager only answers throws
			// while enabled.
			Messenger<Action<int>>.AddListener(Events.ThrowDie, ThrowDie);
			Messenger<Action<List<int>>,int,int>.AddListener(Events.ThrowMultipleDieWithFX, ThrowMultipleDieWithFX);
			Messenger<Action<List<int>>,int>.AddListener(Events.ThrowMultipleDieWithoutFX, ThrowMultipleDieWithoutFX);
			Messenger<RealDie,int>.AddListener(Events.DieResult, DieResult);
		}

		public void OnDisable()
		{
			Messenger<Action<int>>.RemoveListener(Events.ThrowDie, ThrowDie);
			Messenger<Action<List<int>>,int,int>.RemoveListener(Events.ThrowMultipleDieWithFX, ThrowMultipleDieWithFX);
			Messenger<Action<List<int>>,int>.RemoveListener(Events.ThrowMultipleDieWithoutFX, ThrowMultipleDieWithoutFX);
			Messenger<RealDie,int>.RemoveListener(Events.DieResult, DieResult);
		}

		private void ThrowDie(Action<int> callback)
		{
			Messenger.Broadcast(Events.DestroyAllDie);
			mode = Mode.SINGLE;
			this.callback = callback;
			ThrowDie();
		}

		private void ThrowMultipleDieWithFX(Action<List<int>> multiCallback, int numberOfDie, int successValue)
		{
			ThrowMultipleDie(multiCallback,numberOfDie,successValue);
		}
		
		private void ThrowMultipleDieWithoutFX(Action<List<int>> multiCallback, int numberOfDie)
		{
			ThrowMultipleDie(multiCallback,numberOfDie,NoSuccessValue,false);
		}
		
		private void ThrowMultipleDie(Action<List<int>> multiCallback, int numberOfDie, int successValue, bool isFXEnabled=true)
		{
			Messenger.Broadcast(Events.DestroyAllDie);
			mode = Mode.MULTIPLE;
			// The same list instance is handed to the callback, so a later multiple throw clears a
			// list that a caller may still hold.
			dieResults.Clear();

			this.numberOfDie = numberOfDie;
			this.multiCallback = multiCallback;
			for (int i = 0; i < numberOfDie; i++)
			{
				ThrowDie(getRandomThrowPosition(),successValue, isFXEnabled);
			}
		}

		private void ThrowDie()
		{
			ThrowDie(getRandomThrowPosition(), 20, true);
		}

		private void ThrowDie(Transform throwTransform, int successValue = 20, bool isFxEnabled = true)
		{
			var obj = Instantiate(Resources.Load("Dice/d_20"),throwTransform.position, Quaternion.identity) as GameObject; 
			var die = obj.GetComponent<RealDie>(); 
			die.successValue = successValue;
			die.isCritEffectEnabled = isFxEnabled;
			die.isSuccessEffectEnabled = isFxEnabled;
			// The random starting rotation plus a push of 400 along the throw point's forward axis
			// is what makes the landing face vary.
			obj.transform.rotation = Random.rotation; 
			obj.GetComponent<Rigidbody>().AddForce(400f * throwTransform.forward); 
		}

		private void DieResult(RealDie completedDie, int result)
		{
			completedDie.RollCompleted();

			if (mode == Mode.MULTIPLE)
			{
				DieResultMulti(result);
				return;
			}
			
			DieResultSingle(result);
		}

		private void DieResultSingle(int result)
		{
			callback?.Invoke(result);
			Messenger.Broadcast(Events.DieRollComplete);
		}

		private void DieResultMulti(int result)
		{
			dieResults.Add(result);
			// Counts down the dice still expected. With three dice, the first two results drop the
			// count from 3 to 1, and the third, arriving with the count at 1, sends all three
			// results.
			if (numberOfDie <= 1)
			{
				multiCallback?.Invoke(dieResults);
				Messenger.Broadcast(Events.DieRollComplete);
			}
			numberOfDie--;
		}

		private Transform getRandomThrowPosition()
		{
			return ThrowPositions[Defiance.utility.RandomRange(0, ThrowPositions.Length - 1)];
		}

		private enum Mode
		{
			SINGLE,
			MULTIPLE
		}
	}
}
