// Stand-in for the Unity engine: UnityEvent and UnityAction (UnityEngine.Events). Listeners are called for real.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] private List<Delegate> listeners = new();

		private List<Delegate> Listeners => listeners ??= new List<Delegate>();

		protected void Add(Delegate listener) => Listeners.Add(listener);

		protected void Remove(Delegate listener)
		{
			int index = Listeners.LastIndexOf(listener);
			if (index >= 0) Listeners.RemoveAt(index);
		}

		// A copy, so that listeners may add or remove listeners while the event runs.
		protected Delegate[] Snapshot() => Listeners.ToArray();

		public void RemoveAllListeners() => Listeners.Clear();

		public int GetPersistentEventCount() => 0;
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);

		public void RemoveListener(UnityAction call) => Remove(call);

		public void Invoke()
		{
			foreach (Delegate d in Snapshot()) ((UnityAction)d)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);

		public void RemoveListener(UnityAction<T0> call) => Remove(call);

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => Add(call);

		public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);

		public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);

		public void Invoke(T0 arg0, T1 arg1, T2 arg2)
		{
			foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2, T3> call) => Add(call);

		public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => Remove(call);

		public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
		{
			foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3);
		}
	}
}
