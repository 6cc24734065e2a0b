/*
 * Prices a trade cart from a base total and two percentage modifiers, one negotiated and one from
 * the relationship. Adjusting methods only mark the deal dirty, and GetTotal recomputes the
 * rounded adjustment lazily before adding it to the base.
 */
using System.Collections.Generic;
using UnityEngine;
using Defiance;
using System.Text;

namespace Archmage
{
	public class TradeDeal
	{
		public Dictionary<string, int> itemAmountsInCart = new Dictionary<string, int>();
		public Dictionary<string, int> itemBasePricesInCart = new Dictionary<string, int>();

		int baseTotal = 0;
		int priceAdjustment = 0;
		int negotiatedPercent = 0;
		int relationshipPercent = 0;
		/// <summary>
		/// This is set whenever an input actually changes and is cleared only by Recalculate, so
		/// GetTotal never returns a stale adjustment.
		/// </summary>
		bool dirty;

		public TradeDeal()
		{
			this.baseTotal = 0;
			this.priceAdjustment = 0;
			this.negotiatedPercent = 0;
			this.relationshipPercent = 0;
		}

		public int GetTotal()
		{
			if (dirty)
			{
				Recalculate();
			}

			return baseTotal + priceAdjustment;
		}

		public int GetItemAdjustedPrice(string itemId)
		{
			// This throws KeyNotFoundException if itemId has no base price. Each item is rounded
			// on its own, so item prices need not sum to GetTotal.
			int originalItemPrice = itemBasePricesInCart[itemId];
			return originalItemPrice + ApplyAdjustmentPercentages(originalItemPrice);
		}

		void Recalculate()
		{
			priceAdjustment = ApplyAdjustmentPercentages(baseTotal);
			dirty = false;
		}

		int ApplyAdjustmentPercentages(int baseValue)
		{
			// Example: a base of 250 with -10% and +5% gives 250 × -0.05 = -12.5, which
			// Mathf.Round sends to the even value -12, so the total is 238.
			return (int)Mathf.Round(baseValue * ((negotiatedPercent + relationshipPercent) / 100f));
		}

		public string GetDealOfferText()
		{
			var offerString = new StringBuilder();
			// Each nonzero modifier adds its own line, which begins with a newline. With both at
			// zero the result is an empty string.
			if (negotiatedPercent != 0)
			{
				offerString.Append($"\n(Negotiation: {negotiatedPercent.ToStringPlusMinus()} % Price)");
			}
			if (relationshipPercent != 0)
			{
				offerString.Append($"\n(Relationship: {relationshipPercent.ToStringPlusMinus()}% Price)");
			}
			return offerString.ToString();
		}

		public void AdjustBaseTotal(int adjustment)
		{
			dirty |= adjustment != 0;
			baseTotal += adjustment;
		}

		public void AdjustNegotiatedPercent(int adjustment)
		{
			dirty |= adjustment != 0;
			negotiatedPercent += adjustment;
		}

		public void SetRelationshipPercent(int percent)
		{
			// This compares against the current value, so setting the same percent again leaves
			// the cached adjustment valid.
			dirty |= relationshipPercent != percent;
			relationshipPercent = percent;
		}
	}
}
