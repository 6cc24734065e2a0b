/*
 * Drives the study panel for the player's current book. While enabled, it listens for the
 * UpdateStudyBox message and rebuilds its labels and progress bar from the book and the player.
 * OnStudy checks stamina, runs one study session, advances time and broadcasts that message. Once
 * the book is complete, it finishes the book, hides the panel and queues a completion card.
 */
using Defiance;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Archmage
{
	public class StudyBox : MonoBehaviour
	{
		public TextMeshProUGUI lblDescription;

		public TextMeshProUGUI lblStudy;

		public Image progress;

		public TextMeshProUGUI lblProgress;

		private void Start()
		{
		}

		/// <summary>
		/// Subscribing here and unsubscribing in OnDisable means only an enabled box reacts to
		/// UpdateStudyBox.
		/// </summary>
		private void OnEnable()
		{
			Messenger.AddListener(Events.UpdateStudyBox, Refresh);
		}

		private void OnDisable()
		{
			Messenger.RemoveListener(Events.UpdateStudyBox, Refresh);
		}

		private void Refresh()
		{
			Book currentBook = Game.Instance.player.currentBook;
			Player player = Game.Instance.player;
			string text = string.Format("\n{0}", currentBook.GetTypeDescription());
			string text2 = string.Format("{0}{1}{2}", Tag.RarityOpen(currentBook.rarity), Tag.Title(currentBook.GetName()), Tag.CloseStyle());
			text2 += Tag.Narrator(string.Format(" by {0}<line-height=70%>", currentBook.author));
			text2 += string.Format("<size=70%>\n{0} {1}{2}{3}</size><line-height=100%>", Tag.Rarity(currentBook.rarity), Tag.RarityOpen(currentBook.rarity), currentBook.TypeAsText(), Tag.CloseStyle());
			text2 += text;
			text2 += Tag.Field("\nLanguage: " + currentBook.language);
			lblDescription.text = text2;
			lblStudy.text = "";
			lblStudy.text += string.Format("<style=skill>Scholarship Skill:</style> {0} - {1} units", player.StudyMin(), player.StudyMax());
			lblStudy.text += string.Format("\nCost: {0} {1}", Tag.Stamina((int)player.StudyCost()), Tag.Time(Constants.StudyDuration));
			lblStudy.text += string.Format("\nWellbeing: <style=good>{0}%</style>", player.Wellbeing);
			// Image.fillAmount uses a 0–1 range, so StudyPercent is read as a fraction of the
			// book.
			progress.fillAmount = currentBook.StudyPercent;
			lblProgress.text = string.Format("Progress: {0}/{1:N0} units", currentBook.studyProgress, currentBook.totalStudyTime);
		}

		public void OnClickedStudy()
		{
			OnStudy();
		}

		public void OnStudy()
		{
			Player player = Game.Instance.player;
			// Study goes ahead when stamina covers the cost; equal values are enough.
			if (player.Stamina < player.StudyCost())
			{
				Game.Instance.Notice("Not enough Stamina to study.");
				return;
			}
			Game.Instance.CheckTutorial(Tutorial.StudySleep);
			int num = player.Study();
			// The plural suffix is added only above one, so 1 gives "unit" and 3 gives "units".
			Game.Instance.Notice(string.Format("You {0} {1} unit{2}.",
				utility.Choose(new string[] { "learned", "struggled through", "breezed through" }),
				num,
				(num > 1) ? "s" : ""));
			Game.Instance.PassHours(Constants.StudyDuration);
			MasterAudioObjectController.PlaySound("Study");
			// Broadcasting before the completion check lets Refresh show the final progress before
			// the panel is hidden.
			Messenger.Broadcast(Events.UpdateStudyBox);
			if (player.currentBook.StudyComplete)
			{
				player.currentBook.FinishBook(true);
				Messenger.Broadcast(Events.HideStudyBox);
				Menu.Refresh();
				MasterAudioObjectController.PlaySound("ItemFound");
				// Later checks overwrite earlier ones: a school book uses its school name, a
				// Monster-type book "foundbook", a skill book its skill with Creativity shown as
				// Scholarship, and a recipe book "cooking"; anything else keeps "success".
				string _urgency = "success";
				if (player.currentBook is BookSchool bookSchool)
				{
					_urgency = bookSchool.school.ToString();
				}
				if (player.currentBook.type == BookType.Monster)
				{
					_urgency = "foundbook";
				}
				if (player.currentBook is BookSkill bookSkill)
				{
					_urgency = bookSkill.skill.ToString();
					if (bookSkill.skill == Stat.Creativity)
					{
						_urgency = Stat.Scholarship.ToString();
					}
				}
				if (player.currentBook is BookRecipe)
				{
					_urgency = "cooking";
				}
				EventCardManager.QueueEventCard(new EventCardData("Book Complete!", _urgency, string.Format("{0}!", player.currentBook.GetFeatureDescription()), EventCardAction.None));
			}
		}

		public void OnClickedCloseStudyBox()
		{
			Messenger.Broadcast(Events.HideStudyBox);
		}
	}
}
