/*
 * Finer ledger entry kinds, valued by position from TradeGoods at 0 to Miscellaneous at 23. They
 * span trade goods, followers, loans, finds, property, giving, taxes and fines.
 */
namespace Archmage
{
    public enum LedgerSubCategory
    {
        TradeGoods,
        CraftedGoods,
        Gear,
        Equipment,
        Apprentices,
        Workers,
        Provisions,
        DraftCreatures,
        Pets,
        LoanIn,
        LoanOut,
        LoanInterest,
        Found,
        Theft,
        Bribes,
        Land,
        Buildings,
        Investments,
        Donations,
        Conclave,
        Taxes,
        Fines,
        Ransoms,
        Miscellaneous
    }
}
