/*
 * Tests quests and the data-driven evaluation layer. Each test builds a game through GameHarness,
 * either a full new game or a bare test instance from NewGame. It then drives that game on the
 * game's thread: Run awaits UI steps, and Do runs synchronously and returns a value. Quest tests
 * walk conversations through the PeopleTests and CharacterTests helpers and fire triggers by hand.
 * Evaluation tests parse JSON into evaluates and compare their results. The remaining tests check
 * constraints read through a QuestContext, variable import, monthly source trimming and the
 * encounter index. Most tests also assert on what GameHarness.Errors collected.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Newtonsoft.Json.Linq;
using QFSW.QC;
using Xunit;

namespace Archmage.Tests
{
	public class QuestTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so startup data is ensured before every test
		/// body runs.
		/// </summary>
		public QuestTests() => GameHarness.EnsureStartupData();

		// Runs on the game's main thread.
		private static Game NewGame()
		{
			var game = Game.CreateTestGameInstance();
			// Clears quest state after the instance exists, so no active or completed quests carry
			// over from an earlier game.
			QuestSystem.ResetQuests();
			return game;
		}

		[Fact]
		public void TriggerThatCompletesItsQuestRunsOnceWithoutBreakingTheLoop()
		{
			GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				var game = Game.Instance;
				Town town = game.player.Hometown;
				// Taken from the innkeeper and the satchel found (the phase's trigger on the menu's Explore), its return is
				// offered to her alone: not to someone else.
				await PeopleTests.TravelTo(town.GetBuildingByType<Inn>());
				await PeopleTests.PersonSelect(town.Innkeeper);
				await PeopleTests.Click("Is something wrong?");
				await PeopleTests.Click("I'll find it.");
				// Single throws unless exactly one active quest has this guid, so a failed or
				// doubled acceptance stops the test here.
				Quest quest = QuestSystem.Instance.activeQuests.Single(q => q.guid == "quest_lost_satchel");
				// Sets the last menu choice before the triggers run, so OnMenuItemSelected
				// triggers see "Explore" as the player's pick.
				Menu.lastMenuItemSelected = "Explore";
				QuestSystem.Instance.ProcessTriggers(TriggerType.OnMenuItemSelected);
				await PeopleTests.PersonSelect(town.AdultNPCs.First(n => n != town.Innkeeper));
				// Passing true includes inactive option objects, so even a hidden return prompt
				// would fail the check.
				Assert.DoesNotContain(WindowConversation.instance.playerOptionsList.GetComponentsInChildren<PlayerConversationOptionUI>(true),
					o => o.promptText.Contains("I found your satchel."));

				// (An id of its own: a spent trigger's id, the Explore trigger's 0, stays blocked.)
				quest.CurrentPhase.triggers.Add(new QuestTrigger
				{
					bardID = 1,
					types = { TriggerType.OnPassTime },
					conditions = { new ConditionAlwaysTrue() },
					effects = { new QuestEffectCompleteQuest() },
				});

				int gold = game.player.inventory.Gold;
				// The added trigger's effect completes the quest while the trigger loop is still
				// running.
				QuestSystem.Instance.ProcessTriggers(TriggerType.OnPassTime);
				Assert.True(QuestSystem.Instance.IsQuestComplete("quest_lost_satchel"));
				Assert.Empty(QuestSystem.Instance.activeQuests);
				// The quest pays 10 gold, so a reward applied twice would show as +20.
				Assert.Equal(gold + 10, game.player.inventory.Gold);
			});
		}

		// The mayor's scouts: their battle, offered by her alone, run from leaves the quest active and unpaid; won, her prompt
		// completes it. After each battle, back in the town (the battle left her building first), her building's row brings her.
		[Fact]
		public void TheScoutsQuestCompletesOnceTheirBattleIsWon()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Town town = game.player.Hometown;
				// Shared by both battle rounds: waits until the player is back in town and not
				// travelling, then uses the town center's row to reach the mayor.
				async Task BackToTheMayor()
				{
					await GameHarness.Until(() => game.player.currentLocation == town && !game.traveling);
					await CharacterTests.Row(o => o.payload == town.GetBuildingByType<TownCenter>());
					Assert.Same(town.Mayor, game.CurrentNPC);
				}
				// Counts inactive option objects too, so a prompt that exists but is hidden still
				// reads as offered.
				bool Offered(string prompt) => WindowConversation.instance.playerOptionsList.GetComponentsInChildren<PlayerConversationOptionUI>(true).Any(o => o.promptText.Contains(prompt));
				await PeopleTests.TravelTo(town.GetBuildingByType<TownCenter>());
				await PeopleTests.PersonSelect(town.Mayor);
				await PeopleTests.Click("You look worried.");
				await PeopleTests.Click("Leave it to me.");
				await PeopleTests.PersonSelect(town.Innkeeper);
				// The battle prompt must belong to the mayor's conversation alone, not the
				// innkeeper's.
				Assert.False(Offered("Take me to them."));
				await PeopleTests.PersonSelect(town.Mayor);
				Assert.False(Offered("The scouts are beaten."));
				int gold = game.player.inventory.Gold;
				await PeopleTests.Click("Take me to them.");
				await CharacterTests.RunFromTheBattle();
				await BackToTheMayor();
				Assert.Contains(QuestSystem.Instance.activeQuests, q => q.guid == "quest_goblin_scouts");
				// Running from the battle must leave gold unchanged and the quest still active.
				Assert.Equal(gold, game.player.inventory.Gold);
				Assert.False(Offered("The scouts are beaten."));

				await PeopleTests.Click("Take me to them.");
				await CharacterTests.WinTheBattle();
				await BackToTheMayor();
				// Gold is re-read after the won battle, so the +25 below counts only the mayor's
				// reward and not any battle spoils.
				gold = game.player.inventory.Gold;
				await PeopleTests.Click("The scouts are beaten.");
				Assert.True(QuestSystem.Instance.IsQuestComplete("quest_goblin_scouts"));
				Assert.Equal(gold + 25, game.player.inventory.Gold);
			});
		}

		/// <summary>
		/// Parses the JSON, casts the result to EvaluateValue and evaluates it with a fresh
		/// Context. The cast throws if the JSON parses to an action. Get&lt;object&gt; boxes the
		/// result, so ints, floats, bools and strings compare by value against the InlineData.
		/// </summary>
		private static object Eval(string json) =>
			((EvaluateValue) EvaluateParser.ParseEval(JObject.Parse(json))).Get<object>(new Context(null, "test"));

		/// <summary>
		/// In the expected values, the leading number of AreAllTrue, StringFormat, Switch and
		/// MultiplyInts counts what follows (pairs for Switch). For example, MultiplyInts with 3
		/// multiplies 2 × 3 × Ceiling(1.2) = 2, giving 12. StringFormat's placeholders start at
		/// {1}.
		/// </summary>
		[Theory]
		[InlineData("{valueFunction:'GetIntPlusInt',args:[{staticValue:'2'},{staticValue:'3'}]}", 5)]
		[InlineData("{valueFunction:'GetFloatDividedByFloat',args:[{staticValue:'7.0'},{staticValue:'2.0'}]}", 3.5f)]
		[InlineData("{valueFunction:'IsIntGreaterThanOrEqualToInt',args:[{staticValue:'3'},{staticValue:'3'}]}", true)]
		[InlineData("{valueFunction:'AreAllTrue',args:[{staticValue:'2'},{staticValue:'true'},{staticValue:'false'}]}", false)]
		[InlineData("{valueFunction:'StringFormat',args:[{staticValue:'{1} hits {2}'},{staticValue:'2'},{staticValue:'A'},{staticValue:'B'}]}", "A hits B")]
		[InlineData("{valueFunction:'Switch',args:[{staticValue:'b'},{staticValue:'2'},{staticValue:'a'},{staticValue:'1'},{staticValue:'b'},{staticValue:'2'}]}", 2)]
		[InlineData("{valueFunction:'MultiplyInts',args:[{staticValue:'3'},{staticValue:'2'},{staticValue:'3'},{valueFunction:'Ceiling',args:[{staticValue:'1.2'}]}]}", 12)]
		public void ValueFunctionsParsedFromJsonDoWhatTheirNamesSay(string json, object expected)
		{
			Assert.Equal(expected, GameHarness.Do(() => Eval(json)));
			// A case that returns the right value but logs an error still fails.
			Assert.Empty(GameHarness.Errors);
		}

		[Fact]
		public void MissingOrUnknownValueFunctionArgumentsAreReported()
		{
			// A missing argument with no default is logged through DLogger (the evaluation gives no value).
			GameHarness.Do(() => Eval("{valueFunction:'GetIntPlusInt',args:[{staticValue:'2'}]}"));
			// GetIntPlusInt reads two arguments, but only one is given, so reading index 1 is
			// reported together with the function's name.
			Assert.Contains(GameHarness.Errors, e => e.Contains("Index 1 exceeds vars length of 1") && e.Contains("GetIntPlusInt"));

			// A value of the wrong type is logged and read as the default.
			Assert.Equal(2, GameHarness.Do(() => Eval("{valueFunction:'GetIntPlusInt',args:[{staticValue:'2'},{staticValue:'true'}]}")));
			Assert.Contains(GameHarness.Errors, e => e.Contains("Can not convert EvaluateValue"));

			// An unknown function name evaluates to null.
			Assert.Null(GameHarness.Do(() => Eval("{valueFunction:'NoSuchFunction'}")));
			Assert.Contains(GameHarness.Errors, e => e.Contains("No ValueFunction by name \"NoSuchFunction\""));
		}

		[Fact]
		public void AliasedEvaluatesLoadAgainFromWhatTheyWrite()
		{
			// The startup's aliases (Data/SystemSetup/CoreAliases.json): a value alias and an action alias.
			JObject Written(string json) => EvaluateParser.ParseEval(JObject.Parse(json)).Serialize();
			// Written parses an alias and serializes it back to JSON, which is then parsed again.
			// ToString compares the alias's 60 whatever type it is read as.
			Assert.Equal("60", GameHarness.Do(() => Eval(Written("{valueFunctionAlias:'DefaultBuffDurationMinutes'}").ToString()))?.ToString());
			// An action alias returns nothing, so it is checked only through the errors it might
			// log.
			GameHarness.Run(() => ((ActionEvaluate) EvaluateParser.ParseEval(Written("{actionAlias:'PauseBriefly'}"))).Execute(new Context(null, "test")));
			Assert.Empty(GameHarness.Errors);
		}

		[Fact]
		public void ExportedContractsGiveTheArgumentsThatTheValueFunctionsRead()
		{
			var functions = GameHarness.Do(() =>
			{
				// The console command writes EvaluateContracts.json into the persistent data path,
				// and it is read back inside the same Do.
				QuantumConsoleProcessor.InvokeCommand("DataStructure.ExportAllActiveContracts");
				return JObject.Parse(File.ReadAllText(Path.Combine(GameHarness.PersistentDataPath, "EvaluateContracts.json")))["valueFunctions"];
			});
			// For the named function, joins the typeName of each englishCode entry that has one,
			// skipping entries whose typeName is null. For example, GetBuffSource gives
			// "BattleBuff".
			string Arguments(string name) => string.Join(",", functions.Single(f => (string) f["typeName"] == name)["englishCode"].Select(e => (string) e["typeName"]).Where(t => t != null));
			Assert.Equal("BattleBuff", Arguments("GetBuffSource"));
			Assert.Equal("Game", Arguments("GetGameState"));
			Assert.Equal("Spell", Arguments("GetSpellPowerLevel"));
			Assert.Equal("Spell", Arguments("GetSpellTargets"));
		}

		/// <summary>
		/// A plain object whose fields are found by name through the context's paths, as in
		/// "self.FactAge".
		/// </summary>
		private class Person
		{
			public int FactAge;
			public string name;
		}

		[Fact]
		public void QuestConstraintsReadTheContextThroughObjectDataAccess()
		{
			GameHarness.Do(() =>
			{
				NewGame();
				Quest quest = QuestSystem.GetCloneQuestByGUID("quest_goblin_scouts");
				var person = new Person { FactAge = 25, name = "Ada" };
				// Stored under "Helper" but read below as "helper.name", so source names match
				// regardless of case.
				quest.variables["Helper"] = person;
				// The person passed here becomes the context's "self" source.
				QuestContext context = quest.GetContext(person);

				Assert.Equal(25, context.GetInt("self.FactAge"));
				Assert.Equal("Ada", context.Get("helper.name"));
				Assert.Equal("Scouts on the Road", context.Get("quest.title"));
				context.Set("self.FactAge", 40);
				// Set writes through to the object's own field.
				Assert.Equal(40, person.FactAge);

				// Between includes both ends.
				Assert.True(ConstraintParser.Parse("[self.FactAge] between [16, 40]").IsAcceptable(context));
				// After the Set, FactAge is 40: it passes [16, 40] at its upper end and fails [41,
				// 99].
				Assert.False(ConstraintParser.Parse("[self.FactAge] between [41, 99]").IsAcceptable(context));
				Assert.True(ConstraintParser.Parse("[self.FactAge] >= 40").IsAcceptable(context));
				// The literal stands on the left here: 50 <= 40 is false.
				Assert.False(ConstraintParser.Parse("50 <= [self.FactAge]").IsAcceptable(context));
				// A field on the right compares as a number there would: 40 is less than the elder's 60.
				quest.variables["Elder"] = new Person { FactAge = 60, name = "Bram" };
				Assert.True(ConstraintParser.Parse("[self.FactAge] < [elder.FactAge]").IsAcceptable(context));
				Assert.False(ConstraintParser.Parse("[self.FactAge] > [elder.FactAge]").IsAcceptable(context));
				Assert.Empty(GameHarness.Errors);

				// An unknown source is reported and reads as nothing.
				Assert.Null(context.Get("nobody.name"));
				Assert.Contains(GameHarness.Errors, e => e.Contains("nobody isn't a source"));
			});
		}

		// A hex location set to the quest giver's own town (the editor's Same) imports with the Same band.
		[Fact]
		public void AHexLocationInTheSameTownImports()
		{
			GameHarness.Do(() =>
			{
				var json = new Bard.Shared.QuestHexLocationVariableJSON { variableName = "Camp", townDistance = Bard.Shared.TownToggle.Same };
				var variable = (QuestVariableFromFactoryPool) QuestSystem.ImportVariableFromJSON(json);
				// Single fails if import queued no range constraint or more than one.
				Assert.Equal(ConstraintTownIsWithinRange.Distance.Same, variable.queuedRequirements.OfType<ConstraintTownIsWithinRange>().Single().type);
			});
		}

		// A month's trim keeps maxSources lair sources, those of the highest priority.
		[Fact]
		public void AMonthsTrimKeepsMaxSourcesOfTheHighestPriority()
		{
			int[] kept = GameHarness.Do(() =>
			{
				NewGame();
				// Three sources with priorities 1, 3 and 2 against a limit of 2: the monthly pass
				// drops 1 and keeps 3 then 2, in the order the array assertion expects.
				var list = new QuestSourceList { maxSources = 2 };
				foreach (int priority in new[] { 1, 3, 2 })
				{
					var source = (QuestSourceSpecific) QuestSource.Create(QuestSourceType.NearbyBanditLair);
					source.priority = priority;
					list.ProposeSource(source);
				}
				list.ProcessMonthly();
				return list.activeSources.Cast<QuestSourceSpecific>().Select(s => s.priority).ToArray();
			});
			Assert.Equal(new[] { 3, 2 }, kept);
		}

		[Fact]
		public void ShippedEncountersAreIndexedByTypeTerrainAndTag()
		{
			GameHarness.Do(() =>
			{
				var game = NewGame();
				var cart = RandomEncounters.GetSpecificEncounterById(1001);
				Assert.Equal("A Fallen Cart", cart.titleText);
				// The table is keyed first by encounter type and then by terrain, and each cell
				// lists encounter ids.
				Assert.Contains(1001, RandomEncounters.table[(Bard.Shared.EncounterType) 10][(Bard.Shared.TerrainType) 60]);
				Assert.Contains(1002, RandomEncounters.table[(Bard.Shared.EncounterType) 10][(Bard.Shared.TerrainType) 50]);
				Assert.Equal(new[] { 1001, 1002 }, RandomEncounters.GetEncountersWithTag("Travel").Select(e => e.id).OrderBy(x => x));

				// An unknown id returns null and logs the id it looked for.
				Assert.Null(RandomEncounters.GetSpecificEncounterById(4242));
				Assert.Contains(GameHarness.Errors, e => e.Contains("none found with id 4242"));
			});
		}
	}
}
