/*
 * Turns plain-text markup into two structures: an indented outline becomes a NestedMenuTree for
 * the side menu, and a page body becomes an ordered list of SubContent blocks. Both entry points
 * split the text with SplitLines and skip comment lines. The menu builder then uses leading tab
 * counts to move the tree's cursor, while the content parser checks each line against the tag
 * patterns and merges runs of plain lines.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Archmage.Archopedia;
using UnityEngine;

namespace Archmage
{
    public class ArchopediaParser
    {
        #region Tags
        static string newLineRegex = @"[\r\n]+";
        /// <summary>
        /// Matches "//" anywhere in a line, so any line containing it is skipped whole, not just
        /// its tail.
        /// </summary>
        static string commentTagRegex = @"\/\/.*";
        static string header1TagRegex = @"<h1>(.*)<\/h1>";
        static string header2TagRegex = @"<h2>(.*)<\/h2>";
        static string header3TagRegex = @"<h3>(.*)<\/h3>";
        /// <summary>
        /// Captures only the double-quoted src value; other attributes up to the closing &gt; are
        /// ignored.
        /// </summary>
        static string imageTagRegex = @"<img src=\""([^\""]*)\""[^>]*>";
        static string videoTagRegex = @"<video>(.*[^<])<\/video>";
        static string spacerTagRegex = @"<hr>";
        #endregion

        #region Menu Configuration
        public static NestedMenuTree CreateSideMenu(string text)
        {
            var nestedMenuTree = new NestedMenuTree();
            var lines = SplitLines(text);

            foreach (var line in lines)
            {
                if ( IsComment(line) )
                {
                    continue;
                }

                // The root has depth -1, so the first accepted item must have zero tabs.
                var previousLevel = nestedMenuTree.GetCurrent().GetDepth();
                var numTabs = CountTabs(line);

                if (numTabs < 0)
                {
                    Debug.LogError("Archopedia Node Depth Error\nDepth cannot be less than zero");
                }

                // An item may go at most one level deeper than the one before it; a deeper line is
                // logged and dropped, and later lines still compare against the last accepted
                // node.
                if ( numTabs > previousLevel + 1 )
                {
                    Debug.LogError($"Archopedia Node Depth Error\nExpect depth to be less than {previousLevel} and above 0");
                    continue;
                }
                
                // Steps up from the current node to the new item's parent. Trace: after "A" (depth
                // 0) and "\tB" (depth 1), a zero-tab "C" gives 1 - 0 + 1 = 2, climbing B to A to
                // root, so C becomes a sibling of A; "\tB" right after "A" gives 0 - 1 + 1 = 0, so
                // B nests under A.
                var relativeParentLevels = previousLevel - numTabs + 1;

                // Strips only the counted leading tabs; the rest of the line, spaces included,
                // becomes the name.
                string nameTemp = line.Substring(numTabs, line.Length - numTabs);

                nestedMenuTree.TraverseToParent(relativeParentLevels);
                nestedMenuTree.AddChild(nameTemp);

            }

            return nestedMenuTree;
        }
        #endregion

        #region Content Configuration
        public static List<SubContent> ParseContentFileText(string text)
        {
            var subContentList = new List<SubContent>();
            var lines = SplitLines(text);
            var textBuffer = "";

            foreach (var line in lines)
            {
                if ( IsComment(line) )
                {
                    continue;
                }

                // Consecutive plain lines join into one block, each ending in "\n": "Hello" then
                // "World" become a single AText "Hello\nWorld\n".
                if ( IsText(line) )
                {
                    textBuffer += line + "\n";
                    continue;
                }
                
                // A tag line first closes the pending text block, keeping blocks in document
                // order.
                if ( textBuffer != "" )
                {
                    subContentList.Add(new AText(textBuffer));
                    textBuffer = "";
                }

                if ( IsSpacer(line) )
                {
                    subContentList.Add(new ASpacer());
                    continue;
                }

                // Checks run in fixed order (spacer, video, image, h1, h2, h3) and the first match
                // wins; patterns may match anywhere, so text beside a tag on the same line is
                // dropped.
                Match videoMatch = Regex.Match(line, videoTagRegex);
                if ( videoMatch.Success )
                {
                    var videoPath = videoMatch.Groups[1].Value;
                    subContentList.Add(new AVideo(videoPath));
                    continue;
                }

                Match imageMatch = Regex.Match(line, imageTagRegex);
                if ( imageMatch.Success )
                {
                    var imagePath = imageMatch.Groups[1].Value;
                    subContentList.Add(new AImage(imagePath));
                    continue;
                }

                Match header1Match = Regex.Match(line, header1TagRegex);
                if ( header1Match.Success )
                {
                    var headerText = header1Match.Groups[1].Value;
                    subContentList.Add(new AHeader1(headerText));
                    continue;
                }

                Match header2Match = Regex.Match(line, header2TagRegex);
                if ( header2Match.Success )
                {
                    var headerText = header2Match.Groups[1].Value;
                    subContentList.Add(new AHeader2(headerText));
                    continue;
                }

                Match header3Match = Regex.Match(line, header3TagRegex);
                if ( header3Match.Success )
                {
                    var headerText = header3Match.Groups[1].Value;
                    subContentList.Add(new AHeader3(headerText));
                    continue;
                }
            }

            // Flushes text that runs to the end of the input, which no later tag line would close.
            if ( textBuffer != "" )
            {
                subContentList.Add(new AText(textBuffer));
            }

            return subContentList;
        }
        #endregion


        #region Parser Checkers
        static String[] SplitLines(string text)
        {
            // Trim drops blank lines at both ends, along with the first line's leading tabs; the
            // split treats any run of \r and \n as one break, so inner blank lines vanish too.
            text = text.Trim();
            return Regex.Split(text, newLineRegex);
        }

        static bool IsComment(string line)
        {
            return Regex.IsMatch(line, commentTagRegex);
        }

        static bool IsSpacer(string line)
        {
            return Regex.IsMatch(line, spacerTagRegex);
        }

        /// <summary>
        /// A line is text only when it matches none of the tag or comment patterns.
        /// </summary>
        static bool IsText(string line)
        {
            bool isImage = Regex.IsMatch(line, videoTagRegex);
            bool isVideo = Regex.IsMatch(line, imageTagRegex);
            bool isHeader = Regex.IsMatch(line, header1TagRegex) || Regex.IsMatch(line, header2TagRegex) || Regex.IsMatch(line, header3TagRegex);
            bool isComment = IsComment(line);
            bool isSpacer = IsSpacer(line);

            return !isVideo && !isImage && !isHeader && !isComment && !isSpacer;
        }

        /// <summary>
        /// Counts only tabs at the start; the first other character stops the count, so "\t\tX"
        /// gives 2 and spaces never add depth.
        /// </summary>
        static int CountTabs(string text)
        {
            var numTabs = 0;
            foreach (char character in text.ToCharArray())
            {
                if (character != '\t') { return numTabs; }
                numTabs++;
            }
            return numTabs;
        }
        #endregion
    }
}
