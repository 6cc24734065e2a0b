/*
 * Top node of a text-gen tree: it owns the alt text, keyword flag and contexts that every
 * descendant reaches through GetRootData, and on revert it throws away all evaluated output in
 * favour of the alt text.
 */
using System.Collections.Generic;

namespace Archmage
{
    public class RootNode : TextGenNode
    {
        private CommonRootData rootData = new CommonRootData();

        public RootNode(string template, string altText, bool tagKeywords, List<ITextGenContext> contexts)
        {
            this.text = template;
            this.rootData = new CommonRootData()
            {
                altText = altText,
                tagKeywords = tagKeywords,
                contexts = contexts

            };
        }

        protected override CommonRootData GetRootData()
        {
            return this.rootData;
        }

        public override string GetDebugLine()
        {
            return $"[root]: " + this.text;
        }

        public override void RevertToDefault(int recursions = 0)
        {
            this.children.Clear();
            // When altText is null or empty, AddTextNode adds nothing, so the root then
            // stringifies to an empty string.
            this.AddTextNode(this.rootData.altText);
        }
    }
}
