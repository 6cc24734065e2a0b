using UnityEngine;
using UnityEngine.UI;

public class ScrollableList : MonoBehaviour
{
    public GameObject itemPrefab;
    public int itemCount = 10, columnCount = 1;

    void Start()
    {
        RectTransform prefabT = itemPrefab.GetComponent<RectTransform>();
        RectTransform r = this.gameObject.GetComponent<RectTransform>();
        float width = r.rect.width / columnCount;

        // Items keep the prefab's aspect at column width: a 300-wide list with 3 columns and a
        // 50x20 prefab gives width 100, ratio 2, height 40.
        float ratio = width / prefabT.rect.width;
        
        float height = prefabT.rect.height * ratio;

        // Ceiling division: 10 items in 3 columns gives 3 rows plus 1 = 4. A columnCount of 0
        // divides by zero.
        int rowCount = itemCount / columnCount;
        if (itemCount % columnCount > 0)
            rowCount++;

        float scrollHeight = height * rowCount;
        // The list is resized to hold every row, centred on its anchors.
        r.offsetMin = new Vector2(r.offsetMin.x, -scrollHeight / 2);
        r.offsetMax = new Vector2(r.offsetMax.x, scrollHeight / 2);

        int j = 0;
        for (int i = 0; i < itemCount; i++)
        {
            // this is used instead of a double for loop because itemCount may not fit perfectly into the rows/columns
            if (i % columnCount == 0)
                j++;

            // create a new item, name it, and set the parent
            GameObject newItem = Instantiate(itemPrefab);
            newItem.name = gameObject.name + " item at (" + i + "," + j + ")";
            newItem.transform.parent = this.gameObject.transform;

            // move and size the new item
            RectTransform rectTransform = newItem.GetComponent<RectTransform>();

            float x = -r.rect.width / 2 + width * (i % (columnCount));
            // j is already 1 on the first row, so this is the row's bottom edge and offsetMax adds
            // height upward.
            float y = r.rect.height / 2 - height * j;
            rectTransform.offsetMin = new Vector2(x, y);

            x = rectTransform.offsetMin.x + width;
            y = rectTransform.offsetMin.y + height;
            rectTransform.offsetMax = new Vector2(x, y);
        }
    }
}
