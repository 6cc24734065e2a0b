/*
 * Sets stain material properties from room-feature data: offset comes from OffsetXY, and
 * GenerateImpl writes noise tiling, offset, alpha cutoff and any assigned texture maps into the
 * material copy.
 */
using System.Linq;
using UnityEngine;

namespace Archmage
{
    [ExecuteInEditMode]
    public class PatchyStainGen : BaseStainGen
    {
        //Input to noise
        [Header("Noise")]
        [Range(0.1f, 4)]
        public float tiling = 1;
        public Vector2 offset;
        [Range(0,1)]
        public float alphaCutoff = 0.3f;

        //Input textures
        [Header("Textures")]
        public Texture2D diffuseMap;
        public Texture2D normalMap;
        public Texture2D metallicMap;
        public Texture2D occlusionMap;

        protected override void Start()
        {
            // Existing adjusters are removed before one is added, so the object ends up with a
            // single new StainProtrusionAdjuster.
            this.GetComponents<StainProtrusionAdjuster>().ToList().ForEach(c => Destroy(c));
            this.gameObject.AddComponent<StainProtrusionAdjuster>();
            // base.Start calls LoadParameters and then Generate, so the offset read in
            // LoadParametersImpl reaches the material on the first pass.
            base.Start();
        }
        
        protected override bool LoadParametersImpl(ITextureGenParams parameters)
        {
            // Only the first two entries of OffsetXY are read.
            offset = new Vector2(parameters.OffsetXY[0], parameters.OffsetXY[1]);
            return true;
        }
        
        protected override void GenerateImpl()
        {
            mat.SetFloat("_NoiseTiling", tiling);
            mat.SetVector("_NoiseOffset", offset);

            // An unassigned map is skipped, so the material copy keeps its own texture in that
            // slot.
            if (diffuseMap != null)
            {
                mat.SetTexture("_MainTex", diffuseMap);
            }
            if (normalMap != null)
            {
                mat.SetTexture("_BumpMap", normalMap);
            }
            if (metallicMap != null)
            {
                mat.SetTexture("_MetallicGlossMap", metallicMap);
            }
            if (occlusionMap != null)
            {
                mat.SetTexture("_OcclusionMap", occlusionMap);
            }

            mat.SetFloat("_AlphaCutoff", alphaCutoff);
        }
    }

}
