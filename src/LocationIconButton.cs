/*
 * When its button is clicked, broadcasts the sprite's name under CloseIconSelectionWindow, which
 * the notes window stores as the location's note icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class LocationIconButton : MonoBehaviour
    {
        private void Start()
        {
            Button button = GetComponent<Button>();
            button.onClick.AddListener(SelectIcon);
        }

        private void SelectIcon()
        {
            Image image = GetComponent<Image>();
            string imageName = image.sprite.name;

            Messenger<string>.Broadcast(Events.CloseIconSelectionWindow, imageName);
        }
    }
}
