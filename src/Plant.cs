/*
 * Abstract plant base setting a production range of 1 to 6.
 */
namespace Archmage
{
	public abstract class Plant : Resource
	{
		public Plant()
		: base()
		{
			min = 1;
			max = 6;
		}
	}
}
