// Play after the title screen: new game, continue, saving during play and the settings, each from the handler the UI calls.
using System.Linq;
using Xunit;

namespace Archmage.Tests
{
	public class PlayTests : System.IDisposable
	{
		public void Dispose() => GameHarness.EndGame();

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void NewGameFromTheTitleScreen(bool withHistory)
		{
			Game game = GameHarness.StartNewGame(withHistory);
			Assert.NotNull(game.player);
		}
	}
}
