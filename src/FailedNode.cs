/*
 * Stands in for a piece of generated text that could not be resolved. Evaluating it does nothing,
 * stringifying it logs an error and writes a placeholder, and failure collection adds the node
 * itself.
 */
using Defiance;
using System.Collections.Generic;
using System.Text;

namespace Archmage
{
    public class FailedNode : TextGenNode
    {
        public string token;
        public FailedNode(string token)
        {
            this.token = token;
        }

        public override void Evaluate() { }

        public override void Stringify(StringBuilder builder)
        {
            DLogger.Error(694, $"Attempted to stringify failed node [{token}].", ErrorSeverity.Medium, ProcessTag.ContentPipeline);
            builder.Append("[???]");
        }

        protected override void GetFailedNodes(List<FailedNode> failedNodes)
        {
            failedNodes.Add(this);
        }
    }
}
