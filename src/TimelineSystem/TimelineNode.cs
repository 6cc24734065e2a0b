/*
 * One scheduled entry giving the Location and Action a character takes up from Hour onward. Clone
 * makes a shallow copy, so a caller can change the copy's fields without altering the shared node.
 */
using System;
using UnityEngine;
using Defiance;
using SquirrelNoise5;
using System.Collections.Concurrent;
using Archmage.NPCs;

namespace Archmage.TimelineSystem
{
    [System.Serializable]
    public class TimelineNode
    {
        public static TimelineNode None = null;

        public int Hour;
        public int Location;

        public string Action;
        public TimelineNode Clone()
        {
            return MemberwiseClone() as TimelineNode;
        }
    }
}
