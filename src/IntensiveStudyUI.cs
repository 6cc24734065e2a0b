using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using QFSW.QC;
using DarkTonic.MasterAudio;
using Defiance;

namespace Archmage
{
	/// <summary>
	/// Panel that lets the player pick a target completion percent for a book, then passes the
	/// needed days and applies the study.
	/// </summary>
	public class IntensiveStudyUI : MonoBehaviour
	{
		private TMP_Text description;
		private TMP_Text progressText;
		private Slider completionSlider;
		private TMP_Text sliderDescriptionText;
		private TMP_Text sliderValueText;
		private TMP_Text studyText;
		private Button closeButton;
		private Button studyButton;

		private Book book;
		
		private float baseProgressPerDay = 10f;
		private float progressPerDay = 10f;

		private float scholarshipBonus;
		private float libraryBonus;
		private float schoolBonus;
		private float unitsToComplete;
		private float daysToComplete;

		
		public void Init(Book book)
		{
			this.book = book;

			// Component lookups and button listeners happen once; repeated Init calls must not add
			// duplicate listeners.
			if (description == null)
			{
				FirstTimeSetup();
			}

			Calculate();
			Refresh();
		}

		public void Refresh()
		{
			// set the title of the book in the description
			var bookTypeString = $"\n{book.GetTypeDescription()}";
			var descriptionValue = Tag.Title(book.GetName());
			descriptionValue += Tag.Narrator($" by {book.author}");
			descriptionValue += Tag.Title(bookTypeString);
			description.text = descriptionValue;
			// set the percentage to study
			completionSlider.minValue = 0;
			completionSlider.maxValue = 100;
			// The slider starts at 100%, so the first estimate is for finishing the book.
			completionSlider.value = completionSlider.maxValue;
			// set the percentage to study in the text field
			sliderValueText.text = $"{completionSlider.value:N0}%";
			
			// work out how long it will take to complete the book
			unitsToComplete = ((completionSlider.value / 100) - book.StudyPercent) * book.totalStudyTime;
			daysToComplete = unitsToComplete / progressPerDay;
			sliderDescriptionText.text = $"Days to complete: {daysToComplete:N1}";
			
			// calculate the exact progress points
			progressText.text = $"Current Progress: {book.studyProgress:N0}/{book.totalStudyTime}, {book.StudyPercent * 100:N0}%";
			
			UpdateStudyText();
		}

		// gets called by the sliders value change
		public void HandleSliderValueChanged()
		{
			// Clamps the slider so the target can never fall below progress already made, which
			// keeps units and days non-negative.
			if (completionSlider.value < book.StudyPercent * 100f)
			{
				completionSlider.value = book.StudyPercent * 100f;
			}
			
			sliderValueText.text = $"{completionSlider.value:N0}%";
			unitsToComplete = ((completionSlider.value / 100) - book.StudyPercent) * book.totalStudyTime;
			daysToComplete = unitsToComplete / progressPerDay;
			sliderDescriptionText.text = $"Days to complete: {daysToComplete:N1}";
		}

		private void FirstTimeSetup()
		{
            description = gameObject.GetChildByCustomTag<TMP_Text>("Description", true);
            progressText = gameObject.GetChildByCustomTag<TMP_Text>("Progress Text", true);
            completionSlider = gameObject.GetChildByCustomTag<Slider>("Completion Slider", true);
            sliderDescriptionText = gameObject.GetChildByCustomTag<TMP_Text>("Slider Description", true);
            sliderValueText = gameObject.GetChildByCustomTag<TMP_Text>("Slider Value Text", true);
            studyText = gameObject.GetChildByCustomTag<TMP_Text>("Study Text", true);
            closeButton = gameObject.GetChildByCustomTag<Button>("Close Button", true);
            studyButton = gameObject.GetChildByCustomTag<Button>("Study Button", true);

            closeButton.onClick.AddListener(HandleClose);
			studyButton.onClick.AddListener(HandleStudy);
		}
		
