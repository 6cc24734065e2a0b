/*
 * Shows one quest entry in the news list, filled by SetQuestData with location, log text and
 * remaining time. Its abandon button asks for confirmation, then resets the quest's progress and
 * removes this entry.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Defiance;

namespace Archmage
{
	public class NewsItemDetail : MonoBehaviour, IPointerClickHandler
	{
		public GameObject characterPlaceholder;
		public TextMeshProUGUI locationtxt;
		public TextMeshProUGUI descriptiontxt;
		public TextMeshProUGUI timeRemainingtxt;
		public Quest quest;
		public Character questCharacter;

		[GetByTag("CharacterDisplay")][SerializeField]
		public UICharacterDisplay characterDisplay;

		public Button abandonQuestButton;

		private void Awake()
		{
			if (abandonQuestButton != null)
			{
				abandonQuestButton.onClick.AddListener(AbandonQuest);
			}
		}

		public void SetQuestData(Quest q)
		{
			quest = q;

			locationtxt.text = q.GetLocationDescription();
			descriptiontxt.text = q.GetLogEntry();

			// An empty time-remaining string is displayed as "No Limit" instead of a blank field.
			if (q.TimeRemaining.IsEmpty())
			{
				timeRemainingtxt.text = "No Limit";
			}
			else
			{
				timeRemainingtxt.text = q.TimeRemaining;
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
		}

		private void AbandonQuest()
		{
			if (quest == null)
			{
				return;
			}

			WindowConfirmDialog.Create(new WindowConfirmDialogData()
			{
				title = "Abandon Quest",
				description = $"Are you sure you want to abandon quest {quest.title}?"
			}).OnConfirm += () =>
			{
				// This runs only if the player confirms; destroying this object removes the entry
				// from the list without rebuilding the whole news window.
				QuestSystem.Instance.ResetQuestProgress(quest.guid);
				Destroy(gameObject);
			};
		}
	}
}
