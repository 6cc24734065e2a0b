/*
 * Shows a targeting prompt: Refresh opens the group, labels it and toggles the cast button; Close,
 * which a cast click also runs, blanks the label and hides both.
 */
using UnityEngine;
using TMPro;

namespace Archmage
{
    public class SpellTargetingBox : MonoBehaviour
    {
        public TextMeshProUGUI label;
        public GameObject castButton;
        [Tooltip("This is the GameObject to enable/disable when opening/closing the target box")]
        public GameObject group;

        private void Start()
        {
            castButton.SetActive(false);
        }

        public void Refresh (string description, bool showCastButton, int current, int max)
        {
            group.SetActive(true);

            // A count is shown only when max exceeds 1, so current 1 of max 3 reads "desc (1/3)".
            if (max > 1)
            {
                label.text = $"{description} ({current}/{max})";
            }
            else
            {
                label.text = description;
            }

            castButton.SetActive(showCastButton);
        }

        public void Close ()
        {
            label.text = "";

            castButton.SetActive(false);

            group.SetActive(false);
        }

        public void CastButtonClicked ()
        {
            Close();
        }
    }
}
