using Xunit;

namespace Archmage.Tests
{
	public class StartupTests
	{
		[Fact]
		public void StartupQueueLoadsTheShippedData()
		{
			var (completed, errors) = GameHarness.EnsureStartupData();
			Assert.True(completed);
			Assert.Empty(errors);
		}
	}
}
