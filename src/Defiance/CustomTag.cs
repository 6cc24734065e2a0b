using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

namespace Defiance
{
    /// <summary>
    /// Create your own tag on GameObjects!
    /// For runtime subsystems that want to be able to tag random objects
    /// without having to mess in the code. Like for audio, the name of the Audio file to play. 
    /// </summary>
    [DisallowMultipleComponent]
    public class CustomTag : MonoBehaviour
    {
        [Tooltip("Use to get a GameObject via code by tag- but not Unity's own tagging system.")]
        public List<string> tags = new List<string>();

        /// <summary>
        /// Counts how many times each tag appears across the active scene, including inactive
        /// objects.
        /// </summary>
        public static Dictionary<string, int> GetAllTagsInScene()
        {
            Dictionary<string, int> tagCounts = new Dictionary<string, int>();
            
            GameObject[] rootObjects = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach(GameObject go in rootObjects)
            {
                // GetComponentsInChildren includes the root and, with true, inactive children.
                CustomTag[] tags = go.GetComponentsInChildren<CustomTag>(true);
                foreach(CustomTag tag in tags)
                {
                    foreach(string s in tag.tags)
                    {
                        if (!tagCounts.ContainsKey(s))
                            tagCounts[s] = 0;
                        // A tag listed twice on one object is counted twice.
                        tagCounts[s]++;
                    }
                }
            }

            return tagCounts;
        }
    }
}
