/*
 * Offers a Write Song action; a click broadcasts a request to show writing in song mode.
 */
namespace Archmage
{
	public class MenuActionWriteSong : MenuAction
	{
		public MenuActionWriteSong() : base()
		{
			actionName = "Write Song";
			iconName = "";
			description = "[Not Implemented] Write a song";
			cost = 0;
		}

		public override void OnClick()
		{
			Messenger<WritingType>.Broadcast(Events.ShowWriting, WritingType.Song);
		}
	}
}
