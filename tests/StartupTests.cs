using System.IO;
using System.Linq;
using Archmage.GameSaveSystems;
using Xunit;

namespace Archmage.Tests
{
	public class StartupTests
	{
		[Fact]
		public void StartupQueueLoadsTheShippedData()
		{
			Assert.True(GameHarness.RunStartupQueue());
			Assert.Empty(GameHarness.Errors);
		}
	}
}
