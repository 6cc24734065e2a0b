/*
 * A fire and three numbered stoves, valued 0 to 3.
 */
namespace Archmage {
	public enum Facilities{
		Fire,
		Stove1,
		Stove2,
		Stove3
	}
}
