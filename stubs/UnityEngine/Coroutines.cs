// Stand-in for the Unity engine: coroutines, yield instructions, Invoke scheduling and AsyncOperation.
// The frame loop (PlayerLoop) resumes the coroutines once a frame and at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current => null;

		public bool MoveNext() => keepWaiting;

		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private float waitUntil = -1f;

		public WaitForSecondsRealtime(float time) => waitTime = time;

		public float waitTime { get; set; }

		public override bool keepWaiting
		{
			get
			{
				if (waitUntil < 0f) waitUntil = Time.realtimeSinceStartup + waitTime;
				bool wait = Time.realtimeSinceStartup < waitUntil;
				if (!wait) waitUntil = -1f;
				return wait;
			}
		}

		public override void Reset() => waitUntil = -1f;
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate) => this.predicate = predicate;

		public override bool keepWaiting => !predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;

		public WaitWhile(Func<bool> predicate) => this.predicate = predicate;

		public override bool keepWaiting => predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		private Action<AsyncOperation> completedHandlers;

		public bool isDone { get; private set; }

		public float progress { get; internal set; }

		public int priority { get; set; }

		public bool allowSceneActivation { get; set; } = true;

		// A handler added after completion runs at once, as in the engine.
		public event Action<AsyncOperation> completed
		{
			add
			{
				if (isDone) value?.Invoke(this);
				else completedHandlers += value;
			}
			remove => completedHandlers -= value;
		}

		internal void Complete()
		{
			if (isDone) return;
			isDone = true;
			progress = 1f;
			Action<AsyncOperation> handlers = completedHandlers;
			completedHandlers = null;
			try
			{
				handlers?.Invoke(this);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		private enum Wait { NextFrame, Seconds, EndOfFrame, Routine, Operation }

		private readonly Stack<IEnumerator> stack = new();
		private Wait wait;
		private int waitFrame;
		private float resumeTime;
		private object waitingOn;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Owner = owner;
			Routine = routine;
			MethodName = methodName;
			stack.Push(routine);
		}

		internal MonoBehaviour Owner { get; }
		internal IEnumerator Routine { get; }
		internal string MethodName { get; }
		internal bool Done { get; private set; }

		internal void Stop() => Done = true;

		internal bool Ready(bool endOfFramePhase)
		{
			if (endOfFramePhase) return wait == Wait.EndOfFrame && Time.frameCount >= waitFrame;
			return wait switch
			{
				Wait.NextFrame => Time.frameCount > waitFrame,
				Wait.Seconds => Time.frameCount > waitFrame && Time.time >= resumeTime,
				Wait.Routine => ((Coroutine)waitingOn).Done,
				Wait.Operation => ((AsyncOperation)waitingOn).isDone,
				_ => false,
			};
		}

		// Runs the routine up to its next yield; nested routines run inside it.
		internal void Step(bool endOfFramePhase)
		{
			while (!Done)
			{
				if (stack.Count == 0)
				{
					Done = true;
					return;
				}

				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Done = true;
					Debug.LogException(e, Owner);
					return;
				}

				if (Done) return;
				if (!moved)
				{
					stack.Pop();
					continue;
				}

				waitFrame = Time.frameCount;
				switch (top.Current)
				{
					case IEnumerator nested:
						stack.Push(nested);
						continue;
					case Coroutine other:
						if (other.Done) continue;
						wait = Wait.Routine;
						waitingOn = other;
						return;
					case AsyncOperation operation:
						wait = Wait.Operation;
						waitingOn = operation;
						return;
					case WaitForSeconds seconds:
						wait = Wait.Seconds;
						resumeTime = Time.time + seconds.seconds;
						return;
					case WaitForEndOfFrame:
						wait = Wait.EndOfFrame;
						if (endOfFramePhase) waitFrame++;
						return;
					default:
						wait = Wait.NextFrame;
						return;
				}
			}
		}
	}

	internal static class Scheduler
	{
		private sealed class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Time;
			public float Repeat;
		}

		private static readonly List<Coroutine> running = new();
		private static readonly List<InvokeEntry> invokes = new();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.gameObject == null || !owner.gameObject.IsLive || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
				return null;
			}

			var coroutine = new Coroutine(owner, routine, methodName);
			running.Add(coroutine);
			coroutine.Step(false);
			return coroutine;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in running)
			{
				if (c.Owner == (object)owner && match(c)) c.Stop();
			}
		}

		internal static void StopAll(MonoBehaviour owner, bool invokesToo)
		{
			Stop(owner, _ => true);
			if (invokesToo) CancelInvoke(owner, null);
		}

		internal static void RunCoroutines(bool endOfFramePhase)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.Done) continue;
				if (!Object.IsAlive(c.Owner)) c.Stop();
				else if (c.Ready(endOfFramePhase)) c.Step(endOfFramePhase);
			}

			running.RemoveAll(c => c.Done);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat) =>
			invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = UnityEngine.Time.time + delay, Repeat = repeat });

		internal static void CancelInvoke(MonoBehaviour owner, string method) =>
			invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));

		internal static bool IsInvoking(MonoBehaviour owner, string method) =>
			invokes.Exists(i => i.Owner == (object)owner && (method == null || i.Method == method));

		internal static void RunInvokes()
		{
			invokes.RemoveAll(i => !Object.IsAlive(i.Owner));
			foreach (InvokeEntry entry in invokes.ToArray())
			{
				if (entry.Time > Time.time || !invokes.Contains(entry) || !entry.Owner.gameObject.activeInHierarchy) continue;
				if (entry.Repeat > 0f) entry.Time += entry.Repeat;
				else invokes.Remove(entry);
				Messages.Call(entry.Owner, entry.Method, null);
			}
		}
	}
}
