/*
 * Defines the node types that resolve tokens and keywords while a tree is evaluated. A Token looks
 * up its name in a fixed order: the global pool, replacements local to enclosing custom
 * replacements, script variables, dotted code-gen paths read from context objects, and then a
 * lowercased retry. The text it finds becomes its own template, so nested tokens evaluate beneath
 * it. A KeywordNode evaluates backtick-quoted text and, when the root asks for tagging, wraps it
 * in numbered keyword markup and raises OnKeywordTagged with the object it refers to. Context
 * lookups search the shared game objects first, then the contexts held by the root.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Defiance;
using Defiance.ObjectDataAccess;
using System.Linq;
using Archmage.NPCs;
using DG.Tweening;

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
        /// <summary>
        /// Node for text between backticks; its children come from parsing that text, so tokens
        /// inside a keyword are resolved before it is tagged.
        /// </summary>
        public class KeywordNode : TextGenNode
        {
            /// <summary>
            /// Static, so every KeywordNode in every tree draws its id from one shared sequence.
            /// </summary>
            private static ConcurrentId uniqueIdGenerator = new ConcurrentId();

            public KeywordNode(string token)
            {
                this.text = token;
            }

            public override void Evaluate()
            {
                base.Evaluate();

                // Without tagging, the keyword is just its evaluated children, with no markup and
                // no event.
                if(!this.GetRootData().tagKeywords)
                {
                    return;
                }

                string keywordId = uniqueIdGenerator.GetNextId().ToString();
                object replacementTextSource = null;

                var builder = new StringBuilder();
                // Stringifying the evaluated children gives the keyword as it will read, after
                // token replacement.
                this.Stringify(builder);
                string tokenName = builder.ToString();

                // With nothing to tag, a failed node is added under the keyword and no markup is
                // added.
                if (tokenName.IsEmpty())
                {
                    this.AddFailedNode(text);
                    return;
                }

                // A keyword built around a token takes the object that token was resolved from,
                // when the lookup recorded one.
                var originalToken = children.OfType<Token>().FirstOrDefault();
                if (originalToken != null)
                {
                    replacementTextSource = originalToken.replacementTextSource;
                }

                if (replacementTextSource == null)
                {
                    // With no source found, "Text:source" is split at the first colon, so
                    // `Sword:item` displays "Sword" and reports the string "item". Empty parts are
                    // dropped, so ":item" gives one part and the whole text becomes the source.
                    var taggedWithSource = tokenName.Split(':', 2, System.StringSplitOptions.RemoveEmptyEntries);
                    // The colon form applies only when there is no token child; a token whose
                    // source is null makes the whole text the source.
                    if (taggedWithSource.Length > 1 && originalToken == null)
                    {
                       (children.First(node => node is TextNode) as TextNode).text = taggedWithSource[0];
                       replacementTextSource = taggedWithSource[1];
                    }
                    else
                    {
                        replacementTextSource = tokenName;
                    }
                }

                OnKeywordTagged?.Invoke(keywordId, replacementTextSource);
                // The markup goes around the children, so the output reads, for example,
                // "<keyword=5>Sword</keyword>" with the id taken from the counter.
                PrependTextNode("<keyword=" + keywordId + ">");
                AddTextNode("</keyword>");
            }
        }

        /// <summary>
        /// Context names: game, player and data are the shared sources Token checks before the
        /// root's contexts, and person, town, location, quest, npc, event and job match
        /// validContexts.
        /// </summary>
        public static class Contexts
        {
            public const string greatPerson = "person";
            public const string town = "town";
            public const string location = "location";
            public const string lair = "lair";
            public const string dungeon = "dungeon";
            public const string route = "route";
            public const string quest = "quest";
            public const string npc = "npc";
            public const string simEvent = "event";
            public const string trait = "trait";
            public const string job = "job";

            //NOTE: No special cases are yet handled for these following values.
            public const string game = "game";
            public const string player = "player";
            public const string data = "data";
        }

        /// <summary>
        /// Node for a bracketed name; its text stays unset until a lookup succeeds, after which the
        /// found text is parsed into its children.
        /// </summary>
        public class Token : TextGenNode
        {
            public string token;
            /// <summary>
            /// The pool entry that produced the text, or null when the text came from script
            /// variables or code-gen; RevertToDefault depends on this.
            /// </summary>
            public TextReplacement replacement;
            public string replacementText;
            /// <summary>
            /// The object a script-variable or code-gen value was read from, passed on to
            /// KeywordNode and OnTokenSourceFound.
            /// </summary>
            public object replacementTextSource;

            /// <summary>
            /// Records every lookup step, misses included, for inspection.
            /// </summary>
            public List<string> log = new List<string>();

            public Token(string token)
            {
                this.token = token;
            }

            public override void Evaluate()
            {
                (bool success, string result) = GetReplacement();
                if (success)
                {
                    // The found text is parsed as a template under this token, so it may hold
                    // further tokens and keywords that see this token's local replacements.
                    text = result;
                    base.Evaluate();
                    return;
                }

                // On failure the raw token name is kept in a FailedNode child, and text is left
                // unset.
                AddFailedNode(token);
            }

            public override void RevertToDefault(int recursions = 0)
            {
                // With no pool entry there is no default, so the revert passes up the parent
                // chain, where an enclosing token's default or the root's alt text replaces the
                // larger span.
                if(replacement == null)
                {
                    base.RevertToDefault(recursions + 1);
                    return;
                }

                children.Clear();
                // The default is added as a plain TextNode, so any brackets in it are not parsed
                // again.
                text = replacement.GetDefault();
                this.AddTextNode(this.text);
            }

            public (bool, string) GetReplacement()
            {
                // Order matters because the first success wins. A miss in the global pool sets
                // replacement to null, and a miss among the local replacements leaves it null, so
                // a later script-variable or code-gen success leaves it null.
                List<Func<(bool ok, string replacement)>> searchFunctions = new List<Func<(bool, string)>>
                {
                    CheckGlobalPool,
                    CheckLocalReplacements,
                    CheckScriptVariables,
                    CheckCodeGen,
                    TryAgainAsLowercase
                };

                foreach (var searchFunction in searchFunctions)
                {
                    (bool ok, string replacement) = searchFunction();
                    if (ok)
                    {
                        return (true, replacement);
                    }
                }

                return (false, "");
            }

            private (bool ok, string replacement) CheckGlobalPool()
            {
                /// If there's a token with the string value of this token, replacement with it.
                replacement = Archmage.TextGen.Instance.Replacements.FirstOrDefault(x => x.Token == this.token);
                if (replacement == null)
                {
                    log.Add("No replacement could be found for " + token + ".");
                    return (false, "");
                }
                log.Add("FOUND in global pool");

                // The text returned here is what gets parsed as this token's children.
                replacementText = replacement.GetReplacementText();
                return (true, replacementText);
            }

            private (bool ok, string replacement) TryAgainAsLowercase()
            {
                // A token that lowercasing leaves unchanged has nothing to retry, which also stops
                // the nested attempt below from retrying again.
                string tokenLowercased = token.Lowercase();
                if (token == tokenLowercased)
                {
                    log.Add(token + " is already lower-cased.");
                    return (false, "");
                }

                /// If the token doesn't work, maybe the lower-cased version will work.
                var lowercaseAttempt = AddToken(tokenLowercased);
                (bool success, string lowercaseText) = lowercaseAttempt.GetReplacement();
                // The attempt is linked under this token only so that its lookups climb through
                // this token's ancestors for local replacements and contexts; it is unlinked on
                // both paths and is never evaluated.
                if (!success)
                {
                    log.Add("No lower-cased replacement could be found for " + token + ".");
                    UnlinkChild(lowercaseAttempt);
                    return (false, "");
                }
                UnlinkChild(lowercaseAttempt);
                
                if(lowercaseAttempt.replacement != null)
                {
                    // Wrapping the lowercase entry keeps a pool entry on this token, so
                    // RevertToDefault still has a default to use.
                    replacement = new TextReplacementCapitalized(lowercaseAttempt.replacement);
                    replacementText = replacement.GetReplacementText();
                }
                else
                {
                    // A script-variable or code-gen result has no entry, so only its text is
                    // capitalized; for example, if [Goblin] misses but [goblin] resolves, the
                    // capitalized form of its text is used.
                    replacementText = lowercaseText.Capitalize();
                }

                replacementTextSource = lowercaseAttempt.replacementTextSource;

                log.Add("FOUND in global pool with the lower cased variant");

                return (true, replacementText);
            }

            protected override void GetLocalReplacements(List<TextReplacement> localReplacements)
            {
                // The locals of this token's own entry, or of the entry a proxy wraps, are added
                // before the ancestors' locals, so tokens nested inside a custom replacement can
                // see them.
                if (this.replacement is CustomTextReplacement customTextReplacement)
                {
                    localReplacements.AddRange(customTextReplacement.localReplacements);
                }

                if (this.replacement is TextReplacementProxy proxy && proxy.Source is CustomTextReplacement customTextReplacement2)
                {
                    localReplacements.AddRange(customTextReplacement2.localReplacements);
                }

                base.GetLocalReplacements(localReplacements);
            }

            private (bool ok, string replacement) CheckLocalReplacements()
            {
                // Collects the local replacements of this token and every ancestor; ChooseOne then
                // picks among all entries with this token, whichever ancestor supplied them, and a
                // null pick counts as a miss.
                var localReplacements = GetLocalReplacements();
                if (localReplacements.None())
                {
                    log.Add("No local replacements.");
                    return (false, "");
                }
                replacement = localReplacements
                    .Where(x => x.Token == token)
                    .ChooseOne();
                if (replacement == null)
                {
                    log.Add("No local replacements with token [" + token + "].");
                    return (false, "");
                }
                log.Add("FOUND as a local replacement");
                replacementText = replacement.GetReplacementText();
                
                return (true, replacementText);
            }

            /// <summary>
            /// Follows every path segment except the last and returns the object that holds the
            /// final field. For source player with "unit.name" it reads player's unit and returns
            /// it; with "name" the loop does not run and player itself is returned. A string value
            /// in between stops the walk at the object before it.
            /// </summary>
            public static object FindFinalSourceFromExpression(object source, string remaining)
            {
                if(source == null)
                {
                    return null;
                }

                // A string source has no fields to walk, so no source is reported.
                if (source is string)
                {
                    return null;
                }

                var subTokens = remaining.Split('.').ToList();
                
                object current = source;

                for (int i = 0, j = subTokens.Count - 1; i < j; i++)
                {
                    var deeperObject = current.GetObjectData<object>(subTokens.First());
                    if (deeperObject is string)
                    {
                        break;
                    }
                    current = deeperObject;
                    subTokens.RemoveAt(0);
                }
                return current;
            }

            /// <summary>
            /// Builds a whole-word, case-insensitive matcher for replacementText, matched as written.
            /// </summary>
            public static System.Text.RegularExpressions.Regex GetRegexFromTokenReplacement(string replacementText)
            {
                //NOTE: Replacements can contain "$", brackets, dots and other characters special to regex; all are escaped.
                var text = Regex.Escape(replacementText);
                // For "Old Keep" the pattern matches "old keep" in "the old keep stands", but not
                // inside "old keeper", because no word boundary follows the p.
                return new System.Text.RegularExpressions.Regex("\\b" + text + "\\b", RegexOptions.IgnoreCase);
            }

            private (bool ok, string replacement) CheckCodeGen()
            {
                // Only dotted names such as player.name are code-gen paths.
                if (!token.Contains('.'))
                {
                    log.Add(token + " can't be found with code-gen.");
                    return (false, "");
                }
                
                /// Allow for player.name, where the root is player and the target value is name.
                var structure = token.Split('.', 2);
                // The split is at the first dot only, so player.unit.name gives root "player" and
                // subPath "unit.name", which is passed whole to GetObjectData.
                var root = structure.FirstOrDefault();
                
                /// Allow for a subpath, such as player.unit.name.
                var subPath = structure.LastOrDefault();

                var source = FindSourceFromContext(root);
                if (source == null)
                {
                    log.Add(root + " couldn't be found. Provided contexts: " + GetContexts().ToStringList(", "));
                    return (false, "");
                }
                var found = source.GetObjectData<object>(subPath);
                if (found == null)
                {
                    log.Add($"{token} couldn't be evaluated with source {source}.");
                    return (false, "");
                }

                /// target contains the string value to be used for replacement.
                replacementText = found.ToString();
                // The reported source is the object that owns the last field (the unit in the
                // example above), not the root.
                replacementTextSource = FindFinalSourceFromExpression(source, subPath);
                
                OnTokenSourceFound?.Invoke(this.replacementTextSource, this.replacementText);

                log.Add("FOUND as code-gen");
                return (true, replacementText);
            }

            private (bool ok, string replacement) CheckScriptVariables()
            {
                if (!token.Contains('$'))
                {
                    log.Add(token + " can't be found in ScriptVariables.");
                    return (false, "");
                }
                // Every '$' is removed and the key is upper-cased, but FindSourceFromContext
                // lowers it again, so "$Name1$" is looked up as "name1".
                var key = token.Replace("$", "").ToUpper();
                var found = FindSourceFromContext(key);
                if (found == null)
                {
                    log.Add(key + " couldn't be found. Provided contexts: " + GetContexts().ToStringList(", "));
                    return (false, "");
                }
                var target = found.ToString();
                if (target == null)
                {
                    log.Add($"{token} couldn't be evaluated with source {found}.");
                    return (false, "");
                }
                replacementText = target.ToString();
                // The found object is its own source, and its ToString output is the replacement
                // text.
                replacementTextSource = found;

                OnTokenSourceFound?.Invoke(this.replacementTextSource, this.replacementText);

                log.Add("FOUND as code-gen");
                return (true, replacementText);
            }

            private object FindSourceFromContext(string context)
            {
                // Lookups use the lowercased name, so a context key stored with capitals is found
                // only if its dictionary ignores case.
                context = context.ToLower();
                var additionalContexts = GetCommonSources();
                // Shared game objects win over root contexts with the same name; among the
                // contexts, the first in root order that offers the name wins.
                if(additionalContexts.ContainsKey(context))
                {
                    return additionalContexts[context];
                }

                foreach (var c in GetContexts())
                {
                    var sources = c.GetAvailableSources();
                    if (sources.ContainsKey(context))
                    {
                        return sources[context];
                    }
                }
                return null;
            }

            private Dictionary<string, object> GetCommonSources()
            {
                // Rebuilt on every lookup, so it reads the current Game and GlobalData instances
                // each time.
                return new Dictionary<string, object>()
                {
                    { Contexts.game.ToLower(), Game.Instance },
                    { Contexts.player.ToLower(), Game.Instance.player },
                    { Contexts.data.ToLower(), GlobalData.Instance }
                };
            }

            public override string GetDebugLine()
            {
                if (children.OfType<FailedNode>().Any())
                {
                    return $"[{this.token}]: failed";
                }
                return $"[{this.token}]: {this.replacementText}";
            }
        }
    }
}
