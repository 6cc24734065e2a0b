/*
 * Serializable description of a decoration: sprite name and resource folder, the environments and
 * features it may appear in, and its tags.
 */
using System;
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    [Serializable]
    public class LocationDecorationData
    {
        /// <summary>
        /// Joined with no separator, so path must end in a slash.
        /// </summary>
        public string DecorationImagePath => path + name;

        public string name = "";
        public string path = "";

        public List<BaseEnvironments> validBaseEnvironments = new List<BaseEnvironments>();
        public List<EnvironmentFeatures> validEnvironmentalFeatures = new List<EnvironmentFeatures>();

        public List<LocationDecorationTag> tags = new List<LocationDecorationTag>();
    }
}
