/*
 * Wraps a delegate as a timeline step: the action runs in Execute and IsDone reports true straight
 * away. It is non-blocking unless the constructor is told otherwise.
 */
using System;
using Defiance;

namespace Archmage
{
	//Executes method at begin, does not wait to complete.
	public class ActionDelegate:ISequence
	{
		
		Action action;
		string description;

		public bool Blocking { get; set; }
		public bool BlockingAllTimelines { get; set; }
		public bool HasStarted { get; set; }
		public (float, float) startTime { get; set; }
		public (float, float) completeTime { get; set; }
		public Timeline timeline { get; set; }

		public ActionDelegate(Action action, string description, bool blocking = false)
		{
			Blocking = blocking;
			this.action = action;
			this.description = description;
		}
		public void Begin()
		{
		}

		public void End()
		{
		}

		public void Execute()
		{
			// The action runs on every Execute call, and a null action throws here.
			action();
		}

		public bool IsDone()
		{
			return true;
		}

		public override string ToString()
		{
			// Used for display; for example, the description "Open door" with Blocking set gives
			// "Open door (Blocking)".
			string isBlockingDisplay = Blocking ? "(Blocking)" : "";
			return $"{description} {isBlockingDisplay}";
		}
	}
}
