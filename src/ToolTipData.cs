
/*
 * Message data for ShowTooltip: the main content, "NA" by default, and corner text, empty by
 * default.
 */
namespace Archmage
{
    public class ToolTipData
    {
        public string content = "NA";

        public string cornerText = "";

        public ToolTipData(string content = "NA")
        {
            this.content = content;
        }
    }
}
