// Stand-in for the AA_DelayedDisable component (global) of an audio asset: its delay and its wait-then-act coroutine.
using System;
using System.Collections;
using UnityEngine;

public class AA_DelayedDisable : MonoBehaviour
{
	public float disableDelay;

	public IEnumerator DoAfter(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}
}
