using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.Combat;
using Archmage.DataStructure;
using Xunit;

namespace Archmage.Tests
{
	public class CombatTests : System.IDisposable
	{
		// These tests make their game by hand: a game that another test left in play (its scenes and listeners) goes first.
		public CombatTests() => GameHarness.EndGame();

		// The battle a test starts stays the scene's current one; disposing it after the test keeps it from later tests, as
		// do closing the game and unloading scene Combat, which a battle left unfinished keeps loaded.
		public void Dispose() => BattleAndBelowTests.EndBattleAndGame();

		// The console's battle in a new game: the player's turn; a short sword (equipped from the console, a template other
		// than the fists') on an enemy, as the weapon's button and the enemy's cell are clicked, deals its damage roll and
		// floats the damage dealt over that enemy (the action's display, the weapon's DisplayPlayerAction, plays the damage
		// on the enemy).
		[Fact]
		public void APlayersHitFloatsItsDamageOverTheEnemy()
		{
			GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Combat.EquipWeaponByGuid ShortSword_Common");
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Combat.SpawnBattle Wolf easy default");
				await GameHarness.Until(() => SceneCombat.battle?.Player?.ap > 0 && SceneCombat.instance != null);
				BattleObject wolf = SceneCombat.battle.Enemies[0];
				int full = wolf.Get<HealthComponent>().hp;
				WeaponButton button = UnityEngine.Object.FindObjectOfType<WeaponButton>();
				Assert.Equal("ShortSword_Common", GameHarness.Get<Weapon>(button, "weapon").weaponTemplate.Guid());
				button.OnClickedLeft();
				await GameHarness.Frames(2);
				BattleAndBelowTests.ClickSpot(wolf.GetGridSpot());
				await GameHarness.Until(() => wolf.Get<HealthComponent>().hp < full);
				string dealt = (full - wolf.Get<HealthComponent>().hp).ToString();
				await GameHarness.Until(() => UnityEngine.Object.FindObjectsOfType<UI.UIFloatingText>().Any(t => t.settings?.guid == "floatingtext-enemy"), 10);
				List<string> shown = UnityEngine.Object.FindObjectsOfType<UI.UIFloatingText>().Where(t => t.settings.guid == "floatingtext-enemy")
					.Select(t => t.GetComponentInChildren<TMPro.TMP_Text>().text.TrimEnd('!')).ToList();
				return (dealt, shown, GameHarness.Errors.Where(e => !e.Contains("Sprite Not Found") && !e.Contains("Couldn't find sprite")).ToList());
			});
			Assert.Empty(r.Item3);
			Assert.Equal(new List<string> { r.dealt }, r.shown);
			// The sword's 2 to 6, doubled on a critical hit (5 in 100).
			int dealt = int.Parse(r.dealt);
			Assert.InRange(dealt > 6 && dealt % 2 == 0 ? dealt / 2 : dealt, 2, 6);
		}

		// Stamina lost in a battle (5 of it) floats its loss, "-5", over the battle HUD's stamina bar.
		[Fact]
		public void StaminaLostInABattleFloatsItsLossOverTheHUD()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Combat.SpawnBattle Wolf easy default");
				await GameHarness.Until(() => SceneCombat.battle?.turnsTaken == 1 && SceneCombat.instance != null);
				game.player.Stamina -= 5;
				await GameHarness.Frames(2);
				return UnityEngine.Object.FindObjectsOfType<UI.UIFloatingText>().Where(t => t.settings?.guid == "floatingtext-player")
					.Select(t => t.GetComponentInChildren<TMPro.TMP_Text>().text).ToList();
			});
			Assert.Equal(new List<string> { "-5" }, r);
		}

		// Focus (the battle's Wait button) ends the player's turn with its unused AP turned into Ara (two an AP): the enemies
		// act, and the player's next turn begins with that Ara and the round's gain.
		[Fact]
		public void FocusEndsTheTurnTurningUnusedAPIntoAra()
		{
			GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Combat.SpawnBattle Wolf easy default");
				await GameHarness.Until(() => SceneCombat.battle?.turnsTaken == 1 && SceneCombat.instance != null);
				Battle battle = SceneCombat.battle;
				var before = (battle.Player.ap, battle.Player.ara, battle.turnsTaken);
				UnityEngine.Object.FindObjectOfType<UIButtonMeditation>().OnClickedLeft();
				await GameHarness.Until(() => battle.turnsTaken > before.turnsTaken);
				return (before, battle.Player.ara, GameHarness.Errors.Where(e => !e.Contains("Sprite Not Found") && !e.Contains("Couldn't find sprite")).ToList());
			});
			Assert.Empty(r.Item3);
			Assert.Equal((3, 0), (r.before.ap, r.before.ara));
			Assert.Equal(3 * 2 + 1, r.ara);
		}

		// A patrol met from the console (Encounter.GenerateEncounter), its Stealth check passed (the dice forced from the
		// console) and then ambushed: the battle begins with the Ambusher buff's button on the HUD and two AP more than Fight's
		// battle starts with (the shipped starting AP), with no error logged.
		[Fact]
		public void AnAmbushedPatrolsBattleStartsWithTheAmbushersExtraAP()
		{
			GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Game.ForceDiceValue 20");
				try
				{
					QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Encounter.GenerateEncounter");
					await GameHarness.Frames(2);
					Assert.IsType<EncounterPatrol>(HUDController.Instance.encounterManagerUI.CurrentEncounter);
					await PeopleTests.PlayToTheEnd(HUDController.Instance.encounterManagerUI, "Stealth", "Ambush");
				}
				finally { QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Game.DisableForcedDiceValue"); }
				await GameHarness.Until(() => SceneCombat.battle?.turnsTaken == 1 && SceneCombat.instance != null && UnityEngine.Object.FindObjectsOfType<ActiveBuffButton>().Any());
				return (SceneCombat.battle.Player.ap, UnityEngine.Object.FindObjectsOfType<ActiveBuffButton>().Select(b => b.buff.name).ToList(),
					GameHarness.Errors.Where(e => !e.Contains("Sprite Not Found") && !e.Contains("Couldn't find sprite")).ToList());
			});
			Assert.Empty(r.Item3);
			Assert.Contains("Ambusher", r.Item2);
			Assert.Equal(APData.instance.startingAP + 2, r.ap);
		}

		// An enemy given a buff (the console's Combat.AddBuffToEnemy, its renderer playing the buff's display) shows the buff's
		// status icon in its info; hovering the icon shows the buff's tooltip, hovering the enemy its own.
		[Fact]
		public void AnEnemysBuffShowsItsIconAndTheirTooltips()
		{
			GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Combat.SpawnBattle Wolf easy default");
				await GameHarness.Until(() => SceneCombat.battle?.turnsTaken == 1 && SceneCombat.instance != null);
				BattleObject wolf = SceneCombat.battle.Enemies[0];
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Combat.AddBuffToEnemy 1 buff_guarded");
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("0");
				var info = UnityEngine.Object.FindObjectsOfType<Combat.UI.GridBattleObjectInfo>().First(i => GameHarness.Get<BattleObject>(i, "battleObject") == wolf);
				await GameHarness.Until(() => info.GetComponentsInChildren<UI.LabelElement>().Any(), 10);
				UI.LabelElement icon = info.GetComponentsInChildren<UI.LabelElement>().Single();
				icon.OnPointerEnter(null);
				await GameHarness.Frames(2);
				List<string> Tooltip() => UnityEngine.Object.FindObjectsOfType<UI.TooltipBase>().SelectMany(t => t.GetComponentsInChildren<TMPro.TMP_Text>()).Select(t => t.text).ToList();
				var iconTip = Tooltip();
				icon.OnPointerExit(null);
				GameHarness.Get<UI.BaseUIElement>(info, "hoverTarget").OnPointerEnter(null);
				await GameHarness.Frames(2);
				return (GameHarness.Get<TMPro.TMP_Text>(icon, "label").text, iconTip, Tooltip(), GameHarness.Errors.Where(e => !e.Contains("Sprite Not Found") && !e.Contains("Couldn't find sprite")).ToList());
			});
			Assert.Empty(r.Item4);
			Assert.Equal("Guarded", r.Item1);
			Assert.Equal(new List<string> { "Takes less damage until the next turn." }, r.iconTip);
			Assert.Equal(new List<string> { "A lean wolf that bites." }, r.Item3);
		}

		private static async Task<Battle> StartShippedBattle(string family = "family_wolves", string difficulty = "easy", string terrain = "default")
		{
			Game.CreateTestGameInstance();
			BattleFamily battleFamily = BattleFamily.Create(family);
			BattleTerrain battleTerrain = BattleTerrain.Create(terrain);
			BattleLayout layout = battleFamily.GetLayout(BattleDifficulties.GetTemplate(difficulty));
			Battle battle = await Battle.CreateBattle(Game.Instance.ownerContext);
			SceneCombat.battle = battle;
			await battle.context.StartNewBattleStrand();
			await battle.StartBattle(layout, battleFamily, battleTerrain);
			return battle;
		}

		private static async Task<int> Hit(BattleObject target, int amount, DamageType type, Context context)
		{
			var damage = new Combat.Damage(amount, type, target, null, context);
			await damage.CalculateDamage(context);
			await target.Get<HealthComponent>().ReceiveDamage(damage, context);
			return damage.GetFinalDamageAmount();
		}

		// Resistances scale only their own damage type (celestial resistance once also cut storm damage),
		// protection soaks before hp, and the last kill ends the battle as a win with loot.
		[Fact]
		public void DamageResistanceProtectionDeathAndTheBattlesEnd()
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Run(async () =>
			{
				Battle battle = await StartShippedBattle();
				Context context = battle.context;
				BattleObject wolf = battle.Enemies[0];
				HealthComponent health = wolf.Get<HealthComponent>();
				health.baseResistances[Combat.Stats.Find("Celestial Resistance")] = 100;
				int storm = await Hit(wolf, 4, DamageType.Storm, context);
				int celestial = await Hit(wolf, 4, DamageType.Celestial, context);
				int hpAfterHits = health.hp;

				health.protection = 3;
				await Hit(wolf, 5, DamageType.Physical, context);
				var (protection, hp) = (health.protection, health.hp);

				bool finishedWithOneLeft = battle.IsCombatFinished();
				foreach (BattleObject enemy in battle.Enemies.ToList())
					await Hit(enemy, 100, DamageType.Physical, context);
				bool over = await battle.CheckBattleOver(context);
				battle.CalculateCombatLoot();
				return (storm, celestial, hpAfterHits, protection, hp, finishedWithOneLeft, over, battle.Enemies.Count,
					battle.kills.Count, battle.GetBattleOverRecord().battleResult, battle.loot.GetAllItemReferences().OfType<Purse>().Count());
			});
			Assert.Equal(4, r.storm);
			Assert.Equal(2, r.celestial);
			Assert.Equal(12 - 4 - 2, r.hpAfterHits);
			Assert.Equal(0, r.protection);
			Assert.Equal(6 - 2, r.hp);
			Assert.False(r.finishedWithOneLeft);
			Assert.True(r.over);
			Assert.Equal(0, r.Item8);
			Assert.Equal(2, r.Item9);
			Assert.Equal(BattleResult.PlayerWon, r.Item10);
			Assert.Equal(1, r.Item11);
		}

		// AP refills to the round's target each player turn (capped at max AP); ara is zeroed on the first turn and
		// then grows by the per-round increase, capped per turn.
		[Fact]
		public void PlayerTurnsRefillAPAndAra()
		{
			GameHarness.EnsureStartupData();
			var turns = GameHarness.Run(async () =>
			{
				Battle battle = await StartShippedBattle();
				battle.Player.ara = 5;
				var seen = new List<(int ap, int ara)>();
				for (int i = 0; i < 4; i++)
				{
					await battle.OnPlayerTurn();
					seen.Add((battle.Player.ap, battle.Player.ara));
					await battle.Player.AdjustAP(-1, battle.context);
				}
				return seen;
			});
			Assert.Equal(new List<(int, int)> { (3, 0), (6, 1), (6, 3), (6, 6) }, turns);
		}

		// Stacks are capped at the template's maximum on the first add as on later ones; a tick of the buff's
		// duration type counts it down; consuming the last stack removes the buff.
		[Fact]
		public void BattleBuffStacksDurationAndRemoval()
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Run(async () =>
			{
				Battle battle = await StartShippedBattle();
				BattleObject wolf = battle.Enemies[0];
				BuffComponent buffs = wolf.Get<BuffComponent>();
				await buffs.AddBuffByID("buff_guarded", 2);
				BattleBuff guarded = buffs.GetBuffByID("buff_guarded");
				int firstStacks = guarded.stacks;
				await buffs.AddBuffStacks(guarded, 3);
				int laterStacks = guarded.stacks;

				await buffs.AddBuffByID("buff_kindled", 2);
				BattleBuff kindled = buffs.GetBuffByID("buff_kindled");
				await kindled.ProcessBuffDuration(wolf, "not its type", battle.context);
				int untouched = kindled.durationAmount;
				await kindled.ProcessBuffDuration(wolf, kindled.myTemplate.durationType, battle.context);
				int ticked = kindled.durationAmount;
				await buffs.AddBuffByID("buff_kindled", 5);
				var kindledAfterAdd = (kindled.stacks, kindled.durationAmount);

				await buffs.ConsumeBuffStackByID("buff_guarded");
				return (firstStacks, laterStacks, untouched, ticked, kindledAfterAdd, buffs.GetBuffCount(),
					buffs.GetBuffByID("buff_guarded"), GameHarness.Errors.ToList());
			});
			Assert.Empty(r.Item8);
			Assert.Equal(1, r.firstStacks);
			Assert.Equal(1, r.laterStacks);
			Assert.Equal(3, r.untouched);
			Assert.Equal(2, r.ticked);
			Assert.Equal((3, 3), r.kindledAfterAdd);
			Assert.Equal(1, r.Item6);
			Assert.Null(r.Item7);
		}

		// School XP raises the level (carrying the rest over), the level unlocks the config's spell, which then
		// costs its AP to cast; a further level of an owned upgrade counts on the stored status (as after a load,
		// where the offered one is another object), so the level-progression cap holds.
		[Fact]
		public void SchoolXPLevelsUnlockSpellsAndUpgrades()
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Run(async () =>
			{
				Battle battle = await StartShippedBattle();
				PlayerMagicProgressionManager progression = Spells.GetPlayerMagicProgressionManager();
				progression.unlockedSpellsGuids.Clear();
				progression.schoolUpgradeStatuses.Clear();
				Game.Instance.player.statExp.Add(Stat.Fire, 130, true);
				ExpController fire = Game.Instance.player.statExp.GetExpController(Stat.Fire);
				var level = (fire.GetLevel(), fire.Get());
				bool sparkKnown = Spells.IsSpellKnownByPlayer("spell_spark");

				Spell spark = Spells.GetPlayerUnlockedSpells().Single();
				battle.Player.ap = 2;
				bool castable = await spark.IsAbleToCast(battle.Player);
				battle.Player.ap = 1;
				bool castableShort = await spark.IsAbleToCast(battle.Player);

				UpgradeUnlockData upgrade = new UpgradeUnlockData { guid = "upgrade_test", buffGuidsPerLevel = new List<string> { "Ambush_Bonus_AP", "Stinky", "Ambush_Bonus_AP" } };
				var stored = new SchoolUpgradeStatus { upgrade = upgrade, school = "Fire", guid = "upgrade_test", currentLevel = 1 };
				progression.GetUpgradeStatusForSchool("Fire");
				progression.schoolUpgradeStatuses["Fire"].Add(stored);
				progression.IncreaseUpgradeLevel(new SchoolUpgradeStatus { upgrade = upgrade, school = "Fire", guid = "upgrade_test" }, true);
				progression.schoolUpgradeStatuses.Clear();
				return (level, sparkKnown, castable, castableShort, stored.currentLevel, stored.levelsFromLevelProgression,
					Game.Instance.player.GetBuffByGuid("Stinky") != null);
			});
			Assert.Equal((1, 30f), r.level);
			Assert.True(r.sparkKnown);
			Assert.True(r.castable);
			Assert.False(r.castableShort);
			Assert.Equal(2, r.Item5);
			Assert.Equal(1, r.Item6);
			Assert.True(r.Item7);
		}
}
}
