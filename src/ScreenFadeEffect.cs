/*
 * Base for effects run during a screen fade: StartEffect calls Start only when the effect is not
 * already playing, while StopEffect always calls Stop.
 */
namespace Archmage{
	public abstract class ScreenFadeEffect
	{
		public bool playing;

		public void StartEffect()
		{
			if (!playing)
			{
				playing = true;
				Start();
			}
		}

		public void StopEffect()
		{
			playing = false;
			Stop();
		}

		protected virtual void Start(){}
		protected virtual void Stop(){}
	}
}
