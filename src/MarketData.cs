/*
 * Plain holder for one market table row. All four fields, price and stock included, are display
 * strings.
 */
using UnityEngine;

namespace Archmage {
public class MarketData
{   
    public string image;
    public string item;
    public string stock;
    public string price;

    public MarketData(string image, string item, string stock, string price)
    {
        this.image = image;
        this.item = item;
        this.stock = stock;
        this.price = price;
    }
}
}
