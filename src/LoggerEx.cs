/*
 * Formats a log line, puts it at the front of Game.Instance.logCopy, sends it to DLogger and
 * broadcasts UpdateEventLog; nothing happens when no Game instance exists.
 */
using UnityEngine;

using Archmage.Services;
using Archmage.BuffSystem;
using System.Text;
using Defiance;

namespace Archmage
{
	public static class LoggerEx
	{
		private static void Log(string txt)
		{
			if (Game.Instance == null) { return; }

			if (Game.Instance.logCopy == null)
			{
				Game.Instance.logCopy = new StringBuilder();
			}
			// Inserting at 0 keeps the newest line first.
			Game.Instance.logCopy.Insert(0, txt + "\n");

			DLogger.Log((Constants.LogMessages ? string.Format("[{0}] - ", Time.realtimeSinceStartup) : "") + txt, Defiance.ProcessTag.Game);
			Messenger.Broadcast(Events.UpdateEventLog);
		}
		public static void Log(string line, params object[] list)
		{
			Log(string.Format(line, list));
		}
	}
}
