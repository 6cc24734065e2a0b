/*
 * Drives one on-screen tooltip that follows the mouse. While enabled it listens for ShowTooltip
 * and HideTooltip messages. ShowTooltip fills the text fields and fades in; HideTooltip fades out.
 * isDisplaying is set by FadeIn and cleared by FadeOut, and while it is set Update repositions the
 * tooltip every frame. Mouse positions are scaled from screen pixels to the CanvasScaler reference
 * resolution before placement.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Defiance;

namespace Archmage
{
    public class ToolTip : MonoBehaviour
    {
        /// <summary>Tweening time for tooltips.</summary>
        private const float TOOLTIP_FADE_DURATION = 0.1f;

        /// <summary>
        /// Horizontal gap between the mouse and the tooltip, in reference units; the vertical part
        /// is 0.
        /// </summary>
        Vector2 offset = new Vector2(100, 0);

        TMP_Text textContent;
        TMP_Text spellDetailsTargetPattern;
        TMP_Text textCorner;
        RectTransform rectTransform;
        bool isDisplaying;
        CanvasScaler scaler;
        CanvasGroup canvasGroup;

        /// <summary>
        /// Alpha starts at 0, so the tooltip is invisible until FadeIn.
        /// </summary>
        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            canvasGroup = GetComponentInChildren<CanvasGroup>(true);
            textContent = gameObject.GetChildByCustomTag<TMP_Text>("TextContent");
            textCorner = gameObject.GetChildByCustomTag<TMP_Text>("TextCorner");
            spellDetailsTargetPattern = gameObject.GetChildByCustomTag<TMP_Text>("SpellTargetPattern");
            scaler = GetComponentInParent<CanvasScaler>();
            canvasGroup.alpha = 0f;
        }

        private void OnEnable()
        {
            SetListeners();
            // Listeners are re-registered whenever the Messenger is cleared; OnDisable unhooks
            // this handler again.
            Messenger.MessengerCleared += SetListeners;
        }

        private void OnDisable()
        {
            Messenger<ToolTipData>.RemoveListener(Events.ShowTooltip, ShowTooltip);
            Messenger.RemoveListener(Events.HideTooltip, HideTooltip);
            Messenger.MessengerCleared -= SetListeners;
        }

        void SetListeners()
        {
            Messenger<ToolTipData>.AddListener(Events.ShowTooltip, ShowTooltip);
            Messenger.AddListener(Events.HideTooltip, HideTooltip);
        }

        void ShowTooltip(ToolTipData settings)
        {
            // The spell target pattern is hidden on every show.
            spellDetailsTargetPattern.gameObject.SetActive(false);
            textContent.text = settings.content;
            textCorner.text = settings.cornerText;
            FadeIn();
        }
        void HideTooltip()
        {
            FadeOut();
        }

        // convert the screen space position to the canvas mapped space 
        public float xScale()
        {
            if (scaler == null)
                return 1f;

            // Reference width over screen width; for example, a 1920 reference on a 960-pixel-wide
            // screen gives 2.
            return scaler.referenceResolution.x / Screen.width;
        }
        public float yScale()
        {
            // when there is no scaler, aka dialog manager, just return 1f
            if (scaler == null)
                return 1f;

            return scaler.referenceResolution.y / Screen.height;
        }
        /// <summary>
        /// The offsets are added after scaling, so they are in reference units.
        /// </summary>
        public Vector2 ScreenToActual(Vector2 v, float offsetx = 0, float offsety = 0)
        {
            return new Vector2(v.x * xScale() + offsetx, v.y * yScale() + offsety);
        }

        private void Update()
        {
            if (isDisplaying)
            {
                SetPosition();
            }
        }

        /// <summary>
        /// Places the tooltip to the right of the mouse and below it, then clamps it inside the
        /// reference area. Near the right edge it flips to the left of the mouse. Without a
        /// CanvasScaler the screen size is used as the reference area.
        /// </summary>
        void SetPosition()
        {
            // current width
            var width = transform.GetComponent<RectTransform>().sizeDelta[0];
            var height = transform.GetComponent<RectTransform>().sizeDelta[1];

            Vector2 mousePosition = ScreenToActual(Input.mousePosition);
            // x is shifted right by offset.x and y is lowered by the tooltip's height.
            Vector2 position = ScreenToActual(Input.mousePosition, offset.x, -height + offset.y);
            Vector2 refRes = scaler != null ? scaler.referenceResolution : new Vector2(Screen.width, Screen.height);
            // maxX is the rightmost x at which the tooltip still fits inside the reference width.
            float maxX = refRes.x - width;
            if (position.x < 0f)
            {
                position.x = 0f;
            }
            if (position.x + width > refRes.x)
            {
                position.x = maxX;
            }
            if (position.y + height > refRes.y)
            {
                position.y = refRes.y - height;
            }
            if (position.y < 0f)
            {
                position.y = 0f;
            }
            // This check runs after clamping and overrides the x clamp. For example, with a 1920
            // reference, a width of 400 and the mouse at 1600, x becomes 1600 - 400 - 100 = 1100.
            if (mousePosition.x >= maxX)
            {
                position.x = mousePosition.x - width - offset.x;
            }
            rectTransform.anchoredPosition = position;
        }

        /// <summary>
        /// The content of the tooltip.
        /// </summary>
        public void SetText(string text)
        {
            textContent.text = text;
        }
        public void FadeOut()
        {
            isDisplaying = false;
            // DOKill stops any running fade before the new one starts, so a quick show then hide
            // does not leave two tweens driving alpha.
            canvasGroup.DOKill();
            canvasGroup.DOFade(0.0f, TOOLTIP_FADE_DURATION);
        }
        public void FadeIn()
        {
            isDisplaying = true;
            // Positioning before the fade makes the first visible frame appear already at the
            // mouse.
            SetPosition();
            canvasGroup.DOKill();
            canvasGroup.DOFade(1.0f, TOOLTIP_FADE_DURATION);
        }
    }
}
