/*
 * Builds a column as tall as the room from one bottom piece, stacked middle pieces and one top
 * piece, placed one unit apart.
 */
using UnityEngine;

namespace Archmage
{
    /// <summary>
    /// Instantiates pillars of the correct height
    /// </summary>
    public class ModularColumn : MonoBehaviour
    {
        public Transform prefabTop;
        public Transform prefabMiddle;
        public Transform prefabBottom;

        private void Start()
        {
            var height = GetComponent<RoomFeatureWrapper>().roomHeight;
            // Heights below 2 leave no room for both end pieces, so the object destroys itself.
            if(height < 2)
            {
                Debug.LogError($"Can't place a 2-high pillar");
                Destroy(gameObject);
                return;
            }

            Instantiate(prefabBottom, transform);
            // Height 4 gives a bottom at 0, middles at 1 and 2 and the top at 3; height 2 gives no
            // middles.
            for(int y = 1; y < height - 1; y++)
            {
                Instantiate(prefabMiddle, transform).position += Vector3.up * y;
            }
            Instantiate(prefabTop, transform).position += Vector3.up * (height - 1);
        }

        private void PlaceBottom()
        {

        }
    }
}
