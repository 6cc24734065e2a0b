// Stand-in for TextMeshPro (TMPro): the text components and their text info. The text and style are held;
// no mesh is built headless, so the text info has zero counts and empty arrays.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	[Flags]
	public enum TMP_VertexDataUpdateFlags
	{
		All = 0xFF
	}

	public struct TMP_CharacterInfo
	{
		public char character;
		public int index;
		public float pointSize;
		public int materialReferenceIndex;
		public int vertexIndex;
	}

	public struct TMP_MeshInfo
	{
		public Vector3[] vertices;
		public Color32[] colors32;
	}

	// No link is parsed headless, so no link info exists to ask.
	public struct TMP_LinkInfo
	{
		public string GetLinkID()
		{
			return string.Empty;
		}
	}

	public class TMP_TextInfo
	{
		public int characterCount;
		public TMP_CharacterInfo[] characterInfo = Array.Empty<TMP_CharacterInfo>();
		public TMP_MeshInfo[] meshInfo = Array.Empty<TMP_MeshInfo>();
		public TMP_LinkInfo[] linkInfo = Array.Empty<TMP_LinkInfo>();
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		private static readonly Regex Tags = new Regex("<[^<>]*>");

		public virtual string text { get; set; } = "";
		public float fontSize { get; set; } = 36f;
		public virtual Material fontSharedMaterial { get; set; }
		public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

		public float alpha
		{
			get => color.a;
			set
			{
				Color c = color;
				c.a = value;
				color = c;
			}
		}

		public void SetText(string sourceText)
		{
			text = sourceText;
		}

		public virtual void ForceMeshUpdate() { }

		public virtual void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }

		// The text with its rich-text tags removed.
		public string GetParsedText()
		{
			return Tags.Replace(text ?? "", "");
		}
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }

	public static class TMP_TextUtilities
	{
		// No link is under any point: no text is laid out headless.
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
		{
			return -1;
		}
	}
}
