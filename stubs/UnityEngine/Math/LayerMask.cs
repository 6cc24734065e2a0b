// Stand-in for the Unity engine: LayerMask, a bit mask of layers; only the engine's built-in layers have names.
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] BuiltinLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		private int m_Mask;

		public int value { get => m_Mask; set => m_Mask = value; }

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

		public static int NameToLayer(string layerName) => layerName == null ? -1 : System.Array.IndexOf(BuiltinLayers, layerName);
	}
}
