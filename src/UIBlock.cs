/*
 * Scales the font sizes of a fixed array of TMP_Text children by a shared factor. Initialize
 * records each child's font size once as a baseline. Resize multiplies that baseline rather than
 * the current size, so repeated rescaling does not compound. Enabled blocks register with
 * UIBlocks, which calls Resize on them, and disabled blocks unregister.
 */
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

namespace Archmage
{
    /// <summary>
    /// Attach this to any UI element that has text that is able to dynamically resize.
    /// </summary>
    [DisallowMultipleComponent]
    public class UIBlock : MonoBehaviour
    {
        [GetArrayByComponent, SerializeField] 
        protected int tmpTextChildren;
        [SerializeField] 
        protected TMP_Text[] tmpTextChildrenArray;
        
        protected float[] fontSizesByTMPText;

        private void Awake()
        {
            Initialize();
        }

        private void OnEnable()
        {
            // A block with a zero tmpTextChildren count is never registered, so it is never
            // rescaled, and the matching RemoveUIBlock in OnDisable then removes nothing.
            if (tmpTextChildren == 0)
            {
                DLogger.Error(871, $"Found no children! Make sure the GameObject with this has been initialized properly: {this.GetHierarchyAsString()}", ErrorSeverity.Error);
                return;
            }
            
            UIBlocks.AddUIBlock(this);
        }

        private void OnDisable()
        {
            UIBlocks.RemoveUIBlock(this);
        }
        
        public void Initialize()
        {
            if (tmpTextChildrenArray == null)
            {
                DLogger.Error(872, "Found no child array! Make sure the GameObject with this has been initialized properly: " + this.GetHierarchyAsString(), ErrorSeverity.Critical);
                return;
            }

            fontSizesByTMPText = new float[tmpTextChildrenArray.Length];

            for(int i = 0, list = tmpTextChildrenArray.Length; i < list; i++)
            {
                if (tmpTextChildrenArray[i] == null || tmpTextChildrenArray[i].IsDestroyed())
                {
                    DLogger.Error(873, $"Child instance not existing or destroyed, but existed on original UIBlock instance: {this.GetHierarchyAsString()}", ErrorSeverity.Critical);
                    // A missing child keeps a stored size of 0, which Resize treats as a marker to
                    // skip it.
                    tmpTextChildrenArray[i] = null;
                    continue;
                }
                
                fontSizesByTMPText[i] = tmpTextChildrenArray[i].fontSize;
            }
        }

        public void Resize(float rescalePercent)
        {
            for (int i = 0, list = tmpTextChildrenArray.Length; i < list; i++)
            {
                var tmpText = tmpTextChildrenArray[i];
                var fontSize = fontSizesByTMPText[i];

                // Skips every entry with no recorded size, including the nulled children, so a
                // null child is never touched.
                if (fontSize == 0f)
                {
                    continue;
                }

                tmpText.fontSize = fontSize * rescalePercent;
                // Forces TextMeshPro to rebuild the text mesh now instead of waiting for its next
                // update.
                tmpText.ForceMeshUpdate();
            }
        }
    }
}
