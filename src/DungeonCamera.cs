/*
 * Holds inspector-assigned references for a dungeon camera's normal and underwater looks: the
 * water object, fog colours, post-processing profiles and volume. Start, UnderWater and Normal
 * have empty bodies, so calling them changes nothing.
 */
using UnityEngine.Rendering.PostProcessing;
using UnityEngine;

namespace Archmage
{
    public class DungeonCamera : MonoBehaviour
    {
        public GameObject water;
        public Color underWaterFog;
        public Color normalFog;
        public PostProcessProfile pppnormal;
        public PostProcessProfile pppwater;
        public bool underwater;

        public PostProcessVolume fx;

        private Transform waterTop;
        private Transform waterBottom;

        void Start()
        {
        }

        public void UnderWater()
        {
        }

        public void Normal()
        {
        }
    }
}
