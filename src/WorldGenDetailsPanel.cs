/*
 * Lists the world-gen details as rows of a label and a formatted number. Awake finds the content
 * area, the continue button and the parent WorldGenScreen, links the button to that screen's
 * OnDetailsContinue and hides the panel. As an IFadeable panel it rebuilds its rows from the
 * screen's data when it fades in and removes them when it fades out.
 */
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class WorldGenDetailsPanel : MonoBehaviour, IFadeable
    {
        [Tooltip("The prefab used to represent a row of data. Should include both a label and a number text field."), SerializeField]
        GameObject rowPrefab;

        RectTransform content;
        Button continueButton;
        WorldGenScreen worldGenScreen;

        void Awake()
        {
            content = gameObject.GetChildByCustomTag<RectTransform>("Content");
            continueButton = gameObject.GetChildByCustomTag<Button>("ContinueButton");
            worldGenScreen = gameObject.GetParentByCustomTag<WorldGenScreen>("WorldGenScreen");

            var screen = gameObject.GetComponentInParent<WorldGenScreen>();
            continueButton.onClick.AddListener(screen.OnDetailsContinue);

            // The panel starts hidden, and UpdateUI makes it active again when it fades in.
            gameObject.SetActive(false);
        }

        public void OnFadeIn()
        {
            UpdateUI();
        }

        public void OnFadeOut()
        {
            Clear();
        }

        void UpdateUI()
        {
            gameObject.SetActive(true);
            // Old rows are removed first, so opening the panel again does not show every row
            // twice.
            Clear();

            // Rows are created in the order of the details list.
            foreach (var tuple in worldGenScreen.data.details)
            {
                var (title, value) = tuple;
                CreateRow(title, value);
            }
        }

        void CreateRow(string label, int number)
        {
            var row = Instantiate(rowPrefab, content);
            var labelText = row.GetChildByCustomTag<TextMeshProUGUI>("Label");
            var numberText = row.GetChildByCustomTag<TextMeshProUGUI>("Number");

            labelText.text = label;
            // The format adds group separators and drops decimals, so 12345 reads "12,345" in an
            // English culture.
            numberText.text = string.Format("{0:n0}", number);
        }

        public void Clear()
        {
            // Every row is a child of content, so this removes all of them.
            content.DestroyAllChildren();
        }
    }
}
