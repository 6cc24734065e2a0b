using System.Diagnostics;
using System.IO;
using System.Linq;
using Archmage.BuffSystem;
using Archmage.ItemSystem;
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

			GameHarness.Do(() =>
			{
				Assert.Equal("Loaf of Bread", Items.TryGetItemTemplate("Bread").Name);
				Assert.Equal("Field Hand", JobDataCache.GetData("Fieldworker").name);
				Assert.Equal("Horse", Creatures.Creatures.GetCreatureTemplate("Horse").Name);
				Assert.NotNull(Buffs.TryGetBuffTemplate("Stinky"));
				Assert.Equal(new[] { "0fd81f2b16f34b3caf38e828fe50864c", "4d9decd9bb084d5291065f8ad80f0ba7", "quest_goblin_scouts", "quest_lost_satchel" },
					QuestSystem.GetQuestTemplatesFromJSON().Select(q => q.guid).OrderBy(g => g));
			});
		}

		// Reloading the data while the game runs (the testing environment's start) keeps each reloaded set.
		[Fact]
		public void ReloadingTheDataKeepsTheBattleTemplates()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Run(GameSaveSystems.DataLoader.ReloadData);
			GameHarness.Do(() => Assert.Equal("battle_goblin_patrol", Combat.BattleManager.GetBattleTemplateById("battle_goblin_patrol").guid));
		}

		// The start as the README runs it: the host boots the game through its startup queue to the title screen, whose
		// licence check (Steam ownership, which the stand-in never reports) shows the game's dialog.
		[Fact]
		public void TheStartBootsToTheTitleScreenWhoseLicenceCheckStaysInForce()
		{
			string data = Path.Combine(Path.GetTempPath(), "archmage-start-" + System.Environment.ProcessId);
			var start = new ProcessStartInfo("dotnet", $"\"{typeof(Host.Program).Assembly.Location}\" --frames 900 --data \"{data}\" --resources \"{GameHarness.ResourcesPath}\"")
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			using var host = Process.Start(start);
			var error = host.StandardError.ReadToEndAsync();
			string output = host.StandardOutput.ReadToEnd();
			host.WaitForExit();

			Assert.Equal(0, host.ExitCode);
			Assert.Contains("Host: starting Archmage.ApplicationMaster.OnGameStart", output);
			Assert.Contains("with 0 errors", output);
			Assert.Contains("Host: scene TitleScreen loaded", output);
			Assert.Contains("We had trouble validating your game license", output);
			Assert.Equal("", error.Result);
			Assert.True(File.Exists(Path.Combine(data, "Settings.json")));
		}
	}
}