		private void Calculate()
		{
			// calculate the bonuses
			scholarshipBonus = Game.Instance.player.GetTotalStatValue(Stat.Scholarship) / 100f;
			
			// Library and school bonuses are always zero here, so only Scholarship changes the
			// rate.
			libraryBonus = 0;
			schoolBonus = 0;

			progressPerDay = baseProgressPerDay;
			progressPerDay += baseProgressPerDay * scholarshipBonus;
			progressPerDay += baseProgressPerDay * libraryBonus;
			progressPerDay += baseProgressPerDay * schoolBonus;
		}

		// updates the study rate text
		private void UpdateStudyText()
		{
			studyText.text = "";
			studyText.text += $"Units per day: {progressPerDay:N1}";
			
			// modify the string if this is a school book
			if (book is BookSchool)
			{
				studyText.text += $", {Tag.Good(Tag.PlusMinus(schoolBonus))}% School Bonus";
			}

			studyText.text += ")";
		}

		private void HandleClose()
		{
			Messenger.Broadcast(Events.HideIntensiveStudyPanel);
		}
		
		private void HandleStudy()
		{
			Messenger.Broadcast(Events.HideIntensiveStudyPanel);
			
			// Study runs in the middle of the fade so the time skip happens while the screen is
			// dark.
			Game.Instance.screenFadeManager.FadeHelper(StudyActions, new TimePassingSFE(null),
				new TimePassingSFE("SFX_Transition_Studying"));
		}
		
		private void StudyActions()
		{
            try
                {
                    // create a data structure to hold all the data that will get transfered into the Book Summary Window
                    BookProgressData bookData = new BookProgressData();
                        bookData.book = book;
                        bookData.beforeProgress = book.studyProgress;

                    int beforeScholarshipValue = (int)Game.Instance.player.GetTotalStatValue(Stat.Scholarship);
                    // Hours come from the days figure computed at the last slider change, so
                    // Refresh or the slider handler must run before studying.
                    float hoursToCompleteBook = daysToComplete * WorldDate.hoursPerDay;
                    float hoursPassed = 0;

                    // passes full days until there's a less than one day (<24 hour) chunk of time left
                    while (hoursToCompleteBook - hoursPassed > WorldDate.hoursPerDay)
                    {
                        Game.Instance.PassHours(WorldDate.hoursPerDay);
                        hoursPassed += WorldDate.hoursPerDay;
                        
                        // every full day, a one in three chance to gain scholarship experience
                        if (utility.d3() == 3)
                        {
                            Game.Instance.player.GetStats().AddStatExp(Stat.Scholarship, 1);
                        }
                    }
                    Game.Instance.PassHours(hoursToCompleteBook - hoursPassed);
                    
                    // Do the actual study on the book
                    book.Study(unitsToComplete);
                    // Transfer values that the Summary Window will need
                    bookData.afterProgress= book.studyProgress;
                    bookData.timePassed = hoursToCompleteBook;
                    int afterScholarshipValue = (int)Game.Instance.player.GetTotalStatValue(Stat.Scholarship);
                    bookData.scholarshipGained =  afterScholarshipValue - beforeScholarshipValue;
                    // Holds the Scholarship value from before study, not the bonus fraction used
                    // in Calculate.
                    bookData.scholarshipBonus = beforeScholarshipValue;
                    bookData.libraryBonus = 0;
                    bookData.schoolBonus = 0;

                    // if the book is completely studied, finish it and play the fanfare.
                    if (book.StudyComplete)
                    {
                        book.FinishBook(false);
                        bookData.completed = true;
                        MasterAudio.PlaySoundAndForget("MX_Stinger_NarrativeEncounter");
                    }
                    if (Game.Instance.player.IsBuffActive(BuffType.Inspiration))
                    {
                        bookData.gotInspiration = true;
                    }

                    // launch the Book Summary Window and fade back in when it closes.
                    BookSummaryUI.Create(bookData).OnClose += Game.Instance.screenFadeManager.FadeIn;
                }
                catch (Exception e)
                {
                    // On failure the screen is faded back in so the player is not left on a black
                    // screen; time already passed is not undone.
                    DLogger.Error(486, e.Message);
                    Game.Instance.screenFadeManager.FadeIn();
                }
		}

		private void ReceivePracticumQuest()
		{
			
		}
	}
}
