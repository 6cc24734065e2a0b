// Stand-in for the Unity engine: the player loop that sends the per-frame messages, and Time.
// The engine has no such public classes; EngineHost.RunFrame drives one frame of them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>
		/// Follows the frame steps passed in rather than the wall clock Unity reads, so it stands
		/// still between frames and always equals unscaledTime.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get; internal set; }
		public static float fixedUnscaledTime { get; internal set; }
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static int frameCount { get; internal set; }
	}

	// Finds and calls the message methods (private, not virtual) by name, as the engine does.
	internal static class Messages
	{
		private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new();

		internal static MethodInfo Find(Type type, string name, int parameters = 0)
		{
			lock (cache)
			{
				if (cache.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object) && found == null; t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= parameters && !m.IsGenericMethodDefinition);
				}

				return cache[(type, name, parameters)] = found;
			}
		}

		internal static bool Has(Object target, string name) => Find(target.GetType(), name) != null;

		// Calls the method; exceptions are logged and the frame goes on. A Start returning IEnumerator runs as a coroutine.
		internal static void Send(Object target, string name)
		{
			MethodInfo method = Find(target.GetType(), name);
			if (method == null) return;
			object result = Call(target, method, null);
			if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb && Object.IsAlive(mb)) Scheduler.Start(mb, routine, null);
		}

		internal static object Call(Object target, string name, object argument)
		{
			MethodInfo method = Find(target.GetType(), name, 1);
			if (method != null) return Call(target, method, argument);
			Debug.LogError($"Trying to call method {target.GetType().Name}.{name}, which does not exist.");
			return null;
		}

		private static object Call(Object target, MethodInfo method, object argument)
		{
			try
			{
				return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, target);
				return null;
			}
		}
	}

	internal static class PlayerLoop
	{
		private static readonly List<MonoBehaviour> behaviours = new();
		private static readonly List<(Object target, float time)> destroyQueue = new();

		internal static void Register(MonoBehaviour mb) => behaviours.Add(mb);

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			lock (destroyQueue) destroyQueue.Add((obj, delay <= 0f ? -1f : Time.time + delay));
		}

		internal static void AdvanceClock(float step)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = step;
			Time.unscaledTime += step;
			Time.deltaTime = Math.Min(step, Time.maximumDeltaTime) * Time.timeScale;
			Time.time += Time.deltaTime;
		}

		internal static void RunFrame(float step)
		{
			AdvanceClock(step);
			SceneManagement.SceneManager.RunPending();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				// Set to the scaled fixedTime, so it drifts from unscaled time whenever timeScale
				// is not 1; Unity keeps it in unscaled time.
				Time.fixedUnscaledTime = Time.fixedTime;
				Send("FixedUpdate");
				Rigidbody.Step();
			}

			RunStarts();
			Send("Update");
			Scheduler.RunInvokes();
			Scheduler.RunCoroutines(false);
			EngineHost.MainThreadContext?.RunQueued();
			Send("LateUpdate");
			RunDestroys();
			Scheduler.RunCoroutines(true);
			RunDestroys();
			behaviours.RemoveAll(b => b.isDestroyed);
		}

		private static void RunStarts()
		{
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (mb.started || !mb.isActiveAndEnabled || mb.isDestroyed) continue;
				mb.started = true;
				Messages.Send(mb, "Start");
			}
		}

		private static void Send(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started && !mb.isDestroyed && mb.isActiveAndEnabled && Messages.Has(mb, message)) Messages.Send(mb, message);
			}
		}

		internal static void SendToAll(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.isDestroyed && mb.isActiveAndEnabled) Messages.Send(mb, message);
			}
		}

		private static void RunDestroys()
		{
			List<Object> due;
			lock (destroyQueue)
			{
				due = destroyQueue.Where(d => d.time <= Time.time).Select(d => d.target).ToList();
				destroyQueue.RemoveAll(d => d.time <= Time.time);
			}

			foreach (Object obj in due)
			{
				if (Object.IsAlive(obj)) obj.DestroyNow();
			}
		}
	}
}
