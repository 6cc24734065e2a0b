// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour.
// Message methods (Awake, OnEnable, Start, Update, ...) are found by name through reflection, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		internal override Object NameOwner => (Object)go ?? this;

		public GameObject gameObject => go;

		public Transform transform => go?.transform;

		public string tag
		{
			get => go.tag;
			set => go.tag = value;
		}

		public bool CompareTag(string tag) => go.CompareTag(tag);

		public Component GetComponent(Type type) => go.GetComponent(type);

		public T GetComponent<T>() => go.GetComponent<T>();

		public Component[] GetComponents(Type type) => go.GetComponents(type);

		public T[] GetComponents<T>() => go.GetComponents<T>();

		public void GetComponents<T>(List<T> results) => go.GetComponents(results);

		public Component GetComponentInChildren(Type t, bool includeInactive = false) => go.GetComponentInChildren(t, includeInactive);

		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);

		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => go.GetComponentsInChildren(t, includeInactive);

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => go.GetComponentsInChildren(includeInactive, result);

		public Component GetComponentInParent(Type t, bool includeInactive = false) => go.GetComponentInParent(t, includeInactive);

		public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);

		public Component[] GetComponentsInParent(Type t, bool includeInactive = false) => go.GetComponentsInParent(t, includeInactive);

		public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);

		internal override void DestroyNow()
		{
			// A Transform is skipped silently here, whereas Unity also refuses to destroy it but
			// logs an error saying that is not permitted.
			if (isDestroyed || this is Transform) return;
			if (this is MonoBehaviour mb) mb.DestroyBehaviour(go != null && go.IsLive);
			isDestroyed = true;
			go?.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get => enabledFlag;
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (this is MonoBehaviour mb && go != null && go.IsLive && go.activeInHierarchy)
				{
					if (value) mb.Activate();
					else mb.Deactivate(false);
				}
			}
		}

		public bool isActiveAndEnabled => enabledFlag && go != null && go.IsLive && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enableSent, started;

		// Awake once, then OnEnable when enabled and active; Start waits for the next frame.
		internal void Activate()
		{
			if (!awoken)
			{
				awoken = true;
				PlayerLoop.Register(this);
				Messages.Send(this, "Awake");
				if (!IsAlive(this) || !go.activeInHierarchy) return;
			}

			if (enabledFlag && !enableSent)
			{
				enableSent = true;
				Messages.Send(this, "OnEnable");
			}
		}

		// OnDisable; deactivating the GameObject also stops the coroutines, disabling the behaviour does not.
		internal void Deactivate(bool gameObjectDeactivated)
		{
			if (gameObjectDeactivated) Scheduler.StopAll(this, false);
			if (!enableSent) return;
			enableSent = false;
			Messages.Send(this, "OnDisable");
		}

		internal void DestroyBehaviour(bool live)
		{
			if (isDestroyed) return;
			if (live) Deactivate(true);
			Scheduler.StopAll(this, true);
			if (awoken && live) Messages.Send(this, "OnDestroy");
		}

		public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = (IEnumerator)Messages.Call(this, methodName, value);
			return routine == null ? null : Scheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, c => c == routine);

		public void StopCoroutine(IEnumerator routine) => Scheduler.Stop(this, c => c.Routine == routine);

		public void StopCoroutine(string methodName) => Scheduler.Stop(this, c => c.MethodName == methodName);

		public void StopAllCoroutines() => Scheduler.StopAll(this, false);

		public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time, -1f);

		public void InvokeRepeating(string methodName, float time, float repeatRate) => Scheduler.AddInvoke(this, methodName, time, repeatRate);

		public void CancelInvoke() => Scheduler.CancelInvoke(this, null);

		public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);

		public bool IsInvoking() => Scheduler.IsInvoking(this, null);

		public bool IsInvoking(string methodName) => Scheduler.IsInvoking(this, methodName);

		public static void print(object message) => Debug.Log(message);
	}
}
