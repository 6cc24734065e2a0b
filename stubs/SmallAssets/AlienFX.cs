// Stand-in for the Alienware LightFX managed wrapper (AlienFXManagedWrapper): there is no such device here, so
// initialising fails and every other call does nothing.
namespace AlienFXManagedWrapper
{
	public enum LFX_Result { Success, NoDevices }

	public enum LFX_Position : uint { All }

	public struct LFX_ColorStruct
	{
		public byte red;
		public byte green;
		public byte blue;
		public byte brightness;
	}

	public interface ILightFXController
	{
		LFX_Result LFX_Initialize();

		LFX_Result LFX_Release();

		LFX_Result LFX_Reset();

		LFX_Result LFX_Update();

		LFX_Result LFX_Light(LFX_Position position, uint color);

		LFX_Result LFX_SetLightColor(uint devIndex, uint lightIndex, ref LFX_ColorStruct color);
	}

	public class LightFXController : ILightFXController
	{
		public LFX_Result LFX_Initialize() => LFX_Result.NoDevices;

		public LFX_Result LFX_Release() => LFX_Result.NoDevices;

		public LFX_Result LFX_Reset() => LFX_Result.NoDevices;

		public LFX_Result LFX_Update() => LFX_Result.NoDevices;

		public LFX_Result LFX_Light(LFX_Position position, uint color) => LFX_Result.NoDevices;

		public LFX_Result LFX_SetLightColor(uint devIndex, uint lightIndex, ref LFX_ColorStruct color) => LFX_Result.NoDevices;
	}
}
