/*
 * Input field kinds. Gold is the only one.
 */
namespace Archmage
{
    public enum InputField
    {
        Gold
    }
}
