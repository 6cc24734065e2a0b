/*
 * Six hex directions listed clockwise from East. Opposite directions are three apart, for example
 * East at 0 and West at 3.
 */
namespace Archmage {
	public enum HexDirection {
		East,
		SouthEast,
		SouthWest,
		West,
		NorthWest,
		NorthEast
	}
}
