/*
 * A clickable announcement tab that passes its index to a callback when pressed and shows its gem
 * image only while selected.
 */
using System;
using Defiance;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Archmage
{
    public class UIAnnouncementTab : MonoBehaviour
    {
        private Image _gemImage;
        private int _id;

        public void Init(int id, Action<int> onClick)
        {
            _id = id;
            
            _gemImage = gameObject.GetChildByCustomTag<Image>("GemImage");

            // The listener passes the stored _id, so each tab reports the index it was given in
            // Init.
            UnityAction action = () => { onClick(_id); };
            GetComponentInChildren<Button>().onClick.AddListener(action);
            SetUnhighlighted();
        }
        
        public void SetHighlighted()
        {
            _gemImage.gameObject.SetActive(true);
        }
        
        public void SetUnhighlighted()
        {
            _gemImage.gameObject.SetActive(false);
        }
    }
}
