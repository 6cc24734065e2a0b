/*
 * Displays one active buff as an animated entry in a list. Create instantiates the prefab under a
 * parent, and Initialize fills in the name, duration, icon and overlay text, then plays an entry
 * animation. That animation grows the layout height from zero while sliding the icon down into
 * place. If the buff's template gives an evaluated tooltip, the base element's hover handling is
 * used and the HoverToolTip component is disabled; otherwise HoverToolTip carries the buff
 * description. Refresh re-reads the overlay and duration. DestroyBuff reverses the growth, slides
 * the icon left and destroys the object after half a second.
 */
using System.Collections;
using System.Collections.Generic;
using Archmage.GameSaveSystems;
using Archmage.UI;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Archmage
{
    /// <summary>
    /// This class is used specifically by PlayerBuffTracker.cs. This is for the spell system.
    /// </summary>
    public class ActiveBuffButton : BaseUIElement
    {
        /// <summary>
        /// Set in Initialize and read again by Refresh and the tooltip paths.
        /// </summary>
        public Buff buff;
        public Image iconImage;
        public RectTransform ImageRectHandle;
        public TMP_Text spellNameText;
        public TextMeshProUGUI spellDurationText, textIconOverlay;
        public Image BGImage;
        
        /// <summary>
        /// Its preferredHeight is what both spread animations change; DestroyBuff fetches it again
        /// if it is missing.
        /// </summary>
        private LayoutElement layoutElement;
        private HoverToolTip htt;

        void Start()
        {
        }

        private void Initialize(Buff buff)
        {
            this.buff = buff;
            // Passes the buff owner's context to the base element; OnPointerEnter evaluates the
            // tooltip against it.
            Setup(null, buff.GetOwnerContext());
            evaluateValueTooltip = buff.template?.GetTooltip();
            htt = gameObject.GetComponent<HoverToolTip>();
            if (evaluateValueTooltip != null)
            {
                if (htt)
                {
                    htt.enabled = false;
                }
            }
            else
            {
                // With no evaluated tooltip, the plain description is used as hover text.
                htt.helpText = BuffUIText.GetDescription(buff);
            }
            
            layoutElement = GetComponentInChildren<LayoutElement>();

            spellNameText.text = buff.name;
            // Buffs with DurationType.None leave the duration text as the prefab has it.
            if (buff.durationType != DurationType.None)
            {
                spellDurationText.text = $"{buff.duration}";
            }

            iconImage.sprite = SpriteCache.GetIcon(buff.icon);

            // The entry animation starts from zero height, so the list opens room for the new
            // entry smoothly.
            BuffAddedAnimation();
            Refresh();
        }

        protected override void SetupInternal()
        {
            
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            // Base hover runs only when the evaluated tooltip has a result. Otherwise the
            // description is rewritten at hover time, so it reflects the buff's current state.
            if (evaluateValueTooltip?.GetEvaluatedValue(context).Result != null)
            {
                base.OnPointerEnter(eventData);
            }
            else
            {
                htt.helpText = BuffUIText.GetDescription(buff);
            }
        }

        // swap icon to minimalist version of itself
        public void SetMinimalIcon()
        {
            // The name is made transparent rather than removed, so it still takes up its layout
            // space.
            BGImage.enabled = false;
            spellNameText.color = Color.clear;
        }

        private void BuffAddedAnimation()
        {
            // Both animations run at the same time over 0.3 seconds.
            StartCoroutine(StartButtonSpreadAnimation(0f, layoutElement.preferredHeight, 0.3f));
            StartCoroutine(StartIconMovementAnimation(new Vector3(0f, 2000, 0f), Vector3.zero, 0.3f));
        }

        /// <summary>
        /// Used per hour spell too.
        /// </summary>
        public override void Refresh()
        {
            textIconOverlay.text = buff.GetOverlayText();
            if (buff.durationType != DurationType.None)
            {
                spellDurationText.text = $"{buff.duration}";
            }
        }

        public void DestroyBuff()
        {
            // The same length drives both animations and the Destroy delay, so the object is
            // removed as the animation ends.
            float deathAnimLength = 0.5f;
            if (!layoutElement)
            {
                layoutElement = GetComponentInChildren<LayoutElement>();
            }
            StartCoroutine(StartButtonSpreadAnimation(layoutElement.preferredHeight, 0f, deathAnimLength));
            StartCoroutine(StartIconMovementAnimation(Vector3.zero, new Vector3(-100f, 0f, 0f), deathAnimLength));
            Destroy(gameObject, deathAnimLength);
        }

        IEnumerator StartButtonSpreadAnimation(float startWidth, float EndWidth, float duration)
        {
            float t = 0f;

            // t advances by frame time over duration, so 0.3 seconds at 60 frames per second takes
            // about 18 frames. SmoothStep clamps t, so an overshoot past 1 still lands exactly on
            // the end value.
            while (t <= 1.0f)
            {
                t += Time.deltaTime / duration;
                layoutElement.preferredHeight = Mathf.Lerp(startWidth, EndWidth, Mathf.SmoothStep(0f, 1f, t));
                yield return null;
            }
        }

        IEnumerator StartIconMovementAnimation(Vector3 startPosition, Vector3 endPosition, float duration)
        {
            float t = 0f;
            while (t <= 1.0f)
            {
                t += Time.deltaTime / duration;
                ImageRectHandle.anchoredPosition = Vector3.Lerp(startPosition, endPosition, Mathf.SmoothStep(0f, 1f, t));
                yield return null;
            }
        }

        /// <summary>
        /// Factory: the prefab instance must be initialized with its buff before use, which this
        /// does.
        /// </summary>
        public static ActiveBuffButton Create(Transform parentTransform, Buff buff)
        {
            ActiveBuffButton activeBuffButton = ResourceLoader.GetPrefabInstance<ActiveBuffButton>(parentTransform, PrefabName.PlayerBuffButton);
            activeBuffButton.Initialize(buff);
            return activeBuffButton;
        }
    }
}
