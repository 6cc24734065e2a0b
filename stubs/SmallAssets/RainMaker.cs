// Stand-in for RainMaker (DigitalRuby.RainMaker), in the game's copy where CheckForRainChange is public: the rain
// intensity is held, no rain is drawn.
using UnityEngine;

namespace DigitalRuby.RainMaker
{
	public class BaseRainScript : MonoBehaviour
	{
		public float RainIntensity;

		public virtual void CheckForRainChange() { }
	}

	public class RainScript2D : BaseRainScript { }
}
