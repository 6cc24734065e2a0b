/*
 * Abstract herd base: 10 to 20 animals per production, with a one-year cooldown.
 */
namespace Archmage
{
	public abstract class Herd : Resource
	{
		public Herd() : base()
		{
			min = 10;
			max = 20;
			produceCooldown = WorldDate.hoursPerYear; //1 year
		}
	}
}
