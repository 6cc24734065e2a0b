/*
 * Applies stain effects by working on a per-object copy of a renderer's material. Start can first
 * put materialToClone on the renderer, then copies the renderer's material into mat and reads
 * parameters through LoadParameters. Generate runs only if those parameters load. Subclasses
 * supply LoadParametersImpl to read the parameters and GenerateImpl to write shader properties
 * into mat; Generate then puts mat on the renderer. Outside play mode, Update repeats Generate
 * every frame while autoGenerateOnChange is set, so inspector edits show at once.
 */
using UnityEngine;

namespace Archmage
{
    [ExecuteInEditMode]
    public abstract class BaseStainGen : MonoBehaviour
    {
        public bool autoGenerateOnChange = true;
        public UnityEngine.Material materialToClone;

        private Renderer rend;
        protected UnityEngine.Material mat;

        protected virtual void Start()
        {
            rend = this.GetComponent<Renderer>();
            if (materialToClone != null)
            {
                rend.material = materialToClone;
            }
            // Shader edits go to this new copy, not to the shared asset; this component owns the
            // copy and frees it in OnDestroy.
            mat = new UnityEngine.Material(rend.material);

            if (LoadParameters())
            {
                Generate();
            }
        }
        
        protected abstract bool LoadParametersImpl(ITextureGenParams parameters);

        protected bool LoadParameters()
        {
            // Each of the three lookups logs an error naming this object and returns false, which
            // makes Start skip Generate, so the subclass only ever receives a non-null
            // ITextureGenParams.
            RoomFeatureWrapper wrapper = this.GetComponentInParent<RoomFeatureWrapper>();
            if (wrapper == null)
            {
                UnityEngine.Debug.LogError("Couldn't find RoomFeatureWrapper on " + transform.name);
                return false;
            }
            if (wrapper.roomFeature == null)
            {
                UnityEngine.Debug.LogError("Couldn't find roomFeature on " + transform.name);
                return false;
            }
            ITextureGenParams textureGenParams = wrapper.roomFeature as ITextureGenParams;
            if (textureGenParams == null)
            {
                UnityEngine.Debug.LogError("Couldn't get texture gen parameters for " + transform.name);
                return false;
            }

            return LoadParametersImpl(textureGenParams);
        }

        protected virtual void Update()
        {
            if (!Application.isPlaying && autoGenerateOnChange)
            {
                Generate();
            }
        }

        protected virtual void OnDestroy()
        {
            // Destroy is not allowed in edit mode, so the editor path uses DestroyImmediate.
            if (!Application.isPlaying)
            {
                DestroyImmediate(mat);
            }
            else
            {
                Destroy(mat);
            }
        }
        
        protected abstract void GenerateImpl();

        public void Generate()
        {
            GenerateImpl();
            // Assigning after GenerateImpl makes the renderer show the updated copy.
            rend.material = mat;
        }
    }
}
