// Stand-in for UIParticle (Coffee.UIExtensions): a particle effect drawn in the UI; headless there is nothing to play.
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
	public class UIParticle : MaskableGraphic
	{
		public void Play() { }
	}
}
