/*
 * Describes a closed float interval whose constructors keep min no greater than max. Helpers test
 * membership, clamp, intersect, take the midpoint and draw random values through utility.
 */
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    [Serializable]
	public class Range
	{
		// Built to describe ranges for equipment.
		[Design]
		public float min;
		[Design]
		public float max;
	
		#region Constructors
		[ForSerializationOnly]
		Range() { 
		}
	
		public Range(float min, float max) {
			// Reversed bounds are logged as a warning and swapped, so (5, 2) becomes [2, 5].
			if( min > max ) {
				DLogger.Error( 816, "min was larger than max. Swapping the values so this works properly.", ErrorSeverity.Warning, ProcessTag.Generation );
				this.min = max;
				this.max = min;
			}
			else {
				this.min = min;
				this.max = max;
			}
		}
	
		/// <summary>
		/// Reads the first two elements, the same layout ToArray writes.
		/// </summary>
		public Range(float[] array) : this(array[0], array[1]) {
		}
		#endregion
	
		#region General Utility
		public bool Contains(float x) {
			if( x < min ) {
				return false;
			}
			if( x > max ) {
				return false;
			}
			return true;
		}
	
		/// <summary>
		/// Clamps into the range: for [2, 5], 1 gives 2, 7 gives 5 and 3 stays 3.
		/// </summary>
		public float GetClosestWithinRange(float x) {
			if( Contains( x ) ) {
				return x;
			}
			else {
				if( x < min ) {
					return min;
				}
				return max;
			}
		}
	
		public float GetMidpoint() {
			return min + (max - min) / 2.0f;
		}
	
		public int GetIntOptionsCount() {
			// Counts the integers in an integer range: [2, 5] gives 4. Fractional bounds are
			// truncated after the sum.
			return (int) (max + 1f - min);
		}
	
		/// <summary>
		/// Returns null when the ranges don't overlap; touching ends give a zero-width range.
		/// Example: [2, 5] and [4, 9] give [4, 5].
		/// </summary>
		public Range GetIntersectionRange(Range range) {
			if( min > range.max ) {
				return null;
			}
			if( max < range.min ) {
				return null;
			}
			return new Range( GetClosestWithinRange(range.min), GetClosestWithinRange(range.max) );
		}
	
		public bool Contains(int x) {
			return Contains( (float) x );
		}
	
		public float GetRandomFloat(Random random) {
			return utility.RandomRangePrecision( random, min, max, 1000 );
		}
	
		public float GetRandomFloatStepped(Random random, float step) {
			return utility.RandomRange( random, min, max, step );
		}
	
		public int GetRandomInt(Random random) {
			// Both bounds are truncated toward zero before the draw.
			return utility.RandomRange( random, (int) min, (int) max );
		}
	
		public int GetRandomIntStepped(Random random, float step) {
			return (int) utility.RandomRange( random, min, max, step );
		}
	
		public bool IsMinMaxEqual() {
			return min == max;
		}
	
		public float[] ToArray() {
			return new float[]{ min, max };
		}
		#endregion
	}
}
