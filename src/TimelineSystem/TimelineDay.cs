/*
 * One serializable day of a timeline: its nodes, which Timeline.GetNode reads in order.
 */
using System;
using UnityEngine;
using Defiance;
using SquirrelNoise5;

namespace Archmage.TimelineSystem
{
    [System.Serializable]
    public class TimelineDay
    {
        public TimelineNode[] Nodes;
    }
}
