/*
 * Sets up one icon on a time bar: its sprite, label, scale, an optional hover tooltip, and a
 * calendar info box that it colors and flips. EnableMask switches it to a masked mode. In that
 * mode, later SetIconImage calls draw on the background image and hide the main one.
 * PostPositioning, run after the icon is placed, then shifts and shows that background along with
 * the mask.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
public class TimeBarIcon : MonoBehaviour {
	public int isFlipped = 1;

	public Image mainImage;
	public Image bgImage;
	public TextMeshProUGUI label;
	public Transform maskTransform;
	public GameObject CalenderInfoBoxGo;
	public TextMeshProUGUI infoBoxText;
	public HoverToolTip hoverToolTip;

	bool hasMask;
	public UnityEngine.Material maskMaterial;

  // Start is called before the first frame update
  void Start() {

	}

	// Update is called once per frame
	void Update() {

	}

	public void SetColor(Color color) {
		CalenderInfoBoxGo.GetComponent<CalendarInfoBox>().ColorBox(color);
	}

	/// <summary>
	/// The mask check means EnableMask must come first to take effect; the default color has zero
	/// alpha, so omitting it leaves the sprite invisible.
	/// </summary>
	public void SetIconImage(string IconName, UnityEngine.Color color = default(Color)) {
		if (hasMask) {
			bgImage.sprite = Resources.Load<Sprite>("UI/Icons/" + IconName);
			bgImage.color = color;
			mainImage.gameObject.SetActive(false);
		} else {
			mainImage.sprite = Resources.Load<Sprite>("UI/Icons/" + IconName);
			mainImage.color = color;
		}
	}

	public void EnableMask() {
		hasMask = true;
		SetMaskMaterial(bgImage);
	}

	void SetMaskMaterial(Image image) {
		if (image.material.mainTexture == null) {
			image.material = new UnityEngine.Material(maskMaterial);
		}

	}

	public void PostPositioning() {
		if (hasMask) {
			// At unit scale this pins the background to x = 960 in the icon's parent: an icon at x
			// = 200 gives -200 + 960 = 760 locally, landing at 960.
			bgImage.transform.localPosition = new Vector3(-this.transform.localPosition.x + 960, 0, 0);
			ShowMask();
		}
	}

	void ShowMask() {
		maskTransform.gameObject.SetActive(true);
		bgImage.gameObject.SetActive(true);
	}

	public void SetImageScale(Vector3 scale) {
		mainImage.transform.localScale = scale;
		if (hasMask) {
			maskTransform.localScale = scale;
		}
	}

	public void FlipIcon(bool doFlip) {
		if (doFlip) {
			isFlipped = -1;
		} else {
			isFlipped = 1;
		}
		// Abs makes the flip idempotent: repeated calls with true keep y negative instead of
		// toggling it.
		this.transform.localScale = new Vector3(this.transform.localScale.x, Mathf.Abs(this.transform.localScale.y) * isFlipped, this.transform.localScale.z);
		CalenderInfoBoxGo.GetComponent<CalendarInfoBox>().FlipInfoBox(isFlipped);
	}

	public void SetText(string text, float yPositionRelative = 0, int fontSize = 69 ) {
		label.text = text;
		label.rectTransform.localPosition = new Vector2(0, yPositionRelative);
		label.fontSize = fontSize;
	}

	public void SetHoverOverText(string hoverOverText) {
		if (hoverOverText == "" || hoverOverText == null) { return; }
		hoverToolTip.enabled = true;
		hoverToolTip.helpText = hoverOverText;
		mainImage.raycastTarget = true;
	}

	public void SetCalendarInfoBox(string message, bool showInfoBox = false) {
		if (showInfoBox == false || message == null) { return; }
			CalenderInfoBoxGo.SetActive(true);
			infoBoxText.text = message;
	}

}
}
