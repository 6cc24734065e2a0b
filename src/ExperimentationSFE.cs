/*
 * Plays the time-passing sound effect, creating it with the default sound on first start and
 * reusing it afterwards.
 */
namespace Archmage
{
	public class ExperimentationSFE:ScreenFadeEffect
	{
		TimePassingSFE timePassingSFE;

		protected override void Start()
		{
			if(timePassingSFE == null){
				timePassingSFE = new TimePassingSFE();
			}

			timePassingSFE.StartEffect();
		}

		protected override void Stop()
		{
			timePassingSFE?.StopEffect();
		}
	}
}
