/*
 * Empty contract type that fills ActionBase's generic contract parameter.
 */
using Defiance;

namespace Archmage.DataStructure
{
	public class ActionContract : Contract
	{
		
	}
}
