// Play after the title screen: new game, continue, saving during play and the settings, each from the handler the UI calls.
using System.Linq;
using Xunit;

namespace Archmage.Tests
{
	public class PlayTests : System.IDisposable
	{
		public void Dispose() => GameHarness.EndGame();

		[Fact]
		public void NewGameFromTheTitleScreen()
		{
			Game game = GameHarness.StartNewGame();
			Assert.NotNull(game.player);
		}
	}
}
