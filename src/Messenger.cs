/*
 * Static typed event hub: listeners register against an Events key through Messenger,
 * Messenger<T>, Messenger<T, U> or Messenger<T, U, V>, and each call is passed straight to
 * MessengerInternal. Every Broadcast first hands its event and mode to
 * MessengerInternal.OnBroadcasting, then fetches the listener array for the delegate type matching
 * its arity and calls each entry with the given arguments. Return-value overloads register Func
 * handlers and pass each listener's result to a returnCall callback. Overloads without a mode use
 * MessengerInternal.DEFAULT_MODE.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{

    public static class Messenger
    {
        /// <summary>
        /// Raised by Clear after the table is emptied, so any handler that runs already sees no
        /// listeners left.
        /// </summary>
        public static event Action MessengerCleared;

        public static void LogListeners()
        {
            MessengerInternal.LogListeners();
        }

        public static void AddListener(Events eventType, Action handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        /// <summary>
        /// Registers a listener whose return value reaches the returnCall of the
        /// Broadcast&lt;TReturn&gt; overloads.
        /// </summary>
        public static void AddListener<TReturn>(Events eventType, Func<TReturn> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }
        public static void RemoveListener(Events eventType, Action handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void RemoveListener<TReturn>(Events eventType, Func<TReturn> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void Clear()
        {
            // Empties MessengerInternal.eventTable, the same table GetCurrentMessageEvents reads,
            // then raises MessengerCleared; the event fires even when the table was already empty.
            MessengerInternal.eventTable.Clear();
            MessengerCleared?.Invoke();
        }

        public static List<Events> GetCurrentMessageEvents()
        {
            List<Events> list = new List<Events>();
            // ToList copies the entries first, so the returned keys are a snapshot that later
            // table changes don't alter.
            foreach (var e in MessengerInternal.eventTable.ToList())
            {
                list.Add(e.Key);
            }
            return list;
        }

        public static void Broadcast(Events eventType)
        {
            Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast<TReturn>(Events eventType, Action<TReturn> returnCall)
        {
            Broadcast<TReturn>(eventType, returnCall, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast(Events eventType, MessengerMode mode)
        {
            // OnBroadcasting sees every broadcast before any listener runs, including broadcasts
            // that have no listeners.
            MessengerInternal.OnBroadcasting(eventType, mode);
            Action[] invocationList =
                MessengerInternal.GetInvocationList<Action>(eventType);
            // A null list is skipped whatever the mode; here mode only reaches OnBroadcasting.
            if (invocationList != null)
            {
                foreach (Action callback in invocationList)
                {
                    callback();
                }
            }
        }

        public static void Broadcast<TReturn>(
            Events eventType,
            Action<TReturn> returnCall,
            MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            // A null list is read as empty, like the Action overload, so this returns quietly.
            foreach (TReturn callback in
                (MessengerInternal.GetInvocationList<Func<TReturn>>(eventType) ?? new Func<TReturn>[0])
                    .Select(del => del())
                    .Cast<TReturn>())
            {
                // Select runs lazily, so each listener is invoked just before its result is handed
                // to returnCall. With listeners A and B, the order is A, returnCall(a), B,
                // returnCall(b).
                returnCall(callback);
            }
        }
    }
    //A 1 argument messenger
    public static class Messenger<T>
    {
        /// <summary>
        /// Same registration as the no-argument messenger, except the handler takes one T that each
        /// Broadcast supplies.
        /// </summary>
        public static void AddListener(Events eventType, Action<T> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        public static void AddListener<TReturn>(Events eventType, Func<T, TReturn> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        public static void RemoveListener(Events eventType, Action<T> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void RemoveListener<TReturn>(Events eventType, Func<T, TReturn> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void Broadcast(Events eventType, T arg1)
        {
            Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast<TReturn>(Events eventType, T arg1, Action<TReturn> returnCall)
        {
            Broadcast<TReturn>(eventType, arg1, returnCall, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast(Events eventType, T arg1, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Action<T>[] invocationList =
                MessengerInternal.GetInvocationList<Action<T>>(eventType);
            if (invocationList != null)
            {
                foreach (Action<T> callback in invocationList)
                {
                    // Every listener receives the same arg1; an exception from one listener leaves
                    // the loop, so listeners after it are not called.
                    callback(arg1);
                }
            }
        }

        public static void Broadcast<TReturn>(Events eventType, T arg1, Action<TReturn> returnCall, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            foreach (TReturn callback in
                (MessengerInternal.GetInvocationList<Func<T, TReturn>>(eventType) ?? new Func<T, TReturn>[0])
                    .Select(del => del(arg1))
                    .Cast<TReturn>())
            {
                // As in the no-argument version, a missing list becomes an empty array, so
                // returnCall is not invoked and nothing throws.
                returnCall(callback);
            }
        }
    }

    // A 2 argument messenger
    public static class Messenger<T, U>
    {
        public static void AddListener(Events eventType, Action<T, U> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        public static void AddListener<TReturn>(Events eventType, Func<T, U, TReturn> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        public static void RemoveListener(Events eventType, Action<T, U> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void RemoveListener<TReturn>(Events eventType, Func<T, U, TReturn> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void Broadcast(Events eventType, T arg1, U arg2)
        {
            Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast<TReturn>(Events eventType, T arg1, U arg2, Action<TReturn> returnCall)
        {
            Broadcast<TReturn>(eventType, arg1, arg2, returnCall, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast(Events eventType, T arg1, U arg2, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Action<T, U>[] invocationList =
                MessengerInternal.GetInvocationList<Action<T, U>>(eventType);
            // Same effect as the null checks in the smaller messengers, written as an early
            // return.
            if (invocationList == null)
            {
                return;
            }

            foreach (Action<T, U> callback in invocationList)
            {
                callback(arg1, arg2);
            }
        }

        public static void Broadcast<TReturn>(Events eventType, T arg1, U arg2, Action<TReturn> returnCall, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            foreach (TReturn callback in
                (MessengerInternal.GetInvocationList<Func<T, U, TReturn>>(eventType) ?? new Func<T, U, TReturn>[0])
                    .Select(del => del(arg1, arg2))
                    .Cast<TReturn>())
            {
                returnCall(callback);
            }
        }
    }

    // A 3 argument messenger
    public static class Messenger<T, U, V>
    {
        public static void AddListener(Events eventType, Action<T, U, V> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        public static void AddListener<TReturn>(Events eventType, Func<T, U, V, TReturn> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        public static void RemoveListener(Events eventType, Action<T, U, V> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void RemoveListener<TReturn>(Events eventType, Func<T, U, V, TReturn> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void Broadcast(Events eventType, T arg1, U arg2, V arg3)
        {
            Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast<TReturn>(Events eventType, T arg1, U arg2, V arg3, Action<TReturn> returnCall)
        {
            Broadcast<TReturn>(eventType, arg1, arg2, arg3, returnCall, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast(Events eventType, T arg1, U arg2, V arg3, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Action<T, U, V>[] invocationList =
                MessengerInternal.GetInvocationList<Action<T, U, V>>(eventType);
            if (invocationList == null)
            {
                // Among the Action broadcasts, only this three-argument one checks mode itself.
                // With no listeners, it returns quietly for DONT_REQUIRE_LISTENER and throws for
                // any other mode value.
                if (mode == MessengerMode.DONT_REQUIRE_LISTENER)
                {
                    return;
                }
                else
                {
                    throw new Exception("invocationList is null");
                }
            }

            foreach (Action<T, U, V> callback in invocationList)
            {
                callback(arg1, arg2, arg3);
            }
        }

        public static void Broadcast<TReturn>(Events eventType, T arg1, U arg2, V arg3, Action<TReturn> returnCall, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            foreach (TReturn callback in
                (MessengerInternal.GetInvocationList<Func<T, U, V, TReturn>>(eventType) ?? new Func<T, U, V, TReturn>[0])
                    .Select(del => del(arg1, arg2, arg3))
                    .Cast<TReturn>())
            {
                // Unlike the Action overload above, mode doesn't change how a null list is handled
                // here; it becomes an empty array and returnCall is not called.
                returnCall(callback);
            }
        }
    }
}
