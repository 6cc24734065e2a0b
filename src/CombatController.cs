namespace Archmage
{
    /// <summary>
    /// Type of Game.combatController; the game holds the field but nothing reads or sets it.
    /// </summary>
    public class CombatController
    {
    }
}
