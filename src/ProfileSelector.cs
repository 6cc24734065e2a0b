/*
 * Carousel of profile images that the player picks from. It shows or hides its scroll window in
 * response to the enable and disable carousel events, and copies each new selection into the
 * player's silhouette path.
 */
using UnityEngine;

namespace Archmage
{
    public class ProfileSelector : CarousalSelector
    {
        void OnEnable()
        {
            // Listeners are added on enable and removed on disable, so a hidden selector ignores
            // these events.
            Messenger.AddListener(Events.EnableCarouselSelector, EnableSelector);
            Messenger.AddListener(Events.DisableCarouselSelector, DisableSelector);
        }

        void OnDisable()
        {
            Messenger.RemoveListener(Events.EnableCarouselSelector, EnableSelector);
            Messenger.RemoveListener(Events.DisableCarouselSelector, DisableSelector);
        }

        public void EnableSelector()
        {
            ScrollParentWindow.SetActive(true);
        }

        public void DisableSelector()
        {
            ScrollParentWindow.SetActive(false);
        }

        override
        public void UpdateSelection()
        {
            base.UpdateSelection();
            // Runs after the base update so selectedImage already holds the new pick.
            Game.Instance.player.silhouettePath = selectedImage;
        }

    }
}
