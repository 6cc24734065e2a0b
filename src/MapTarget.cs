
/*
 * Base for whatever a map click targets. By default it shows no tooltip or prompt and ignores
 * clicks, so subclasses override only what they need.
 */
namespace Archmage
{
    public abstract class MapTarget
    {
        public virtual string GetToolTip()
        {
            return string.Empty;
        }

        public virtual string GetPrompt(Location location)
        {
            return string.Empty;
        }

        public virtual void HandleMapClick(Location location)
        {

        }
    }
}
