/*
 * One row in the error log. SetData stores the error, shows its message and picks a severity
 * sprite. SetAction makes the row's own button pass that stored data back when clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Defiance;
using TMPro;

namespace Archmage
{
    public class ErrorNotificationLogItem : MonoBehaviour
    {
        public Sprite mildIndicator;
        public Sprite badIndicator;
        public Sprite worstIndicator;
        
        private Image indicator;
        private TMP_Text bugTitle;
        private Button selectButton;

        private ErrorData errorData;

        private void Awake()
        {
            indicator = gameObject.GetChildByCustomTags<Image>("Severity Indicator");
            bugTitle = gameObject.GetChildByCustomTag<TMP_Text>("Bug Title", true);
            selectButton = GetComponent<Button>();
        }

        public void SetData(ErrorData data) {
            errorData = data;
            bugTitle.text = errorData.message;
            // Bad and Worst get their own sprites, and every other severity falls through to the
            // mild one.
            indicator.sprite = errorData.severity switch
            {
                ErrorSeverity.Bad => badIndicator,
                ErrorSeverity.Worst => worstIndicator,
                _ => mildIndicator
            };
        }

        public void SetAction(Action<ErrorData> clickAction) {
            // The lambda reads errorData when the button is clicked, so it passes whatever SetData
            // stored last.
            selectButton.onClick.AddListener(()=>clickAction(errorData));
        }
    }
}
