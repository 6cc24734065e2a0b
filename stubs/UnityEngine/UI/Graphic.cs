// Stand-in for the Unity engine's UI package (UnityEngine.UI): Graphic and the graphics the game uses
// (Image, Text) plus Mask. Value holders; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		private static readonly Material defaultMaterial = new() { name = "Default UI Material" };
		private Material m_Material;

		// Without a material of its own a graphic uses the default UI material, as in the engine.
		public virtual Material material { get => m_Material ?? defaultMaterial; set => m_Material = value; }
		public virtual bool raycastTarget { get; set; } = true;

		public RectTransform rectTransform => transform as RectTransform;

		// Fades the canvas renderer, not the colour; nothing is rendered headless.
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple,
			Sliced,
			Tiled,
			Filled
		}

		private float m_FillAmount = 1f;

		public Sprite sprite { get; set; }
		public Type type { get; set; }

		public float fillAmount
		{
			get => m_FillAmount;
			set => m_FillAmount = Mathf.Clamp01(value);
		}

		public virtual void SetNativeSize() { }
	}

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
	}

	public class Mask : UIBehaviour { }
}
