/*
 * Top-level ledger categories, from trade through to taxes and miscellaneous.
 */
namespace Archmage
{
    public enum LedgerCategory
    {
        Trade,
        Followers,
        Loans,
        Adventuring,
        Ventures,
        TaxesMiscellaneous
    }
}
