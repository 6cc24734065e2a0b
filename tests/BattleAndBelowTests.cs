using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.Combat;
using Archmage.DataStructure;
using Xunit;

namespace Archmage.Tests
{
	public class BattleAndBelowTests : System.IDisposable
	{
		public void Dispose() => GameHarness.Do(() => { SceneCombat.Dispose(); SceneCombat.battle = null; });

		// The errors of the job but those of art that is not shipped.
		private static List<string> Faults() => GameHarness.Errors.Where(e => !e.Contains("Sprite Not Found") && !e.Contains("Couldn't find sprite")).ToList();

		private static async Task<Battle> StartShippedBattle(string family, string terrain)
		{
			Game.CreateTestGameInstance();
			BattleLayout layout = BattleFamily.Create(family).GetLayout(BattleDifficulties.GetTemplate("easy"));
			Battle battle = await Battle.CreateBattle(Game.Instance.ownerContext);
			SceneCombat.battle = battle;
			await battle.context.StartNewBattleStrand();
			await battle.StartBattle(layout, BattleFamily.Create(family), BattleTerrain.Create(terrain));
			return battle;
		}

		// Each shipped enemy acts on its own turn by its behaviour: its abilities reach the player, who loses health.
		[Theory]
		[InlineData("family_wolves", "default")]
		[InlineData("family_goblins", "terrain_dungeon1")]
		public void EnemiesTakeTheirTurnsByTheirBehaviour(string family, string terrain)
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Run(async () =>
			{
				Battle battle = await StartShippedBattle(family, terrain);
				await battle.turnOrder.ProcessNext(battle.context.CreateChildContext("Start Round"));
				int hp = battle.Player.Get<HealthComponent>().hp;
				while (await battle.turnOrder.ProcessNext(battle.context.CreateChildContext("Turn Ended"))) { }
				return (hp, battle.Player.Get<HealthComponent>().hp, battle.Enemies.Select(e => e.Get<ActionComponent>()?.behavior != null).ToList(), Faults());
			});
			Assert.Empty(r.Item4);
			Assert.All(r.Item3, Assert.True);
			Assert.True(r.Item2 < r.Item1);
		}

		// Confirms the level-up popups the game shows, in order, as the player does (a frame apart, as a closed popup goes
		// at the end of its frame); returns their kinds.
		private static async Task<List<string>> ConfirmLevelUpPopups()
		{
			var shown = new List<string>();
			for (int frames = 0; frames < 10; frames++)
			{
				await Task.Yield();
				if (UnityEngine.Object.FindObjectOfType<WindowMinorUpgradeLevelGainedNotificationPopup>() is { } minor) { shown.Add("minor"); minor.OnConfirmClicked(); frames = 0; }
				else if (UnityEngine.Object.FindObjectOfType<WindowSpellUnlockedNotificationPopup>() is { } spell) { shown.Add("spell"); spell.SelectionConfirmed(); frames = 0; }
				else if (UnityEngine.Object.FindObjectOfType<WindowMajorUpgradeUnlockedNotificationPopup>() is { } major) { shown.Add("major"); major.SelectionConfirmed(); frames = 0; }
			}
			return shown;
		}

		// School XP raises the school's rank, and the rank shows its popup: rank 1 the spell it unlocks, rank 2 the major
		// upgrade, whose buff the player then carries.
		[Fact]
		public void SchoolXPLevelsUpThroughThePopupsAndTheirChoices()
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Run(async () =>
			{
				Game.CreateTestGameInstance();
				Player player = Game.Instance.player;
				PlayerMagicProgressionManager progression = Spells.GetPlayerMagicProgressionManager();
				progression.unlockedSpellsGuids.Clear();
				progression.schoolUpgradeStatuses.Clear();
				player.statExp.Add(Stat.Fire, 100);
				List<string> first = await ConfirmLevelUpPopups();
				bool sparkKnown = Spells.IsSpellKnownByPlayer("spell_spark");
				player.statExp.Add(Stat.Fire, player.statExp.GetExpController(Stat.Fire).GetTotalXPForNextLevel());
				List<string> second = await ConfirmLevelUpPopups();
				return (first, sparkKnown, second, player.statExp.GetExpController(Stat.Fire).GetLevel(),
					progression.GetUpgradeStatusForSchool("Fire").Select(u => u.guid).ToList(), player.GetBuffByGuid("buff_kindled") != null, Faults());
			});
			Assert.Empty(r.Item7);
			Assert.Equal(new List<string> { "spell" }, r.first);
			Assert.True(r.sparkKnown);
			Assert.Equal(new List<string> { "major" }, r.second);
			Assert.Equal(2, r.Item4);
			Assert.Equal(new List<string> { "upgrade_fire_kindling" }, r.Item5);
			Assert.True(r.Item6);
		}

		// The engine's pointer messages on a grid cell: the cursor over it, then a click.
		private static void ClickSpot(GridSpot spot)
		{
			Combat.UI.UIBattleSpot cell = UnityEngine.Object.FindObjectsOfType<Combat.UI.UIBattleSpot>().First(c => c.GetBattleSpot() == spot);
			foreach (string message in new[] { "OnMouseOver", "OnMouseUpAsButton" })
				typeof(Combat.UI.UIBattleSpot).GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(cell, null);
		}

		[Fact]
		public void ProtoCombatScene()
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Run(async () =>
			{
				var traces = new List<string>();
				UnityEngine.Application.logMessageReceived += (m, st, t) => { if (t == UnityEngine.LogType.Exception) traces.Add(m + "\n" + st); };
				Game.CreateTestGameInstance();
				UnityEngine.SceneManagement.SceneManager.LoadScene("Combat", UnityEngine.SceneManagement.LoadSceneMode.Additive);
				await Task.Yield();
				await SceneCombat.LaunchBattle(BattleFamily.Create("family_wolves"), BattleDifficulties.GetTemplate("easy"), BattleTerrain.Create("default"), null);
				Battle battle = SceneCombat.battle;
				BattleObject wolf = battle.Enemies[0];
				int wolfHp = wolf.Get<HealthComponent>().hp;
				UnityEngine.Object.FindObjectOfType<WeaponButton>().OnClickedLeft();
				for (int i = 0; i < 3; i++) await Task.Yield();
				ClickSpot(wolf.GetGridSpot());
				for (int i = 0; i < 3; i++) await Task.Yield();
				return (wolfHp, wolf.Get<HealthComponent>().hp, battle.Player.ap, traces.Concat(Faults()).ToList());
			}, 30);
			if (r.Item4.Count > 0) Assert.Fail(string.Join("\n---\n", r.Item4));
			Assert.True(r.Item2 < r.wolfHp);
		}
	}
}
