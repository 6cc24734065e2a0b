// Stand-in for Horizon Based Ambient Occlusion for URP (HorizonBasedAmbientOcclusion.Universal): the volume override.
using UnityEngine.Rendering;

namespace HorizonBasedAmbientOcclusion.Universal
{
	public class HBAO : VolumeComponent { }
}
