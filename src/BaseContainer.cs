using System.Collections.Generic;
using UnityEngine;

using Defiance;
using TMPro;
using UnityEngine.UI;

namespace Archmage
{
    public class BaseContainer : MonoBehaviour
    {
        [HideInInspector] protected string prefabName = "UI/Buttons/ItemButton";
        public List<GameObject> buttonGoList = new List<GameObject>();
        
        public GameObject buttonParentGo;
        public RectTransform layoutRect;

        private bool initialized = false;
        
        /// <summary>
        /// Any previous buttons are removed first, so the list reflects only elementsList after the
        /// call.
        /// </summary>
        public virtual void AddContainterElements(List<object> elementsList)
        {
            // clear them all
            ClearAllElements();

            // prevent automatic updating of content size with instantiation
            // of ItemButton gameobjects
            layoutRect.gameObject.SetActive(false);
            layoutRect.GetComponent<VerticalLayoutGroup>().enabled = false;
            
            // populate with new elements
            foreach (object element in elementsList)
            {
                // first instantiate the base element button prefab
                GameObject instancedGo = (GameObject)Instantiate(Resources.Load(prefabName));
                // Each button carries its element as payload, so a button's click identifies which
                // item it stands for.
                instancedGo.GetComponent<UIButton>().SetPayload(element);

                // Buttons go under the first GridLayoutGroup found below buttonParentGo, not under
                // buttonParentGo itself.
                instancedGo.transform.SetParent(buttonParentGo.GetComponentInChildren<GridLayoutGroup>().transform);
                instancedGo.transform.localScale = Vector3.one;
                buttonGoList.Add(instancedGo);
            }

            // resume automatic updating
            layoutRect.gameObject.SetActive(true);
            layoutRect.GetComponent<VerticalLayoutGroup>().enabled = true;
            UpdateContainerElements();
        }

        /// <summary>
        /// Updates all elements gathered by our lists.
        ///
        /// Gets called whenever we are refreshing inventories to avoid null reference exceptions on first populating the inventory.
        /// </summary>
        public void UpdateContainerElements()
        {
            InventorySystemWindow.RefreshShowingInventories();
            // we used to use unity's handles to refresh the content size of our ItemButtonSelector
            // however, they're deprecated, so we do an outright hack job here: this piece of code disables the object completely and
            // updates the canvas so as to trigger the refreshing of layout content size.
            // !!WARNING!!: this needs to get called _after_ all prefabs have been instantiated, otherwise it will get triggered on instantiation.
            if (!initialized)
            {
                Canvas.ForceUpdateCanvases();
                gameObject.SetActive(false);
                gameObject.SetActive(true);
                initialized = true;
            }
        }

        //we no longer let the inventories and container elements lists get destroyed when we leave the inventory scene
        //therefore we need to destroy all the unity gameobjects attached to those items on the scene.
        public void ClearAllElements()
        {
            foreach (GameObject button in buttonGoList)
            {
                // Buttons may already have been destroyed with a scene, so null entries are
                // skipped before the list is cleared.
                if (button)
                {
                    Destroy(button);
                }
            }
            
            buttonGoList.Clear();
        }
    }
}
