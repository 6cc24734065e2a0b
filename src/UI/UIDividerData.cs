/*
 * Empty marker class, because a divider carries no data of its own.
 */
namespace Archmage.UI
{
	public class UIDividerData
	{
	}
}
