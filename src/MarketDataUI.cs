/*
 * Row view for the market table. SetImage loads its icon from SpriteCache by name, and the text
 * fields are set directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
public class MarketDataUI : MonoBehaviour
{   
    public Image image;
    public TMPro.TextMeshProUGUI item;
    public TMPro.TextMeshProUGUI stock;
    public TMPro.TextMeshProUGUI price;

    public void SetImage(string imageName) {
        image.sprite = SpriteCache.GetIcon(imageName);
    }
}
}
