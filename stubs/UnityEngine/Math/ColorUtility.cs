// Stand-in for the Unity engine: ColorUtility, HTML colour strings ("#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a colour name).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class ColorUtility
	{
		private static readonly Dictionary<string, string> Names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ "red", "#ff0000" }, { "cyan", "#00ffff" }, { "blue", "#0000ff" }, { "darkblue", "#0000a0" }, { "lightblue", "#add8e6" },
			{ "purple", "#800080" }, { "yellow", "#ffff00" }, { "lime", "#00ff00" }, { "fuchsia", "#ff00ff" }, { "white", "#ffffff" },
			{ "silver", "#c0c0c0" }, { "grey", "#808080" }, { "gray", "#808080" }, { "black", "#000000" }, { "orange", "#ffa500" },
			{ "brown", "#a52a2a" }, { "maroon", "#800000" }, { "green", "#008000" }, { "olive", "#808000" }, { "navy", "#000080" },
			{ "teal", "#008080" }, { "aqua", "#00ffff" }, { "magenta", "#ff00ff" },
		};

		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = default;
			if (string.IsNullOrEmpty(htmlString))
				return false;
			if (htmlString[0] != '#' && !Names.TryGetValue(htmlString, out htmlString))
				return false;
			string hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				string wide = "";
				foreach (char c in hex)
					wide += new string(c, 2);
				hex = wide;
			}
			if (hex.Length == 6)
				hex += "FF";
			if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint v))
				return false;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}

		public static string ToHtmlStringRGB(Color color)
		{
			Color32 c = color;
			return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
		}
	}
}
