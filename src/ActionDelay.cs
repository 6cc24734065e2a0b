/*
 * Waits out a fixed number of seconds as a timeline step. Execute counts down the frame time and
 * IsDone reports true once the count reaches zero.
 */
using Defiance;
using UnityEngine;

namespace Archmage
{
	public class ActionDelay:ISequence
	{

		float ticks;
		#region ISEQUENCE
		public bool Blocking {get;set;}
		public bool BlockingAllTimelines { get; set; }
		public bool HasStarted { get; set; }
		public (float, float) startTime { get; set; }
		public (float, float) completeTime { get; set; }
		public Timeline timeline { get; set; }
		#endregion

		public ActionDelay(float _ticks, bool _blocking = true, bool _blockingAll = false)
		{
			ticks = _ticks;

			Blocking = _blocking;
			BlockingAllTimelines = _blockingAll;
		}

		#region ISEQUENCE

		public void Begin()
		{
		}

		public void Execute()
		{
			// Uses scaled time, so the countdown stalls while Time.timeScale is zero.
			ticks -= Time.deltaTime;
		}

		public void End()
		{
		}

		public bool IsDone()
		{
			// A delay of zero or less is done from the start.
			if (ticks <= 0)
			{
				return true;
			}

			else
			{
				return false;
			}	
		}
		#endregion
	}
}
