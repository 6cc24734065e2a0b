/*
 * Economy levels rise from Destitute at -1 to Booming at 3, so the default value 0 is Poor.
 */
namespace Archmage {
	public enum EconomyState{
		Destitute = -1,
		Poor,
		Average,
		Prosperous,
		Booming
	}
}
