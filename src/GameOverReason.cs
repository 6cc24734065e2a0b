/*
 * Why the game ended. None is listed last, so the default value is Dead.
 */
namespace Archmage {
	public enum GameOverReason{
		Dead,
		Imprisoned,
		None
	}
}
