/*
 * Adds string helpers used across the game, from emptiness checks and case changes to parsing, a
 * stable hash, gzip-plus-Base64 packing and short wrappers around the markup helpers of
 * Archmage.Tag. Most members forward in one line to utility, Tag or the framework, so each behaves
 * as the method it calls.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using Tag = Archmage.Tag;

namespace Defiance
{
    /// <summary> Extension methods on strings, including the text-markup wrappers of Archmage.Tag. </summary>
    public static class ExtensionMethodsString
    {
        /// <summary> Null, empty or only white space. </summary>
        public static bool IsEmpty(this string text) => string.IsNullOrWhiteSpace(text);
        /// <summary>
        /// True only when some non-white-space character is present; null gives false because
        /// IsNullOrWhiteSpace accepts null.
        /// </summary>
        public static bool IsContent(this string text) => !text.IsEmpty();

        /// <summary>
        /// Only the first character changes, by invariant rules: "hello world" gives "Hello world";
        /// null and empty come back as they are.
        /// </summary>
        public static string Capitalize(this string text) => string.IsNullOrEmpty(text) ? text : char.ToUpperInvariant(text[0]) + text.Substring(1);
        public static string Lowercase(this string text) => text.ToLowerInvariant();
        /// <summary>
        /// The framework's ToTitleCase leaves words written all in capitals untouched, so "NPC
        /// menu" gives "NPC Menu".
        /// </summary>
        public static string ToTitleCase(this string text) => CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text);
        public static string WrapParentheses(this string text) => "(" + text + ")";
        /// <summary>
        /// Only a lowercase final s counts: "James" gives "James'" and "Cat" gives "Cat's".
        /// </summary>
        public static string Possessive(this string text) => text.EndsWith("s") ? text + "'" : text + "'s";
        public static string Pluralize(this string word, float count = 0) => utility.Pluralize(word, count);
        public static string GetArticle(this string word) => utility.GetArticle(word);

        /// <summary> "FooBar" gives "Foo Bar", "NPCMenu" gives "NPC Menu". </summary>
        public static string SpaceByCapitals(this string text, char separator = ' ')
            => Regex.Replace(text, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", separator.ToString());

        /// <summary> The characters from start to end, both included. </summary>
        public static string Slice(this string text, int start, int end) => text.Substring(start, end - start + 1);

        /// <summary> Replaces the token with one of the choices, picked at random. </summary>
        public static string Replace(this string text, string token, string[] choices) => text.Replace(token, choices.ChooseOne());

        /// <summary>
        /// Parsing ignores case, so "battle" matches Battle; an unknown name throws
        /// ArgumentException, and a numeric string such as "3" yields that underlying value.
        /// </summary>
        public static TEnum ToEnum<TEnum>(this string text) where TEnum : struct, Enum => Enum.Parse<TEnum>(text, true);

        public static int ParseIntSafely(this string text) => utility.ParseIntSafely(text);
        public static bool TryParseFloatSafely(this string text, out float value) => utility.TryParseFloatSafely(text, out value);

        /// <summary> The djb2 hash: the same on every run and machine. </summary>
        public static ulong GetHashDJB2(this string text)
        {
            // Starts at 5381, and for each char multiplies by 33 and adds the char code, wrapping
            // on ulong overflow: "a" gives 5381 * 33 + 97 = 177670.
            ulong hash = 5381;
            foreach (char c in text)
                hash = hash * 33 + c;
            return hash;
        }

        public static string ZipAndEncodeBase64(this string text)
        {
            using var output = new MemoryStream();
            // The inner block disposes the GZipStream before ToArray runs, which flushes the
            // compressed tail; reading output inside the block would give incomplete gzip data.
            using (var zip = new GZipStream(output, CompressionLevel.Optimal))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                zip.Write(bytes, 0, bytes.Length);
            }
            return Convert.ToBase64String(output.ToArray());
        }

        public static string DecodeBase64AndUnzip(this string text)
        {
            // Text that is not valid Base64 throws FormatException before any decompression
            // starts.
            using var zip = new GZipStream(new MemoryStream(Convert.FromBase64String(text)), CompressionMode.Decompress);
            using var reader = new StreamReader(zip, Encoding.UTF8);
            return reader.ReadToEnd();
        }

        public static string Bad(this string text) => Tag.Bad(text);
        public static string Title(this string text) => Tag.Title(text);
        public static string Flavor(this string text) => Tag.Flavor(text);
        public static string Highlight(this string text) => Tag.Highlight(text);
        public static string Skill(this string text, bool appendSkill = true) => Tag.Skill(text, appendSkill);
        /// <summary>
        /// Calls Tag.Skill without appendSkill, so Tag's own default for that parameter applies.
        /// </summary>
        public static string TagSkill(this string text) => Tag.Skill(text);
    }
}
