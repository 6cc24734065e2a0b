// Stand-in for the Unity engine: UnityEvent and UnityAction (UnityEngine.Events). Listeners are called for real.
// Persistent calls are the editor's wiring (a prefab's or scene's control naming a component's public method): each
// names its target object and method, and a fixed argument where it has one; an event invoked calls them first (a
// method taking the event's own argument type gets the event's value, one taking nothing is called plainly), then the
// listeners added by code (events of two or more arguments hold none). They are serialized, so Instantiate copies them with the target remapped into the copy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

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
		[Serializable]
		private class PersistentCall
		{
			public Object target;
			public string methodName;
			public string argument;
		}

		[NonSerialized] private List<Delegate> listeners = new();
		private List<PersistentCall> persistentCalls = new();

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

		public int GetPersistentEventCount() => persistentCalls.Count;

		/// <summary> The editor's wiring: the prefab reader and the host's scenes add the calls that a control names. </summary>
		public void AddPersistentListener(Object target, string methodName, string argument = null) =>
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

		// Calls the persistent calls whose target is alive, with the event's value where the method takes its type.
		protected void InvokePersistent(Type valueType = null, object value = null)
		{
			foreach (PersistentCall call in persistentCalls.ToArray())
			{
				if (!Object.IsAlive(call.target)) continue;
				MethodInfo[] methods = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == call.methodName).ToArray();
				MethodInfo method = call.argument != null ? methods.First(m => m.GetParameters().Length == 1)
					: methods.FirstOrDefault(m => valueType != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == valueType)
					?? methods.First(m => m.GetParameters().Length == 0);
				object[] arguments = method.GetParameters().Length == 0 ? Array.Empty<object>()
					: new[] { call.argument != null ? Convert.ChangeType(call.argument, method.GetParameters()[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) : value };
				method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);

		public void RemoveListener(UnityAction call) => Remove(call);

		public void Invoke()
		{
			InvokePersistent();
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
			InvokePersistent(typeof(T0), arg0);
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
