/*
 * Defines serializable data holders: a named topic with a float weight, and a named, weighted
 * group that holds a list of such topics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
    [Serializable]
    public class DynamicTopic
    {
        public string name;
        public float weight;
    }

    [Serializable]
    public class DynamicTopicGroup
    {
        public string name;
        public float weight;
        public List<DynamicTopic> topics = new List<DynamicTopic>();
    }
}
