/*
 * Contract for objects that write their own entry into a battle log.
 */
namespace Archmage.Combat
{
    public interface IBattleLoggable
    {
        string GetLog(string indent);
    }
}
