/*
 * When the component starts, replaces the material at slot index on this object's Renderer with
 * one picked at random from materials.
 */
using System.Collections.Generic;
using UnityEngine;
using static Defiance.utility;

namespace Archmage
{
    public class MaterialSwapper : MonoBehaviour
    {
        public List<UnityEngine.Material> materials = new List<UnityEngine.Material>();
        public int index = 0;

        private void Start()
        {
            var r = NewRandom();
            var renderer = GetComponent<Renderer>();
            if(index >= 0 && index < materials.Count)
            {
                // Renderer.materials returns a copy of the array, so the slot is changed in the
                // copy and the whole array is assigned back.
                var oldMats = renderer.materials;
                oldMats[index] = ChooseOne(r, materials);
                renderer.materials = oldMats;
            }            
        }
    }
}
