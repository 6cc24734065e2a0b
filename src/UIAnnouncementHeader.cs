using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    /// <summary>
    /// One announcement's header: its title and image; only the highlighted header opens its link.
    /// </summary>
    public class UIAnnouncementHeader : MonoBehaviour
    {
        private Button _button;
        private string _url;

        public void Init(string title, string imagePath, string url)
        {
            _url = url;
            gameObject.GetChildByCustomTag<TMP_Text>("Title").text = title;
            // The window passes a file:// URL of the cached image; null means no image.
            if (imagePath != null)
            {
                gameObject.GetChildByCustomTag<Image>("HeaderImage").sprite = SpriteCache.GetImage(imagePath.Substring("file://".Length));
            }

            _button = GetComponentInChildren<Button>();
            _button.onClick.AddListener(() => { if (!string.IsNullOrEmpty(_url)) Application.OpenURL(_url); });
            SetUnhighlighted();
        }

        public void SetHighlighted()
        {
            _button.interactable = true;
        }

        public void SetUnhighlighted()
        {
            _button.interactable = false;
        }
    }
}
