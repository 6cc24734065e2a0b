/*
 * Listens for floaty-text messages while enabled and shows them one at a time, spaced by a minimum
 * delay. AttachFloatyText is the only entry point: it queues the data, or merges gold entries once
 * the queue is too long, and starts the display coroutine if none is running. The coroutine
 * dequeues one item per pass, picks a color and drift direction, and spawns a prefab under this
 * object. The running flag is the shared state that keeps only one display loop alive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class EffectsManager : MonoBehaviour
	{
		/// <summary>
		/// The check is strictly greater than, so consolidation starts only when six or more items
		/// are already waiting.
		/// </summary>
		private const int MAXIMUM_QUEUE_SIZE = 5;

		Queue<FloatyTextData> floatyTextQueue = new Queue<FloatyTextData>();

		bool floatyTextCoroutineRunning = false;

		void OnEnable() {
			Messenger<FloatyTextData>.AddListener( Events.FloatyText, AttachFloatyText );
		}

		void OnDisable() {
			Messenger<FloatyTextData>.RemoveListener( Events.FloatyText, AttachFloatyText );
		}

		public void AttachFloatyText(FloatyTextData floatyTextData)
		{
			// Over the limit the incoming item is not enqueued; the waiting entries are merged
			// instead.
			if( floatyTextQueue.Count > MAXIMUM_QUEUE_SIZE ) {
				ConsolidateQueue();
			}
			else {
				floatyTextQueue.Enqueue(floatyTextData);
			}
			// The coroutine clears this flag when the queue empties, so the next arrival starts a
			// fresh loop.
			if (!floatyTextCoroutineRunning)
			{
				StartCoroutine(DisplayFloatyText());
			}
		}

		/// <summary>
		/// Sums every gold entry into one entry at the back and keeps the other entries in their
		/// order. Example: gold 5, text A, gold -2 becomes text A, then gold 3. If the gold entries
		/// sum to zero they are dropped with no replacement.
		/// </summary>
		void ConsolidateQueue() {
			int totalGoldInQueue = 0;
			Queue<FloatyTextData> newFloatyQueue = new Queue<FloatyTextData>();
		
			foreach (var item in floatyTextQueue) {
				GoldFloatyTextData goldFloaty = item as GoldFloatyTextData;
				if( goldFloaty != null ) {
					totalGoldInQueue += goldFloaty.gold;
				}
				else {
					newFloatyQueue.Enqueue( item );
				}
			}

			if( totalGoldInQueue != 0 ) {
				newFloatyQueue.Enqueue( new GoldFloatyTextData( totalGoldInQueue ) );
			}

			Debug.Log( $"Consolidated Gold {totalGoldInQueue}, text in queue {floatyTextQueue.Count}, new text in queue {newFloatyQueue.Count}" );

			floatyTextQueue = newFloatyQueue;
		}

		IEnumerator DisplayFloatyText()
		{
			// StartCoroutine runs this body up to the first yield at once, so the flag is set
			// before AttachFloatyText returns.
			floatyTextCoroutineRunning = true;
			while (floatyTextQueue.Count > 0)
			{
				DoFloatyText();
				yield return new WaitForSeconds(Constants.minTimeBetweenFloatyText);
			}
			floatyTextCoroutineRunning = false;
		}

		void DoFloatyText()
		{
			FloatyTextData data = floatyTextQueue.Dequeue();

			// Default color type: green drifting up when positive, red drifting down when not.
			// Every other type only picks a color and always drifts up.
			FloatyText.Direction direction = FloatyText.Direction.Up;
			Color colortoUse = Color.green;
			if( data.colortype == ColorType.Default ) {
				colortoUse = Color.green;
				if( !data.positive ) {
					colortoUse = Color.red;
					direction = FloatyText.Direction.Down;
				}		
			}
			else {
				if( data.colortype == ColorType.Red ) {
					colortoUse = Color.red;
				}
				if( data.colortype == ColorType.Green ) {
					colortoUse = Color.green;
				}
				if( data.colortype == ColorType.Purple ) {
					colortoUse = Color.magenta;
				}
				if( data.colortype == ColorType.White ) {
					colortoUse = Color.white;
				}
			}

			GameObject floatyObject = (GameObject)Instantiate(Resources.Load("FloatyText"));
			floatyObject.transform.SetParent(transform);
			floatyObject.transform.position = data.location;
			floatyObject.transform.localScale = data.scale;
			floatyObject.name = "FloatyText";
			var floatyText = floatyObject.GetComponentInChildren<FloatyText>();
			
			// Resets the child's offset so the text sits exactly at the world position set on the
			// parent above.
			floatyText.rect.anchoredPosition = Vector3.zero;
			floatyText.Setup(data.text, colortoUse, direction);
		}
	}
}
