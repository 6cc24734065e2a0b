/*
 * A Unity card view holding the text, image and card graphics for one knowledge entry; on a
 * pointer click it raises knowledgeCardClicked with that entry, but only when a handler is
 * subscribed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace Archmage
{
    public class KnowledgeCardUI : MonoBehaviour, IPointerClickHandler
    {
        public TMP_Text title;
        public TMP_Text description;
        public Image image;
        public Image card;
        public Knowledge knowledge;
        public event System.Action<Knowledge> knowledgeCardClicked;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (knowledgeCardClicked != null)
                knowledgeCardClicked(knowledge);
        }
    }
}
