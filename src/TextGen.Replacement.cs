/*
 * Turns a template string into final text. Replace swaps [a]/[A] for ^a^/^A^ so the node parser
 * does not read them as tokens, and resolves {x|y} choices. It then builds and evaluates a
 * RootNode tree, may revert failed nodes to their defaults, stringifies the tree, and fills each
 * article marker from the word after it. The lazily created singleton holds the replacement pool
 * loaded from the registry asset, which Token lookups read through Instance. GetSimpleReplacement
 * handles an older [index,type] tag format against a list of ids, and GetRandomContext supplies a
 * random game object for a named context type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Defiance;
using Archmage.NPCs;
using Newtonsoft.Json;

namespace Archmage
{
    /// <summary>
    /// How to design data-points for a token replacement:
    /// Check if the replacement is for a specific field:
    ///     Example: When "player.name" is evaluated, the game will find 'player', get the field 'name' and then evaluate that as a string.
    /// Check if the replacement is for a variable:
    ///     Example: When "$Name1$" is evaluated, the game will find 'name1' and evaluate the type as a string.
    /// Errors can be handled via script. You can check whether or not a tag defined the '<[TAG PERCENTAGE]% CHANCE TO REPLACE TEXT>' tag.
    ///     You can also handle failures via scripting... Check IsSuccess on the TextGenNode payload.
    /// </summary>
    public partial class TextGen
    {

        public const int MaxReplacementIterations = 100;
        public const int MaxReplacementRecursions = 100;

        /// <summary>
        /// Raised by the script-variable and code-gen lookups in Token, with the object the value
        /// was read from and the text produced from it.
        /// </summary>
        public static event Action<object, string> OnTokenSourceFound;

        /// <summary>
        /// Raised by KeywordNode when keyword tagging is on, with the generated keyword id and the
        /// object or string the keyword refers to.
        /// </summary>
        public static event Action<string, object> OnKeywordTagged;

        public static readonly string pathToSourceFiles = @"Data/Text Gen/Source Files/";
        public static readonly string pathToParsedFiles = @"Data/Text Gen/Parsed Files/";
        /// <summary>
        /// Read by LoadInTemplateTextReplacementsFromFile, which passes ".asset" as the extension
        /// to the loader.
        /// </summary>
        public static readonly string templateRegistryPath = @"Data/Text Gen/Text Gen Registry";
        public static readonly string templateExtension = ".textgen";

        /// <summary>
        /// The context names GetRandomContext accepts; each has its own case in that method's
        /// switch. Contexts defines further names that are not in this list.
        /// </summary>
        public static readonly List<string> validContexts = new List<string>()
        {
            "person",
            "town",
            "location",
            "quest",
            "npc",
            "event",
            "job"
        };

        public List<TextReplacement> Replacements => replacements;

        private static TextGen instance = null;
        /// <summary>
        /// Created on first access, which loads the replacement registry; Token lookups and
        /// GetSimpleReplacement both depend on this one shared object.
        /// </summary>
        public static TextGen Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TextGen();
                }
                return instance;
            }
        }

        /// <summary>
        /// Matches older tags such as [2,characterName]: group 1 is the index into the id list,
        /// group 2 is the name-function key up to the closing bracket.
        /// </summary>
        private static readonly Regex RegexTag = new Regex(@"\[(\d+),([^\]]+)\]");

        public List<TextReplacement> temporaryReplacements = new List<TextReplacement>();
        /// <summary>
        /// Filled once by the constructor from the registry; Token.CheckGlobalPool searches it by
        /// exact token.
        /// </summary>
        private List<TextReplacement> replacements = new List<TextReplacement>();

        public TextGen()
        {
            DLogger.Log("Loading in TextGen settings.", ProcessTag.TextGen);
            replacements = LoadInTemplateTextReplacementsFromFile();
        }

        public static TextGen LoadTextGen()
        {
            return Instance;
        }

        /// <summary>
        /// Replaces the shared instance rather than this object, so the registry is read again and
        /// later Instance calls see the new pool, while references to the old object keep its old
        /// list.
        /// </summary>
        public void Reset()
        {
            instance = new TextGen();
        }

        public static void Test(string template = "player.name: [battle-name] [battle-general]")
        {
            Debug.Log(Instance.Replace(template, "test-alt-text"));
        }

        public string Replace(string template, string altText, params ITextGenContext[] contexts)
        {
            RootNode rootNode;
            return Replace(template, altText, false, false, out rootNode, contexts);
        }

        /// <summary>
        /// Same as Replace, except that KeywordNodes wrap their text in keyword markup and raise
        /// OnKeywordTagged.
        /// </summary>
        public string ReplaceAndTagKeywords(string template, string altText, params ITextGenContext[] contexts)
        {
            RootNode rootNode;
            return Replace(template, altText, true, false, out rootNode, contexts);
        }

        /// <summary>
        /// Replace
        /// 
        /// Replaces a string with text-gen symbols.
        /// </summary>
        public string Replace(string template, string altText, bool tagKeywords, bool isDebugging, out RootNode root, params ITextGenContext[] contexts)
        {
            //NOTE: Due to this string being used to resolve something else in the code, we'll take it out of the parsing.
            template = template.Replace("[a]", "^a^");
            template = template.Replace("[A]", "^A^");

            // Choices are resolved before parsing, so every chosen option is parsed as ordinary
            // template text, tokens included.
            string parsedTemplate = InitialTemplateParsing(template);

            root = new RootNode(parsedTemplate, altText, tagKeywords, contexts.ToList());
            // Evaluation parses the template into child nodes and resolves each token recursively,
            // attaching FailedNodes where a lookup or the bracket structure fails.
            root.Evaluate();

            // The list is collected before any revert, so the error below is logged even when
            // reverting replaced the failed spans.
            List<FailedNode> brokenNodes = root.GetFailedNodes();
            /// The template has a failed node in it.
            if (!isDebugging && Constants.EnableTextGenRevertToAlternate)
            {
                foreach (var brokenNode in brokenNodes)
                {
                    brokenNode.RevertToDefault();
                }
            }
            if (brokenNodes.Any())
            {
                DLogger.Error(695, "Unable to replace template: \"" + template + "\"", ErrorSeverity.Error, ProcessTag.TextGen);
            }

            var builder = new StringBuilder();
            foreach (var child in root.children)
            {
                child.Stringify(builder);
            }

            string replacedTemplate = builder.ToString();
            // Articles are fixed after stringifying, so a marker placed before a token takes its
            // article from the replaced word, not from the token name.
            replacedTemplate = FixArticles(replacedTemplate);
            return replacedTemplate;
        }

        /// <summary>
        /// Fills each ^a^/^A^ from the word after it: the n-th article goes into the n-th marker,
        /// each article replacing only the first marker still present.
        /// </summary>
        private string FixArticles(string text)
        {
            // Each entry pairs a marker with a pattern that captures the marker and the next word;
            // the flag says whether the chosen article is passed through Capitalize.
            List<(string articleTemplate, string wordGroupTemplate, bool isCapitalized)> templatesToFind = new List<(string articleTemplate, string wordGroupTemplate, bool isCapitalized)>
            {
                ("^a^", @"(\^a\^)\s+(\w+)" , false ),
                ("^A^", @"(\^A\^)\s+(\w+)", true)
            };

            foreach (var set in templatesToFind)
            {
                var articleTemplate = set.articleTemplate;

                var wordGroupTemplate = set.wordGroupTemplate;

                var isCapitalized = set.isCapitalized;
                // All articles for this marker are computed from the whole text before any marker
                // is replaced, in match order.
                var articlesToBeInserted = PickCorrespondingArticles(text, wordGroupTemplate, isCapitalized);

                foreach (var article in articlesToBeInserted)
                {
                    // An ordinal search finds the first marker still present, and each pass
                    // removes one, so the articles land in order; for "^a^ owl and ^a^ cat", the
                    // first article fills the first marker and the second fills the next.
                    int at = text.IndexOf(articleTemplate, StringComparison.Ordinal);
                    text = text.Remove(at, articleTemplate.Length).Insert(at, article);
                }
            }

            return text;
        }

        private List<string> PickCorrespondingArticles(string text, string template, bool isCapitalized)
        {
            List<string> articles = new List<string>();
            var matches = Regex.Matches(text, template);
            foreach (Match match in matches)
            {
                // Group 2 is the word after the marker; group 1 is the marker itself.
                var value = match.Groups[2].Value;
                var article = utility.GetArticle(value);
                if (isCapitalized)
                {
                    articles.Add(article.Capitalize());
                }
                else
                {
                    articles.Add(article);
                }
            }
            return articles;
        }

        private string InitialTemplateParsing(string template)
        {
            string parsedTemplate = template;

            // Matches the leftmost {…} group up to the first closing brace; its content is split
            // on '|'.
            Regex regex = new Regex(@"\{([^\}]+)\}", RegexOptions.Multiline);
            utility.While(
                () => regex.IsMatch(parsedTemplate),
                () =>
            {
                // ChooseOne picks one of the '|'-separated options and Trim drops the spaces
                // around it, so "{ red | blue } hat" becomes "red hat" or "blue hat".
                string chosenOption = regex.Match(parsedTemplate).Groups[1].Value.Split('|').ChooseOne().Trim();
                // A count of 1 replaces only the leftmost group, and the loop repeats until no
                // braces remain, so each group gets its own choice.
                parsedTemplate = regex.Replace(parsedTemplate, chosenOption, 1);
            }
            );

            return parsedTemplate;
        }

        private List<TextReplacement> LoadInTemplateTextReplacementsFromFile()
        {
            var path = templateRegistryPath;
            // Loads the registry ScriptableObject from the given path; the replacements it returns
            // form the global pool.
            var registry = Defiance.UnityUtility.LoadResourceInEditor<TextGenFileRegistry>(path, ".asset");
           
            if(registry == null)
            {
                DLogger.Error(696, $"Couldn't find the {nameof(TextGenFileRegistry)} ScriptableObject at {path}.", ProcessTag.TextGen);
            }

            return registry.GetAllReplacements();
        }

        /// <summary>
        /// Both lists share indexes: the label is the bare token, and the entry at the same index
        /// is that token wrapped in brackets, ready to insert into a template.
        /// </summary>
        public void GetReplacementsForTextGenWindow(out List<string> dropdownLabels, out List<string> tokens)
        {
            dropdownLabels = new List<string>();
            tokens = new List<string>();
            foreach (var replacement in Replacements)
            {
                dropdownLabels.Add(replacement.Token);
                tokens.Add("[" + replacement.Token + "]");
            }
        }

        public ITextGenContext GetRandomContext(string contextType)
        {
            // Names outside validContexts are rejected before any game state is touched.
            if (!contextType.IsOneOf(validContexts))
            {
                DLogger.Error(697, $"{contextType} is not a valid context.", ProcessTag.TextGen);
                return null;
            }

            // Each supported source reads live game objects, so nothing can be picked while the
            // game is not running.
            if (Game.Instance == null)
            {
                DLogger.Error(698, $"Contexts can't be assigned if the game isn't running.", ProcessTag.TextGen);
                return null;
            }

            ITextGenContext result = null;
            switch (contextType)
            {
                case "person":
                    result = GreatPerson.GetRandom();
                    break;
                case "town":
                    result = Town.GetRandomTown();
                    break;
                case "location":
                    result = Location.GetRandomLocation();
                    break;
                case "quest":
                    result = QuestContext.GetRandom();
                    break;
                case "npc":
                    result = Character.GetRandom();
                    break;
                case "event":
                    result = SimEvent.GetRandom();
                    break;
                case "job":
                    result = Job.GetRandom();
                    break;
                default:
                    result = null;
                    break;
            }

            // Each valid name has its own case, so a null here comes from the chosen GetRandom
            // call itself.
            if (result == null)
            {
                DLogger.Error(699, $"{contextType} is a valid context, but not yet supported by {nameof(GetRandomContext)} during gameplay.");
            }

            return result;
        }

        /// <summary>
        /// Older format "[index,type]": index picks an ID from ids and type picks a name function.
        /// An index beyond ids stops matching, and the rest of the template, from that tag on, is
        /// added as it is. Uses the static instance field directly, so Instance must already have been
        /// created.
        /// </summary>
        public static string GetSimpleReplacement(string template, List<int> ids)
        {
            // Choices are resolved first, so choice options may themselves contain [index,type]
            // tags.
            string templateToParse = instance.InitialTemplateParsing(template);

            StringBuilder finalStringBuilder = new StringBuilder();
            MatchCollection matches = RegexTag.Matches(templateToParse);
            // Offset in templateToParse just past the last consumed tag; the text between it and
            // the next tag is copied unchanged.
            int indexOfLastMatch = 0;

            for (int i = 0; i < matches.Count; i++)
            {
                Match match = matches[i];
                string precedingText = templateToParse.Substring(indexOfLastMatch, match.Index - indexOfLastMatch);
                finalStringBuilder.Append(precedingText);

                int indexOfId = utility.ParseIntSafely(match.Groups[1].Value, false);
                // Example: ids [7] with "[0,characterName] and [1,raceName]" gives the name for id
                // 7, followed by " and [1,raceName]" copied by the tail step below.
                if (indexOfId >= ids.Count)
                {
                    indexOfLastMatch = match.Index;
                    break;
                }
                int idToUse = ids[indexOfId];
                string targetType = match.Groups[2].Value;


                string targetName = GetNameOfTarget(targetType, idToUse);
                // GetNameOfTarget already returns "ERROR!" for an unknown type, so a null here
                // comes from the name function itself.
                if (targetName == null)
                {
                    DLogger.Error(921, $"Could not find key in passed data for \"{targetType}\".", ErrorSeverity.Error);
                    targetName = "ERROR";
                }
                finalStringBuilder.Append(targetName);
                indexOfLastMatch = match.Index + match.Length;
            }

            // Copies the text after the last tag, or, when the loop broke early, everything from
            // the stopping tag on.
            if (indexOfLastMatch < templateToParse.Length)
            {
                string preceedingText = templateToParse.Substring(indexOfLastMatch);
                finalStringBuilder.Append(preceedingText);
            }

            return finalStringBuilder.ToString();
        }

        private static string GetNameOfTarget(string targetType, int targetId)
        {
            // Keys use the dictionary's default case-sensitive comparison, so "CharacterName"
            // would not find the characterName entry.
            instance.legacyDescriptionType.TryGetValue(targetType, out Func<int, string> descriptionDelegate);

            if (descriptionDelegate == null)
            {
                DLogger.Error(922, $"No {nameof(instance.legacyDescriptionType)} of name \"{targetType}\" found.", ErrorSeverity.Error);
                return "ERROR!";
            }

            return descriptionDelegate(targetId);
        }

        /// <summary>
        /// Maps each older tag type to a function that turns an id into text; rawValue prints the
        /// number itself, so [0,rawValue] with ids [42] yields "42".
        /// </summary>
        private Dictionary<string, Func<int, string>> legacyDescriptionType = new Dictionary<string, Func<int, string>>()
        {
            {"characterName", GetCharacterFirstName },
            {"characterFullName", GetCharacterFullName },

            {"lairName", GetLairName },

            {"rawValue", GetRawValue},

            {"raceName", GetRaceName}
        };

        private static string GetCharacterFirstName(int targetId)
        {
            return Characters.GetCharacterById(targetId).FirstName;
        }

        private static string GetCharacterFullName(int targetId)
        {
            return Characters.GetCharacterById(targetId).FullName;
        }

        private static string GetLairName(int targetId)
        {
            // A player with no LairDestroyed memories yields an empty name instead of an indexer
            // lookup on a missing key.
            if (!Game.Instance.player.brain.memories.ContainsKey(MemoryType.LairDestroyed))
            {
                return string.Empty;
            }
            // Only DungeonDestroyed payloads are considered, and the first one with the matching
            // id supplies the name.
            var dungeonDestroyed = Game.Instance.player.brain.memories[MemoryType.LairDestroyed].Select(x => x.payload)
                         .OfType<DungeonDestroyed>()
                         .FirstOrDefault(x => x.id == targetId);

            if (dungeonDestroyed != null)
            {
                return dungeonDestroyed.name;
            }
            return string.Empty;
        }

        private static string GetRaceName(int targetId)
        {
            // The id is read as a RaceType value.
            return Game.Instance.GetRace((RaceType)targetId).name;
        }

        private static string GetRawValue(int rawValue)
        {
            return rawValue.ToString();
        }
    }
}
