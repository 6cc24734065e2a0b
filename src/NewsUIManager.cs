/*
 * Shows, hides and fills the news window in response to Messenger events. UpdateNewsUI opens the
 * window and removes old entries but keeps header objects. It then creates one newsbutton prefab
 * per visible entry, filled with quest data and the quest giver's portrait.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Archmage
{
	public class NewsUIManager : MonoBehaviour
	{
		public GameObject newsWindow;
		public GameObject newsListPanel;
		List<object> newsList;

		void OnEnable()
		{
			Messenger.AddListener(Events.ShowNewsWindow, ShowNewsWindow);
			Messenger.AddListener(Events.HideNewsWindow, HideNewsWindow);
			Messenger<List<object>>.AddListener(Events.UpdateNewsUI, UpdateNewsUI);
		}

		void OnDisable()
		{
			Messenger.RemoveListener(Events.ShowNewsWindow, ShowNewsWindow);
			Messenger.RemoveListener(Events.HideNewsWindow, HideNewsWindow);
			Messenger<List<object>>.RemoveListener(Events.UpdateNewsUI, UpdateNewsUI);
		}

		void ShowNewsWindow()
		{
			newsWindow.SetActive(true);
		}

		public void HideNewsWindow()
		{
			newsWindow.SetActive(false);
		}

		private void UpdateNewsUI(List<object> _newsList)
		{
			newsList = _newsList;
			ShowNewsWindow();
			// Old entries are cleared before rebuilding, so repeated updates replace the list
			// instead of adding to it.
			ClearChildren(newsListPanel.transform);

			for (int i = 0; i < newsList.Count; i++)
			{
				// Each entry is cast to Quest; a non-quest entry becomes null and skips the hideLog
				// check on the next line.
				Quest quest = newsList[i] as Quest;

				if (quest != null && quest.CurrentPhase.hideLog) continue;

				NewsItemDetail itemDetail = (Instantiate(Resources.Load("ui/newsbutton"), newsListPanel.transform) as GameObject)
					.GetComponent<NewsItemDetail>();

				Character character = null;

				if (quest != null)
				{
					itemDetail.SetQuestData(quest);
					character = quest.questGiver;
				}

				CharacterDisplayUI _characterDisplay =
					itemDetail.GetComponentInChildren<CharacterDisplayUI>();

				// Non-quest entries, and quests without a quest giver, hide the character display.
				if (character == null)
				{
					_characterDisplay.gameObject.SetActive(false);
				}
				else
				{
					_characterDisplay.characterDisplayMode = CharacterDisplayMode.RELATIONSHIP;
					_characterDisplay.UpdateCharacterUI(character);
				}
			}
		}

		void ClearChildren(Transform parentTransform)
		{
			foreach (Transform child in parentTransform)
			{
				// Children whose name contains "header" survive, so section headings persist
				// between rebuilds.
				if (!child.gameObject.name.Contains("header")) {
					Destroy(child.gameObject);
				}
				
			}
		}
	}
}
