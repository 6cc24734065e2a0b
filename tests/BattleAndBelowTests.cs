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
				return (hp, battle.Player.Get<HealthComponent>().hp, battle.Enemies.Select(e => e.Get<ActionComponent>()?.behavior != null).ToList(), GameHarness.Errors.ToList());
			});
			Assert.Empty(r.Item4);
			Assert.All(r.Item3, Assert.True);
			Assert.True(r.Item2 < r.Item1);
		}
	}
}
