/*
 * Where a value falls against a range: wetter, drier, colder, hotter, or within it.
 */
namespace Archmage {
	public enum EnvironmentalRelativePosition {
		Wetter,
		Dryer,
		WithinRange,
		Colder,
		Hotter
	}

}
