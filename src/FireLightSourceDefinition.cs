using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    /// <summary>
    /// Sits on a fire prop (torch, brazier, fireplace) and lists the parts that the dungeon turns
    /// on and off together when the torches are lit or put out.
    /// </summary>
    public class FireLightSourceDefinition : MonoBehaviour
    {
        public List<Light> lights = new List<Light>();
        public List<ParticleSystem> particleSystems = new List<ParticleSystem>();
        public List<Behaviour> sfx = new List<Behaviour>();
    }
}
