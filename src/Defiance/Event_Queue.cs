/*
 * Runs deferred work: each Event subclass implements Execute, AddEvent turns a delay into an
 * absolute delivery time and keeps the shared static list sorted by it, and DispatchEvents, given
 * the current time, runs every event that is due, earliest first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Defiance
{
    public abstract class Event : System.IComparable
    {
        public abstract void Execute();

        public float deliveryTime { get; set; }
        public bool executed { get; set; }

        private void Init()
        {
            executed = false;
        }

        public Event()
        {
            Init();
        }

        /// <summary>
        /// Sorts events by delivery time, earliest first. Events with equal times compare as 0, and
        /// List.Sort is not stable, so their order among themselves is not fixed.
        /// </summary>
        int System.IComparable.CompareTo(object obj)
        {
            Event temp = (Event)obj;
            if (deliveryTime < temp.deliveryTime)
                return -1;
            if (deliveryTime > temp.deliveryTime)
                return 1;
            return 0;
        }            
    }
    
    public static class EventQueue
    {
        public static List<Event> events { get; set; }

        private static void Init()
        {
            events = new List<Event>();
        }

        static EventQueue()
        {
            Init();
        }
        
        public static void DispatchEvents(float currentTime)
        {
            Event e = NextEvent();
            while (e != null && e.deliveryTime <= currentTime)
            {
                // The event is removed before Execute runs, so an event that queues new events
                // during Execute is never run twice.
                RemoveNextEvent();
                e.Execute();
                e = NextEvent();
            }                 
        }

        public static void AddEvent(Event e, float deliveryTime)
        {
            // The argument is a delay in seconds. For example, at Time.time 10 a delay of 2.5
            // gives a delivery time of 12.5.
            e.deliveryTime = Time.time + deliveryTime;            
            events.Add(e);
            events.Sort();                       
        }

        private static Event NextEvent()
        {
            if (events.Count == 0)
                return null;
            return events[0];
        }

        private static void RemoveNextEvent()
        {
            events.RemoveAt(0);            
        }
    }
    
}
