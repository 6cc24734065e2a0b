/*
 * Offers studying a book. A click makes it the player's current book, shows and updates the study
 * box, then checks the study tutorial.
 */
using Defiance;

namespace Archmage
{
	public class MenuActionStudy : MenuAction
	{
		private Book book;

		public MenuActionStudy(Book book)
		{
			this.book = book;
			actionName = "Study";
			iconName = book.GetIcon() ?? "";
			description = book.GetDescription() ?? "";
			cost = 0;
		}

		public override void OnClick()
		{
			Game.Instance.player.currentBook = book;
			Messenger.Broadcast(Events.ShowStudyBox);
			Messenger.Broadcast(Events.UpdateStudyBox);
			Game.Instance.CheckTutorial(Tutorial.Study);
		}
	}
}
