// Stand-in for TextMeshPro (TMPro): the text components and their text info. The text and style are held;
// no glyph is laid out headless: ForceMeshUpdate fills the text info with one character for each character of the
// parsed text (a sprite counts as one), each with four blank vertices of the text's colour in a single mesh.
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
		private static readonly Regex Sprites = new Regex("<sprite[^<>]*>");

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

		public virtual void ForceMeshUpdate()
		{
			string parsed = Tags.Replace(Sprites.Replace(text ?? "", "*"), "");
			var characters = new TMP_CharacterInfo[parsed.Length];
			for (int i = 0; i < parsed.Length; i++)
				characters[i] = new TMP_CharacterInfo { character = parsed[i], index = i, pointSize = fontSize, vertexIndex = 4 * i };
			textInfo.characterCount = parsed.Length;
			textInfo.characterInfo = characters;
			var colors = new Color32[4 * parsed.Length];
			Array.Fill(colors, (Color32)color);
			textInfo.meshInfo = new[] { new TMP_MeshInfo { vertices = new Vector3[4 * parsed.Length], colors32 = colors } };
		}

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
