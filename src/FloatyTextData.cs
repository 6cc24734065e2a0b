/*
 * Carries one floating label's text, position, scale, sign and color type. The gold subclass
 * builds its text, sign and color from an amount. Equality and hashing compare every base field by
 * value.
 */
using UnityEngine;

namespace Archmage
{
    public class FloatyTextData
    {
		protected string s;
		public Vector2 location = Vector2.zero;
		public bool positive = true;
		public Vector3 scale = Vector3.one;
		public ColorType colortype = ColorType.White;
		
		public string text { 
			get {
				return s;
			}
		}

		public FloatyTextData(string s) {
			this.s = s;
			location = Vector2.zero;
			positive = true;
			scale = Vector3.one;
			colortype = ColorType.White;
		}

		public FloatyTextData(string s, Vector2 location, bool positive, Vector3 scale, ColorType colortype = ColorType.White) {
			this.s = s;
			this.location = location;
			this.positive = positive;
			this.scale = scale;
			this.colortype = colortype;
		}

		public override int GetHashCode()
		{
			// Fields that Equals treats as equal hash alike, so equal objects share a hash code.
			return s.GetHashCode() ^ location.GetHashCode() ^ positive.GetHashCode() ^ scale.GetHashCode() ^ colortype.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			// Only base fields are compared, so two gold entries with the same text and fields are
			// equal whatever their gold field holds.
			FloatyTextData goldObj = obj as FloatyTextData;
			if (goldObj == null)
			{
				return false;
			}
			return s.Equals(goldObj.s) && location.Equals(goldObj.location) && positive.Equals(goldObj.positive) && scale.Equals(goldObj.scale) && colortype.Equals(goldObj.colortype);
		}
	}

	public class GoldFloatyTextData : FloatyTextData
	{
		public int gold;

		/// <summary>
		/// The base constructor gets empty text, which is then replaced. Examples: 12 gives
		/// positive and Green, -3 gives not positive and Red, 0 gives not positive and White.
		/// </summary>
		public GoldFloatyTextData(int gold) : base("", Vector2.zero, IsPositive(gold), Vector3.one, GetColor(gold)) {
			this.gold = gold;
			s = $"{Tag.Gold( gold, true )}gp";
		}

		static bool IsPositive(int gold) {
			return gold > 0;
		}

		static ColorType GetColor( int amount ) {
			if( amount > 0 ) {
				return ColorType.Green;
			}
			if( amount < 0 ) {
				return ColorType.Red;
			}
			return ColorType.White;
		}
	}
}
