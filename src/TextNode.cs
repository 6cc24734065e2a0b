/*
 * Leaf holding literal text: its Evaluate does nothing, so the text is never parsed for tokens and
 * is written to the output unchanged.
 */
using System.Text;

namespace Archmage
{
    public class TextNode : TextGenNode
    {
        public TextNode(string text)
        {
            this.text = text;
        }

        public override void Evaluate()
        {

        }

        public override void Stringify(StringBuilder builder)
        {
            builder.Append(this.text);
        }

        public override string GetDebugLine()
        {
            return $"text: '{this.text}'";
        }
    }

}
