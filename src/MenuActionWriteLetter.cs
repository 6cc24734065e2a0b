/*
 * Offers a Write Letter action; a click broadcasts a request to show the writing view in letter
 * mode.
 */
namespace Archmage
{
	public class MenuActionWriteLetter : MenuAction
	{
		public MenuActionWriteLetter() : base()
		{
			actionName = "Write Letter";
			iconName = "";
			description = "Write a letter to send to someone you know";
			cost = 0;
		}

		public override void OnClick()
		{
			Messenger<WritingType>.Broadcast(Events.ShowWriting, WritingType.Letter);
		}
	}
}
