/*
 * Enables or disables its Button whenever a ShopCanProceed message arrives. It subscribes in Start
 * and unsubscribes in OnDestroy, so the messenger keeps no handler for a destroyed object.
 */
using Archmage;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class ButtonTrade : MonoBehaviour
    { 
            void Start()
            {
                Messenger<bool>.AddListener(Events.ShopCanProceed, ShopCanProceed);
            }

            void OnDestroy()
            {
                Messenger<bool>.RemoveListener(Events.ShopCanProceed, ShopCanProceed);
            }

            //Activates and deactivates the trade button
            public void ShopCanProceed(bool proceed)
            {
                // The Button must sit on the same GameObject, and it is fetched again on every
                // message.
                GetComponent<Button>().interactable = proceed;
            }

    }
}
