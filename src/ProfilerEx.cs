/*
 * Times a using scope: the constructor records DateTime.Now, and Dispose logs the elapsed
 * milliseconds through LoggerEx only when report is true and it runs on
 * ApplicationMaster.MainThread.
 */
using System;
using System.Threading;
using UnityEngine;

using Archmage.Services;

namespace Archmage
{
	public class ProfilerEx:IDisposable
	{
		public static bool report = false;
		DateTime start;
		string method;
		string message;
		public ProfilerEx(string _method, string _message = "")
		{
			start = DateTime.Now;
			method = _method;
			message = _message;
		}
		public void Dispose()
		{
			if(!report)
				return;
			// N0 rounds to whole numbers with group separators, so 1234.6 ms prints as 1,235 under
			// an English culture.
			TimeSpan runTime = DateTime.Now - start;
			if(ApplicationMaster.MainThread == Thread.CurrentThread)
				LoggerEx.Log("\t\t\t\tPROFILER: " + method + " - "+message+" " + (String.Format("{0:N0}" ,runTime.TotalMilliseconds)) + "ms");
		}
	}
}
