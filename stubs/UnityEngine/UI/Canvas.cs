// Stand-in for the Unity engine's UI module (namespace UnityEngine): Canvas, CanvasGroup and RectOffset.
// Value holders; nothing is rendered headless.
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }

		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool blocksRaycasts { get; set; } = true;
	}

	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
	}
}
