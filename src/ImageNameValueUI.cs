/*
 * Writes strings into up to four TextMeshPro labels and a sprite or fill ratio into one Image, and
 * each setter returns without doing anything when its target reference is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Archmage
{
	public class ImageNameValueUI : MonoBehaviour
	{
		public Image image;
		public TextMeshProUGUI Text1;
		public TextMeshProUGUI Text2;
		public TextMeshProUGUI Text3;
		public TextMeshProUGUI Text4;

		public void SetText1(string numberValue)
		{
			if (Text1 == null)
			{
				return;
			}
			Text1.text = numberValue;
		}

		public void SetText2(string numberValue2)
		{
			if (Text2 == null)
			{
				return;
			}
			Text2.text = numberValue2;
		}

		public void SetText3(string numberValue2)
		{
			if (Text3 == null)
			{
				return;
			}
			Text3.text = numberValue2;
		}

		public void SetText4(string numberValue2)
		{
			if (Text4 == null)
			{
				return;
			}
			Text4.text = numberValue2;
		}

		public void SetImage(string spriteName)
		{
			if (image == null)
			{
				return;
			}
			// The sprite is looked up by name through SpriteCache.GetIcon rather than assigned
			// directly.
			image.sprite = SpriteCache.GetIcon(spriteName);
		}

		public void SetImageFill(float currentValue, float maxValue)
		{
			if (image == null)
			{
				return;
			}
			// The fill is the ratio of current to max, so 30 of 120 gives 0.25. Unity clamps
			// fillAmount to the 0..1 range, so any current above max shows as full.
			image.fillAmount = currentValue / maxValue;
		}
	}
}
