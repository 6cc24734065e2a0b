/*
 * Offers a Write Book action; a click broadcasts a request to show the writing view in book mode.
 */
namespace Archmage
{
	public class MenuActionWriteBook : MenuAction
	{
		public MenuActionWriteBook() : base()
		{
			actionName = "Write Book";
			iconName = "";
			description = "[Not Implemented] Write a book on a subject you know about";
			cost = 0;
		}

		public override void OnClick()
		{
			Messenger<WritingType>.Broadcast(Events.ShowWriting, WritingType.Book);
		}
	}
}
