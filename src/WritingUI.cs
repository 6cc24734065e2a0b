using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage
{
    /// <summary>
    /// The writing panel, titled for what is being written.
    /// </summary>
    public class WritingUI : MonoBehaviour
    {
        public WritingType writingType;

        public void SetupUI(WritingType type)
        {
            writingType = type;
            gameObject.GetChildByCustomTag<TMP_Text>("Title").text = "Write a " + type;
        }
    }
}
