/*
 * Carries both sides of one trade, each an inventory plus a character, together with the kind of
 * trade and an optional callback that takes an int and returns a bool. The callback stays null
 * when none is given.
 */
using System;

namespace Archmage;

public class TradeInfoData
{
    public enum TradeType
    {
        Selling,
        Buying,
        Divesting,
        Gift
    }

    public Func<int, bool> completionCallback;
    public Inventory buyerInventory;
    public Inventory sellerInventory;
    public Character buyerCharacter;
    public Character sellerCharacter;
    public TradeType tradeType;


    public TradeInfoData(Inventory buyerInventory, Character buyerCharacter, Inventory sellerInventory,
        Character sellerCharacter, TradeType tradeType, Func<int, bool> callback = null)
    {
        this.buyerInventory = buyerInventory;
        this.sellerInventory = sellerInventory;
        this.buyerCharacter = buyerCharacter;
        this.sellerCharacter = sellerCharacter;
        this.tradeType = tradeType;
        completionCallback = callback;
    }
}
