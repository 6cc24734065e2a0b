/*
 * Holds how many pips a collection shows and how many are filled, plus a tooltip value. The
 * constructor takes ints and stores them in float fields.
 */
using Archmage.DataStructure;

namespace Archmage.UI
{
	public class UIPipCollectionData
	{
		public float pipsTotal;
		public float pipsFilled;
		public EvaluateValue tooltipEvaluate;
		
		public UIPipCollectionData(int pipsTotal, int pipsFilled, EvaluateValue tooltipEvaluate)
		{
			this.pipsTotal = pipsTotal;
			this.pipsFilled = pipsFilled;
			this.tooltipEvaluate = tooltipEvaluate;
		}
	}
}
