/*
 * Defines the kinds of text replacement that map a token to generated text: fixed strings, options
 * parsed from files, a capitalizing wrapper, and a proxy that loads its target from a parsed file
 * on first use. Each kind supplies replacement text and a default, and returns marker strings when
 * nothing can be found.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using System;

namespace Archmage
{
	[Serializable]
	public abstract class TextReplacement
	{
		public abstract string Token { get; }
		public abstract string GetReplacementText();
		public virtual string GetDefault() { return "[!?DEFAULT]"; }
    }

	public class TextReplacementCapitalized : TextReplacement
	{
		public TextReplacement replacement;
		public TextReplacementCapitalized(TextReplacement replacement)
		{
			this.replacement = replacement;
		}

		public override string Token => replacement.Token;
		public override string GetReplacementText()
		{
			// Capitalizes whatever the wrapped replacement produces, while the token is passed
			// through unchanged.
			return replacement.GetReplacementText().Capitalize();
		}
	}

	public class TempTextReplacement : TextReplacement
	{
		public override string Token => token;
		public override string GetReplacementText()
		{
			return replacement;
		}
		public string token = "";
		public string replacement = "";
	}

	public class CustomTextReplacement : TextReplacement
	{
		public override string Token => token;
		public override string GetReplacementText()
		{
			// Picks among all options through ChooseOne, and neither validity nor the default flag
			// is consulted here.
			return options.ChooseOne().text;
		}
		public override string GetDefault()
		{
			// Returns the first option flagged as default. With none, it logs and returns the
			// token inside a "[?!" marker.
			var option = options.FirstOrDefault(x => x.isDefault);
			if(option == null)
            {
				DLogger.Error(752, $"[No default provided for {token}]", ErrorSeverity.Medium, ProcessTag.ContentPipeline);
				return $"[?!{token}]";
            }
			return option.ToString();
		}
		public string token = "";
		public List<TextReplacementOption> options = new List<TextReplacementOption>();
		[SerializeReference]
		public List<TextReplacement> localReplacements = new List<TextReplacement>();
		public bool isValid = true;

		public override string ToString()
		{
			return $"[{token}]: {options.Count}";
		}
	}

	public class LocalTextReplacement : CustomTextReplacement
    {
		public override string ToString()
		{
			return "local " + base.ToString();
		}
	}

	public class TextReplacementProxy : TextReplacement
    {
		public TextReplacementProxy(string token, string filePath)
        {
			this.token = token;
			this.filePath = filePath;
        }
		public string token, filePath;
		public TextReplacement source;
		public TextReplacement Source
        {
			get
            {
				// The loaded source is cached, but a missing file or token leaves it null, so each
				// later access loads and logs again.
				if(source == null)
                {
					var file = UnityUtility.LoadResourceInEditor<TextGenFile>(filePath);
					// After logging a missing file, no replacement is returned.
					if (file == null)
					{
						DLogger.Error(753, $"Couldn't find file {filePath} in parsed files.", ProcessTag.ContentPipeline);
						return null;
					}
					// Only global replacements are searched, so local tokens cannot be reached
					// through a proxy.
					source = file.replacements.Where(x => x.Token == token).FirstOrDefault();
					if (source == null) DLogger.Error(754, $"Couldn't find text replacement for [{token}] in {filePath}.", ProcessTag.ContentPipeline);
				}
				return source;
            }
        }
        public override string Token => token;
		public override string GetReplacementText()
		{
			// Without a source, both methods fall back to the base marker "[!?DEFAULT]" rather
			// than the target's own default.
			return Source?.GetReplacementText() ?? base.GetDefault();
		}
		public override string GetDefault()
		{
			return Source?.GetDefault() ?? base.GetDefault();
		}
	}
}
