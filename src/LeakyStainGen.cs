using System.Linq;
using UnityEngine;

namespace Archmage
{
    public class LeakyStainGen : BaseStainGen
    {
        //Input to noise
        [Header("Noise")]
        [Range(0.1f, 4)]
        public float tiling = 1;
        public Vector2 offset;

        /// <summary>
        /// Only the offset comes from data; tiling keeps its inspector value.
        /// </summary>
        protected override bool LoadParametersImpl(ITextureGenParams parameters)
        {
            offset = new Vector2(parameters.OffsetXY[0], parameters.OffsetXY[1]);
            return true;
        }

        protected override void GenerateImpl()
        {
            mat.SetFloat("_NoiseTiling", tiling);
            mat.SetVector("_NoiseOffset", offset);
        }

        /// <summary>
        /// The ceiling shift must happen before base.Start so the position is final when the
        /// material is generated.
        /// </summary>
        protected override void Start()
        {
            // If this stain is on a wall that overlaps the ceiling, then it needs to be adjusted downward
            // (note: only for walls facing north, since this is coincidentally already how it's configured in-scene.
            // If I changed that configuration, I'd have to update this piece of logic!)
            GameObject ceiling = GameObject.Find("Room/Ceiling");
            if (ceiling != null)
            {
                ArchedCeilingData ceilingData = ceiling.GetComponent<ArchedCeilingData>();
                if (ceilingData != null)
                {
                    RoomFeatureWrapper wrapper = this.GetComponentInParent<RoomFeatureWrapper>();
                    if (wrapper != null)
                    {
                        LeakyWallStain feature = wrapper.roomFeature as LeakyWallStain;
                        if (feature != null && feature.facing == WallFacing.North && feature.placeAtCeiling)
                        {
                            // Moves the stain down by the arch's height so it does not sit inside
                            // the ceiling.
                            transform.position -= new Vector3(0, ceilingData.yOffsetToHeighestPointOnArch, 0);
                        }
                    }
                }
            }
            
            // Existing adjusters are removed first so only one ever runs, even when Start repeats
            // in the editor.
            this.GetComponents<StainProtrusionAdjuster>().ToList().ForEach(c => Destroy(c));
            this.gameObject.AddComponent<StainProtrusionAdjuster>();
            
            base.Start();
        }
    }
}
