namespace Archmage
{
	/// <summary>
	/// Class that represents a divider in a menu. Will be instantiated as 
	/// a UI element.
	/// </summary>
	public class MenuDivider : MenuElement
	{
	}
}
