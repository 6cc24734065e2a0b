/*
 * A row for one book with its image, title and percent. The remove button raises removeClicked
 * with the row itself, so one handler can serve many rows.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class PassiveReadingRow : MonoBehaviour
    {
        public Image bookImage;
        public TMP_Text bookTitle;
        public TMP_Text bookPercent;
        public Book book;

        public Button removeButton;

        public event Action<PassiveReadingRow> removeClicked;


        private void Awake()
        {
            removeButton.onClick.AddListener(HandleRemove);
        }

        private void HandleRemove()
        {
            removeClicked?.Invoke(this);
        }
    }
}
