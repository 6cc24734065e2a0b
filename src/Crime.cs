/*
 * Kinds of crime, from an insult up to assaulting a town.
 */
namespace Archmage
{
    public enum Crime
    {
        Insult,
        Bribe,
        Theft,
        Cast,
        MurderCivillian,
        MurderGuard,
        MurderMayor,
        AssaultTown,
    }
}
