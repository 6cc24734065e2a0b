/*
 * Input modes: selecting a spell, or targeting on the battlefield.
 */
namespace Archmage
{
    public enum InputState
    {
        SpellSelect,
        BattlefieldTargeting
    }
}
