/*
 * Places one location marker on the map when it starts. It parents itself to mapTransform at the
 * location's x and y and picks a sprite from Textures/UI by town size. An unvisited location gets
 * "unknown" instead. It then sets the hover tooltip and shifts the child "Text" label by a
 * size-dependent amount. Non-town locations keep the "village" image and no label shift.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Archmage {
public class MapLocationButton : MonoBehaviour
{
    public Location location;
    public Transform mapTransform;
    void Start ()
    {
        gameObject.transform.SetParent(mapTransform);

        gameObject.transform.localScale = Vector3.one;
        gameObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(location.x, location.y, 0);


        float textOffsetX = 0;
        float textOffsetY = 0;
        // Defaults for any location that is not a town.
        string imageName = "village";

        Town locationTown = location as Town;
        // Both the cast and the type field must agree; a Town object whose type is not Town is
        // drawn like a plain location.
        if(locationTown != null && location.type == LocationType.Town)
        {
            // Each size sets its own image and label lift, e.g. Village uses town1 and raises the
            // label 34 units, while LargeCity uses town5 with no lift.
            if (locationTown.size == TownSize.Village)
            {
                imageName = "town1";
                textOffsetX = 0;
                textOffsetY = 34;
            }

            if (locationTown.size == TownSize.SmallTown)
            {
                imageName = "town2";
                textOffsetX = 0;
                textOffsetY = 29;
            }

            if (locationTown.size == TownSize.LargeTown)
            {
                imageName = "town3";
                textOffsetX = 0;
                textOffsetY = 12;
            }

            if (locationTown.size == TownSize.SmallCity)
            {
                imageName = "town4";
                textOffsetX = 0;
                textOffsetY = 12;
            }

            if (locationTown.size == TownSize.LargeCity)
            {
                imageName = "town5";
                textOffsetX = 0;
                textOffsetY = 0;
            }
        }

        // Checked after the town choice, so an unvisited town shows "unknown" but keeps that town
        // size's label offset.
        if(!location.visited)
        {
            imageName = "unknown";
        }



        gameObject.GetComponent<HoverToolTip>().helpText = location.GetToolTip();
        gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/UI/" + imageName);

        // The prefab needs a child named "Text" with a legacy UI Text component.
        Text text = gameObject.transform.Find("Text").GetComponent<Text>();
        text.text = location.name;
        // Offsets are added to the label's prefab position, not set absolutely.
        text.rectTransform.anchoredPosition = new Vector2(text.rectTransform.anchoredPosition.x + textOffsetX, text.rectTransform.anchoredPosition.y + textOffsetY);
    }

    public void SetMapLocation()
    {
    }


}
}
