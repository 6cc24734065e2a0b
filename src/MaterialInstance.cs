/*
 * Gives every Image in images one shared runtime copy of the assigned material, and pushes
 * MaterialFade into _Fade and MaterialColor into _TintColor. It does this on each inspector change
 * and each frame, in edit mode too. The copy is made lazily the first time either runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Archmage {
    [ExecuteInEditMode]
    public class MaterialInstance : MonoBehaviour {
        public float MaterialFade;
        public UnityEngine.Material material;
        public Color MaterialColor;
        public List<Image> images;
        private UnityEngine.Material mat;
        private MaterialPropertyBlock propertyBlock;
        public void Init() {
            // Edits go to this copy and never to the source asset, so other users of that asset
            // keep their values.
            mat = new UnityEngine.Material(material);
        }
        private void OnValidate() {
            if (mat == null) {
                Init();
            }
            mat.SetFloat("_Fade", MaterialFade);
            mat.SetColor("_TintColor", MaterialColor);
            foreach (Image image in images) {
                image.material = mat;
            }
        }
        private void Update() {
            if (mat == null) {
                Init();
            }
            mat.SetFloat("_Fade", MaterialFade);
            mat.SetColor("_TintColor", MaterialColor);
            foreach (Image image in images) {
                image.material = mat;
            }
        }
    }
}
