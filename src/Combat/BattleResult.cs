/*
 * Outcome of a battle: the player fled, died, or won.
 */
namespace Archmage.Combat
{
    public enum BattleResult
    {
        PlayerRan,
        PlayerDied,
        PlayerWon
    }
}
