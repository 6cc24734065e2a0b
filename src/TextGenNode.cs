/*
 * Base of the text-gen tree. A node's text is scanned by CreateChildNodes into plain-text, token
 * and keyword children, which are then evaluated recursively, and Stringify joins the leaf output
 * in child order. Data for the whole tree and the local replacements are found by walking up
 * parent links. A failed node reverts by passing the request upward until some node replaces its
 * span. LinkChild and UnlinkChild keep each child's parent in step with the children lists.
 */
using Defiance;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Archmage
{
    public abstract class TextGenNode
    {
        public List<TextGenNode> children = new List<TextGenNode>();
        public TextGenNode parent;

        private Regex tokenRegex = new Regex(@"\[([^\]]+)\]");
        
        public string text;

        public bool isHidden = true;
        public bool isOpened = false;

        protected TextGenNode()
        {
        }

        /// <summary>
        /// Every node travels up to the root to find this data.
        /// For this reason, the root node stores the values.
        /// </summary>
        protected class CommonRootData
        {
            public string altText;
            public bool tagKeywords;

            public List<ITextGenContext> contexts = new List<ITextGenContext>();
        }

        /// <summary>
        /// A node with no parent gets a fresh, empty data object with no alt text, no tagging and
        /// no contexts; RootNode overrides this to return its own data.
        /// </summary>
        protected virtual CommonRootData GetRootData()
        {
            if (parent == null)
            {
                return new CommonRootData();
            }
            return parent.GetRootData();
        }

        protected List<ITextGenContext> GetContexts()
        {
            return GetRootData().contexts;
        }

        public virtual void Evaluate()
        {
            // Children are appended rather than rebuilt, so calling Evaluate again on the same
            // node adds a second set of children.
            CreateChildNodes(this.text);

            foreach (var child in children)
            {
                child.Evaluate();
            }
        }

        /// <summary>
        /// A node's own text is not written here; a Token's output, for example, comes only from
        /// the children parsed from its text.
        /// </summary>
        public virtual void Stringify(StringBuilder builder)
        {
            foreach (var child in children)
            {
                child.Stringify(builder);
            }
        }

        public List<FailedNode> GetFailedNodes()
        {
            var failedNodes = new List<FailedNode>();
            GetFailedNodes(failedNodes);
            return failedNodes;
        }

        /// <summary>
        /// This overload only recurses; nodes are added to the list by overrides in the node types
        /// that report failure.
        /// </summary>
        protected virtual void GetFailedNodes(List<FailedNode> failedNodes)
        {
            foreach (var child in children)
            {
                child.GetFailedNodes(failedNodes);
            }
        }

        /// <summary>
        /// Passes the request up one level at a time, counting the steps. RootNode overrides this,
        /// so the parentless branch here is reached only by a node that is not attached under a
        /// root; there the count picks the message, with exactly 3 and more than 3 giving different
        /// texts.
        /// </summary>
        public virtual void RevertToDefault(int recursions = 0)
        {
            if (parent == null)
            {
                string message = "Unable to revert failed text-gen node.";
                if (recursions == 3)
                {
                    message = "Failed to replace tokens at the base level. Probably using code-gen or have a typo in your token name.";
                }
                else if (recursions > 3)
                {
                    message = "Failed to replace tokens at a lower level. Probably using code-gen that returns a string with a broken token.";
                }

                DLogger.Error(700, message, ErrorSeverity.Error, ProcessTag.TextGen);
                return;
            }

            parent.RevertToDefault(recursions + 1);
        }

        protected List<TextReplacement> GetLocalReplacements()
        {
            var localReplacements = new List<TextReplacement>();
            GetLocalReplacements(localReplacements);
            return localReplacements;
        }
        /// <summary>
        /// The base adds nothing and defers to its parent; Token adds its own entry's locals first,
        /// so the list runs from the nearest ancestor outward.
        /// </summary>
        protected virtual void GetLocalReplacements(List<TextReplacement> localReplacements)
        {
            if (parent == null)
            {
                return;
            }

            parent.GetLocalReplacements(localReplacements);
        }

        /// <summary>
        /// A single left-to-right scan. Text between backticks becomes a KeywordNode, with any
        /// brackets left inside for it to parse; text between [ and ] becomes a Token; runs outside
        /// both become TextNodes. For example, "Hi [name]!" yields TextNode "Hi ", Token "name" and
        /// TextNode "!". An empty template adds no children.
        /// </summary>
        protected void CreateChildNodes(string template)
        {
            bool isSuccess = true;
            int indexTextStart = -1;

            void AddTextNodeForPrecedingText(int i)
            {
                if (IndexIsSet(indexTextStart))
                {
                    // The end index passed to Slice is the character just before the delimiter.
                    this.AddTextNode(template.Slice(indexTextStart, i - 1));
                    indexTextStart = -1;
                }
            }

            void FailParsing(int i)
            {
                isSuccess = false;
                // The FailedNode holds the template from its start up to the offending character,
                // and the scan stops; children added earlier stay in place.
                this.AddFailedNode(template.Slice(0, i));
            }

            bool IndexIsSet(int index)
            {
                return index > -1;
            }

            int indexTokenKeywordStart = -1;
            int indexTokenStart = -1;

            for (int i = 0; isSuccess && i < template.Length; i++)
            {
                if (template[i] == '`')
                {
                    if (!IndexIsSet(indexTokenKeywordStart))
                    {
                        AddTextNodeForPrecedingText(i);
                        indexTokenKeywordStart = i + 1;
                    }
                    else
                    {
                        AddKeywordNode(template.Slice(indexTokenKeywordStart, i - 1));
                        indexTokenKeywordStart = -1;
                    }
                }
                else if (template[i] == '[')
                {
                    // Inside backticks, brackets are left for the KeywordNode's own parse.
                    if (IndexIsSet(indexTokenKeywordStart))
                    {
                        continue;
                    }

                    // A second '[' before the first one closes is rejected; tokens do not nest
                    // within one level of text.
                    if (IndexIsSet(indexTokenStart))
                    {
                        FailParsing(i);
                        break;
                    }

                    AddTextNodeForPrecedingText(i);
                    indexTokenStart = i + 1;
                }
                else if (template[i] == ']')
                {
                    if (IndexIsSet(indexTokenKeywordStart))
                    {
                        continue;
                    }

                    // A ']' with no open token is rejected.
                    if (!IndexIsSet(indexTokenStart))
                    {
                        FailParsing(i);
                        break;
                    }

                    AddToken(template.Slice(indexTokenStart, i - 1));
                    indexTokenStart = -1;
                }
                else if (!IndexIsSet(indexTextStart))
                {
                    // Characters inside an open keyword or token are not plain text; they are
                    // taken when the closing delimiter slices them out.
                    if (IndexIsSet(indexTokenKeywordStart))
                    {
                        continue;
                    }

                    if (IndexIsSet(indexTokenStart))
                    {
                        continue;
                    }

                    indexTextStart = i;
                }
            }

            if (isSuccess)
            {
                // An unclosed backtick or bracket at the end fails the whole template.
                if (IndexIsSet(indexTokenKeywordStart) || IndexIsSet(indexTokenStart))
                {
                    FailParsing(template.Length - 1);
                }
                else
                {
                    // Passing the length flushes the trailing text through its last character.
                    AddTextNodeForPrecedingText(template.Length);
                }
            }
        }

        protected TextGen.Token AddToken(string token)
        {
            var node = new TextGen.Token(token);
            LinkChild(node);
            return node;
        }

        protected TextGen.KeywordNode AddKeywordNode(string text)
        {
            var node = new TextGen.KeywordNode(text);
            LinkChild(node);
            return node;
        }

        protected TextNode AddTextNode(string text)
        {
            // Null or empty text adds no node and returns null, so callers can pass empty strings
            // without creating empty children.
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            var node = new TextNode(text);
            LinkChild(node);
            return node;
        }

        protected TextNode PrependTextNode(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            var node = new TextNode(text);
            // Inserted at index 0 so it is written before all existing children; KeywordNode uses
            // this for its opening tag.
            LinkChild(node, true);
            return node;
        }

        protected FailedNode AddFailedNode(string token)
        {
            var node = new FailedNode(token);
            LinkChild(node);
            return node;
        }

        private void LinkChild(TextGenNode child, bool prepend = false)
        {
            if (prepend)
            {
                children.Insert(0, child);
            }
            else
            {
                children.Add(child);
            }

            // Setting parent is what lets the new child reach root data, contexts and local
            // replacements.
            child.parent = this;
        }

        /// <summary>
        /// Also clears parent, so a detached node no longer reaches its former tree's data.
        /// </summary>
        public void UnlinkChild(TextGenNode child)
        {
            children.Remove(child);
            child.parent = null;
        }

        public virtual string GetDebugLine()
        {
            return $"[{this}]: '{this.text}'";
        }

        /// <summary>
        /// Two spaces per level; for example, 3 gives six spaces.
        /// </summary>
        public string GetTabs(int numOfTabs)
        {
            string returnValue = "";
            for (int i = 0; i < numOfTabs; i++)
            {
                returnValue += "  ";
            }

            return returnValue;
        }

        /// <summary>
        /// Counts the links up to the top node: a root gives 0 and its children give 1.
        /// </summary>
        public int GetNodeDepth()
        {
            int depth = 0;
            TextGenNode node = this;
            utility.While(
                ()=>node.parent != null,
                () =>
                {
                    ++depth;
                    node = node.parent;
                }
            );
            return depth;
        }

        /// <summary>
        /// A pre-order visit: children are pushed in reverse so the first child is popped first,
        /// matching the order of the text. A null action still walks the whole tree.
        /// </summary>
        public void EvaluateDFS(System.Action<TextGenNode> action)
        {
            Stack<TextGenNode> stack = new Stack<TextGenNode>();
            stack.Push(this);

            utility.While(
                () => stack.Any(),
                () =>
                {
                    var node = stack.Pop();
                    action?.Invoke(node);

                    for (int i = node.children.Count - 1; i >= 0; i--)
                    {
                        var child = node.children[i];
                        stack.Push(child);
                    }
                }
            );
        }
    }
}
