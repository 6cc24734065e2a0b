/*
 * Reads a line-based text generation source into a TextGenFile of replacement tokens, each with
 * alternative text options. The parser tries a fixed list of line kinds in order and takes the
 * first whose Matches accepts the line. It builds a new line object with Parse, then lets that
 * line Interpret itself against the file, which holds the current replacement and current option
 * as parse state. Titles open global or local replacements, option lines open options, and text
 * and blank lines extend the current option. After the last line, each global replacement receives
 * the file's local replacements and gets a default option if it lacks one.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Defiance;
using System;

namespace Archmage
{
    public interface ITextGenContext
    {
        /// <summary>
        /// As a default member, each access returns a new empty list, so an implementer that does
        /// not override it yields no sources.
        /// </summary>
        public List<string> ContextTags => new List<string>();
        public Dictionary<string,object> GetAvailableSources()
        {
            return GetDefaultSources();
        }
        public Dictionary<string, object> GetDefaultSources()
        {
            Dictionary<string, object> sources = new Dictionary<string, object>();
            foreach (var tag in ContextTags)
            {
                // Each tag is lowercased and mapped to this context, so two tags that differ only
                // by case make Dictionary.Add throw.
                sources.Add(tag.ToLower(), this);
            }
            return sources;
        }
    }

    public class TextGenFile : UnityEngine.ScriptableObject
    {
        [SerializeReference]
        public List<TextGenLine> lines = new List<TextGenLine>();
        public string TitlePrefix { get; set; } = "";
        [SerializeReference]
        public List<TextReplacement> replacements = new List<TextReplacement>();
        [SerializeReference]
        public List<TextReplacement> localReplacements = new List<TextReplacement>();

        /// <summary>
        /// These are parse state only: the replacement and the option that the following lines
        /// attach to.
        /// </summary>
        public CustomTextReplacement CurrentReplacement { get; set; }
        public TextReplacementOption CurrentReplacementOption { get; set; }
    }

    [Serializable]
    public class TextReplacementOption
    {
        public string text = "";
        public List<string> whitespace = new List<string>();
        public bool isDefault;

        /// <summary>
        /// Blank lines collected since the last text are inserted before the new text, each as a
        /// line break plus its content. For example, option text "Hello", then one empty blank
        /// line, then text "World" (added as "\nWorld") gives "Hello\n\nWorld".
        /// </summary>
        public void AddText(string text)
        {
            foreach (var line in whitespace)
            {
                this.text += "\n" + line;
            }
            this.text += text;
            whitespace.Clear();
        }

        /// <summary>
        /// Drops any blank lines still pending, so blank lines trailing an option never reach its
        /// text.
        /// </summary>
        public void Finish()
        {
            whitespace.Clear();
        }

        public override string ToString()
        {
            return text;
        }
    }



    public class TextGenFileRegistry:UnityEngine.ScriptableObject
    {
        public List<RegistryEntry> entries = new List<RegistryEntry>();

        [Serializable]
        public class RegistryEntry
        {
            public string fileName;
            public List<string> tokens = new List<string>();
        }

        /// <summary>
        /// Creates one proxy per token per entry, each pointing at that entry's file under the
        /// parsed-files path, and loads nothing here. With no entries the result is an empty list.
        /// </summary>
        public List<TextReplacement> GetAllReplacements()
        {
            var allReplacements = new List<TextReplacement>();
            foreach (var file in entries)
            {
                foreach (var token in file.tokens)
                {
                    var fileLocation = TextGen.pathToParsedFiles + file.fileName;
                    var proxy = new TextReplacementProxy(token, fileLocation);
                    allReplacements.Add(proxy);
                }
            }

            return allReplacements;
        }
    }

    public class TextGenParser
    {
        public TextGenFile Parse(string filePath)
        {
            var resource = UnityEngine.ScriptableObject.CreateInstance<TextGenFile>();
            resource.name = System.IO.Path.GetFileNameWithoutExtension(filePath);
            // Order matters because several patterns overlap and the first match wins. Comments
            // come before everything, "## " super-titles before "# " titles, and "->" options
            // before the looser default pattern. LineText accepts any non-blank line, so it comes
            // after all the patterned kinds.
            List<TextGenLine> lineTypes = new List<TextGenLine>()
            {
                new LineComment(),
                new LineSuperTitle(),
                new LineTitle(),
                new LineLocalTitle(),
                new LineOption(),
                new DefaultLineOption(),
                new LineText(),
                new LineWhitespace()
            };

            try
            {
                using (var reader = new System.IO.StreamReader(filePath))
                {
                    var nextLine = reader.ReadLine();
                    // The reader is advanced inside the body, so the loop ends when ReadLine
                    // returns null at the end of the file.
                    Defiance.utility.While(() => nextLine != null, () =>
                    {
                        var lineFormatType = lineTypes.FirstOrDefault(x => x.Matches(nextLine));
                        if (lineFormatType != null)
                        {
                            var line = lineFormatType.Parse(nextLine);
                            resource.lines.Add(line);
                            // Interpret runs right after each line is parsed, because later lines
                            // depend on the state it leaves on the file.
                            line.Interpret(resource);
                        }

                        nextLine = reader.ReadLine();
                    });

                    // Only global replacements are visited here, since local ones stay in
                    // localReplacements. Each global one is given that same list object.
                    foreach (CustomTextReplacement replacement in resource.replacements)
                    {
                        replacement.localReplacements = resource.localReplacements;
                        if (replacement.options.None(x => x.isDefault == true))
                        {
                            // Without an explicit default, the first option whose text has no "["
                            // becomes the default. If every option contains one, or there are no
                            // options, the replacement is marked invalid.
                            var firstOption = replacement.options.Where(x => !x.text.Contains("[")).FirstOrDefault();
                            if (firstOption != null)
                            {
                                firstOption.isDefault = true;
                            }
                            else
                            {
                                replacement.isValid = false;
                                DLogger.Error(750, $"No default option provided for '{replacement.token}'.", ErrorSeverity.Medium, ProcessTag.ContentPipeline);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from a line, such as text before any option, ends reading at that
                // line. The default-option pass is then skipped, and the partly filled file is
                // still returned.
                DLogger.Error(751, $"Couldn't parse file: {filePath}. \n{e.Message}");
            }
            return resource;
        }
    }

    [Serializable]
    public abstract class TextGenLine
    {
        public string content;

        public abstract bool Matches(string line);
        public abstract void Interpret(TextGenFile file);
        public abstract TextGenLine Parse(string line);

        public virtual void OutputToFile() { }

        public override string ToString()
        {
            return "???";
        }
    }

    public abstract class TextGenLineRegex : TextGenLine
    {
        protected abstract System.Text.RegularExpressions.Regex Regex { get; }
        public override bool Matches(string line) => Regex.IsMatch(line);
        public abstract TextGenLine CreateTextLine();

        public override TextGenLine Parse(string line)
        {
            var returnLine = CreateTextLine();
            // Groups[1] is the text captured after the marker. The patterns are unanchored, so the
            // marker may appear anywhere in the line and any text before it is dropped.
            returnLine.content = Regex.Match(line).Groups[1].Value;
            return returnLine;
        }
    }

    public class LineText : TextGenLine
    {
        public override bool Matches(string line)
        {
            return !string.IsNullOrWhiteSpace(line);
        }

        public override TextGenLine Parse(string line)
        {
            return new LineText() { content = line };
        }

        public override void Interpret(TextGenFile file)
        {
            // Text must follow an option line, otherwise this throws and parsing of the whole file
            // stops.
            if (file.CurrentReplacementOption == null)
                throw new Exception("Parsing Error: uncertain what to do with following text: " + content);
            file.CurrentReplacementOption.AddText("\n" + content);
        }

        public override string ToString()
        {
            return "text: " + content;
        }
    }

    public class LineComment : TextGenLine
    {
        /// <summary>
        /// Any line containing "//" anywhere counts as a comment and is ignored when interpreting.
        /// </summary>
        static System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\/\/.*");
        public override bool Matches(string line) => regex.IsMatch(line);

        public override TextGenLine Parse(string line)
        {
            return new LineComment() { content = line };
        }
        public override void Interpret(TextGenFile file)
        {
        }

        public override string ToString()
        {
            return content;
        }
    }

    public class LineWhitespace : TextGenLine
    {

        public override bool Matches(string line)
        {
            return string.IsNullOrWhiteSpace(line);
        }

        public override TextGenLine Parse(string line)
        {
            return new LineWhitespace() { content = line };
        }

        public override void Interpret(TextGenFile file)
        {
            // Blank lines before the first option are discarded, and later ones wait in the option
            // until more text arrives.
            if (file.CurrentReplacementOption != null)
                file.CurrentReplacementOption.whitespace.Add(content);
        }

        public override string ToString()
        {
            return "whitespace";
        }
    }

    public class LineSuperTitle : TextGenLineRegex
    {
        /// <summary>
        /// Captures up to the first comma, and the captured text becomes the prefix of every
        /// following title's token.
        /// </summary>
        static System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"## ([^,]+)");
        protected override System.Text.RegularExpressions.Regex Regex => regex;

        public override TextGenLine CreateTextLine()
        {
            return new LineSuperTitle();
        }

        public override void Interpret(TextGenFile file)
        {
            file.TitlePrefix = content;
        }

        public override string ToString()
        {
            return "super-title: " + content;
        }
    }

    public class LineTitle : TextGenLineRegex
    {
        static System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"# (.+)");
        protected override System.Text.RegularExpressions.Regex Regex => regex;

        public override TextGenLine CreateTextLine()
        {
            return new LineTitle();
        }

        public override void Interpret(TextGenFile file)
        {
            // Finishing drops the previous option's trailing blank lines before a new replacement
            // begins.
            file.CurrentReplacementOption?.Finish();
            file.CurrentReplacement = new CustomTextReplacement();
            // For example, after "## npc." a line "# greeting" yields the token "npc.greeting".
            file.CurrentReplacement.token = file.TitlePrefix + content;
            file.replacements.Add(file.CurrentReplacement);
        }

        public override string ToString()
        {
            return "title: " + content;
        }
    }

    public class LineLocalTitle : TextGenLineRegex
    {
        static System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"local \[(.+)\]");
        protected override System.Text.RegularExpressions.Regex Regex => regex;

        public override TextGenLine CreateTextLine()
        {
            return new LineLocalTitle();
        }

        public override void Interpret(TextGenFile file)
        {
            file.CurrentReplacementOption?.Finish();
            // Local replacements go to a separate list, receive no title prefix and are never
            // assigned a default after parsing.
            file.CurrentReplacement = new LocalTextReplacement();
            file.CurrentReplacement.token = content;
            file.localReplacements.Add(file.CurrentReplacement);
        }

        public override string ToString()
        {
            return "local title: " + content;
        }
    }

    public class LineOption : TextGenLineRegex
    {
        static System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"-> (.+)");
        protected override System.Text.RegularExpressions.Regex Regex => regex;

        public override TextGenLine CreateTextLine()
        {
            return new LineOption();
        }

        public override void Interpret(TextGenFile file)
        {
            file.CurrentReplacementOption?.Finish();
            var replacement = new TextReplacementOption();
            replacement.AddText(content);
            file.CurrentReplacementOption = replacement;
            // This needs a title or local title earlier in the file. With no current replacement
            // it throws and parsing stops.
            file.CurrentReplacement.options.Add(replacement);
        }

        public override string ToString()
        {
            return "option: " + content;
        }
    }

    public class DefaultLineOption : LineOption
    {
        /// <summary>
        /// This also matches "-&gt;" lines, but LineOption is tried first, so in practice it
        /// catches lines written as "&gt; text".
        /// </summary>
        static System.Text.RegularExpressions.Regex defaultRegex = new System.Text.RegularExpressions.Regex(@"-?> (.+)");
        protected override System.Text.RegularExpressions.Regex Regex => defaultRegex;

        public override TextGenLine CreateTextLine()
        {
            return new DefaultLineOption();
        }

        public override void Interpret(TextGenFile file)
        {
            base.Interpret(file);
            // Runs after the base call, which has already made the new option current.
            file.CurrentReplacementOption.isDefault = true;
        }

        public override string ToString()
        {
            return "default option: " + content;
        }
    }
}
