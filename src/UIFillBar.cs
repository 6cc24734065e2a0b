/*
 * Drives a filled bar image and a number label for an integer value between a minimum and a
 * maximum, with a hover tooltip. Initialize sets the value and range and snaps the bar to them.
 * Later calls to UpdateValue or UpdateMax tween the fill over half a second. UpdateValue also
 * spawns floating text for decreases, but only when a floating-text template id was given. The
 * tooltip pulls its text from GetTooltip through the callback set in Awake.
 */
using DG.Tweening;
using Defiance;
using Archmage.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
public class UIFillBar : MonoBehaviour {
    [SerializeField] public string fieldName = "ERROR";
    [GetByTag("FillBar")] [SerializeField] private Image fillBar = null;
    [GetByTag("Tooltip")] [SerializeField] private HoverToolTip tooltip = null;
    [GetByTag("Text")] [SerializeField] private TMP_Text textNumber = null;
    [SerializeField] public Color floatingTextColor = Color.white;

    private int minValue = 0;
    private int currentValue = 0;
    private int maxValue = 100;
    /// <summary>
    /// Added to the bar's world position to place floating text.
    /// </summary>
    private Vector3 globeOffset = new Vector3(0.75f, 0.75f);
    /// <summary>
    /// Template id for floating text; null turns floating text off.
    /// </summary>
    private string floatingText = null;

    private void Awake() {
        tooltip.helpTextCallback = GetTooltip;
    }

    public void Initialize(int currentValue, int minValue, int maxValue, string floatingTextGuid) {
        this.currentValue = currentValue;
        this.minValue = minValue;
        this.maxValue = maxValue;
        floatingText = floatingTextGuid;

        fillBar.fillAmount = GetPercentToMax();
        textNumber.text = this.currentValue.ToString();
    }

    public void UpdateValue(int newValue) {
        // Computed before UpdateValueRaw overwrites currentValue; e.g. going from 80 to 65 gives
        // -15, shown as "-15".
        int changedBy = newValue - currentValue;
        UpdateValueRaw(newValue);

        if (changedBy < 0 && floatingText != null) {
            CreateFloatyText(changedBy.ToString());
        }
    }

    public void UpdateValueRaw(int newValue) {
        // An unchanged value skips both the tween and the text update.
        if (newValue == currentValue) {
            return;
        }
        currentValue = newValue;

        float changeTime = 0.5f;
        float percent = GetPercentToMax();
        // DOFillAmount animates toward the new fill over changeTime instead of setting it at once.
        fillBar.DOFillAmount(percent, changeTime);
        textNumber.text = currentValue.ToString();
    }

    public void CreateFloatyText(string text) {
        Vector3 origin = fillBar.rectTransform.position + globeOffset;

        if (floatingText != null) {
            UIFloatingTextPool.Create(floatingText, text, origin, floatingTextColor);
        }
    }

    /// <summary>
    /// Only the fill changes here; the label keeps showing the current value.
    /// </summary>
    public void UpdateMax(int newMax) {
        maxValue = newMax;
        float changeTime = 0.5f;
        float percent = GetPercentToMax();
        fillBar.DOFillAmount(percent, changeTime);
    }

    public void HideNumberInstant() {
        textNumber.color = textNumber.color.WithNewAlpha(0);
    }
    
    public void ShowNumberInstant() {
        textNumber.color = textNumber.color.WithNewAlpha(1);
    }
    
    public void HideNumber() {
        textNumber.DOFade(0, 0.5f);
    }
    
    public void ShowNumber() {
        textNumber.DOFade(1, 0.5f);
    }

    public float GetPercentToMax() {
        // Fraction of the range covered, e.g. value 30 with min 10 and max 60 gives 20 / 50 = 0.4.
        // Values outside the range give fractions below 0 or above 1.
        return (float) (currentValue - minValue) / (float) (maxValue - minValue);
    }
    
    private string GetTooltip() {
        return $"{fieldName}: {currentValue}/{maxValue}";
    }
}
}
