/*
 * On wake, looks up the sibling TurnOrderIconProvider and the child transform tagged "Item
 * Container", and stores both.
 */
using Defiance;
using UnityEngine;

namespace Archmage
{
    public class TurnOrderUI : MonoBehaviour
    {
        public TurnItemUI itemPrefab;
        public GameObject roundHeaderPrefab;
        TurnOrderIconProvider iconProvider;
        Transform itemParent;

        void Awake()
        {
            iconProvider = GetComponent<TurnOrderIconProvider>();
            itemParent = gameObject.GetChildByCustomTag<Transform>("Item Container");
        }       
    }
}
