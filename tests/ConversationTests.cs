using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.Bard.Shared;
using Defiance;
using Xunit;

namespace Archmage.Tests
{
	public class ConversationTests
	{
		// These tests make their game by hand: a game that another test left in play (its scenes and listeners) goes first.
		public ConversationTests() => GameHarness.EndGame();

		[Fact]
		public void TextGenFillsShippedTokensArticlesAndRevertsUnknownOnes()
		{
			GameHarness.EnsureStartupData();
			var (greeting, farewell, articles, unknown, errors) = GameHarness.Do(() =>
			{
				var gen = TextGen.Instance;
				string greet = gen.Replace("[greeting] Fine weather.", "alt");
				string bye = gen.Replace("[farewell]", "alt");
				string a = gen.Replace("[a] apple and [a] pear; [A] owl.", "alt");
				var before = GameHarness.Errors.Count;
				string u = gen.Replace("[no-such-token] here", "the alternate text");
				return (greet, bye, a, u, GameHarness.Errors.Skip(before).ToArray());
			});
			Assert.Matches(@"^(Good day\.|Well met, (traveler|stranger|friend)\.|Ah, hello there\.) Fine weather\.$", greeting);
			Assert.Matches(@"^(Safe travels\.|Mind the road, (traveler|stranger|friend)\.)$", farewell);
			// Each article agrees with its own noun.
			Assert.Equal("an apple and a pear; An owl.", articles);
			// An unknown token reports and the template falls back to its alternate text.
			Assert.Contains(errors, e => e.Contains("Unable to replace template"));
			Assert.DoesNotContain("[no-such-token]", unknown);
		}

		[Fact]
		public void EmotionAndRelationshipRules()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Do(() =>
			{
				Game.CreateTestGameInstance();
				var mood = new EmotionalState();
				// No feeling at all reads as neutral, as Reset ("set the character to neutral") means.
				Assert.Equal(Emotion.Neutral, mood.Get());
				mood.Adjust(Emotion.Sad, 95);
				mood.Adjust(Emotion.Sad, 10);
				mood.Adjust(Emotion.Happy, -30);
				Assert.Equal((100f, 0f), (mood.states[Emotion.Sad], mood.states[Emotion.Happy]));
				Assert.Equal(Emotion.Sad, mood.Get());
				mood.SetTemporaryEmotionState(Emotion.Disgust);
				Assert.Equal(Emotion.Disgust, mood.Get());
				mood.ResetTemporaryEmotionState();
				mood.SetEmotionState(Emotion.Happy);
				Assert.Equal((Emotion.Happy, 0f), (mood.Get(), mood.states[Emotion.Sad]));
				mood.Reset();
				Assert.Equal(Emotion.Neutral, mood.Get());

				// Band edges: negative bands end at their constant, positive ones start at it.
				Assert.Equal(RelationshipState.Hate, Relationship.GetState(-400));
				Assert.Equal(RelationshipState.Despise, Relationship.GetState(-399));
				Assert.Equal(RelationshipState.Ambivalent, Relationship.GetState(-1));
				Assert.Equal(RelationshipState.NoOpinion, Relationship.GetState(0));
				Assert.Equal(RelationshipState.Acquaintance, Relationship.GetState(25));
				Assert.Equal(RelationshipState.BestFriend, Relationship.GetState(900));
				Assert.Equal(RelationshipState.CasualFriend, Relationship.GetNextHighestRelationshipState(RelationshipState.Acquaintance));
				Assert.Equal(RelationshipState.None, Relationship.GetNextHighestRelationshipState(RelationshipState.BestFriend));
				Assert.Equal(RelationshipState.None, Relationship.GetNextLowestRelationshipState(RelationshipState.Loathe));
				var r = new Relationship { strength = 150 };
				Assert.Equal(75f / 149f, r.GetProgressPercent(), 4);
				Assert.Equal("casual friend", r.AsText());
				Assert.True(new Relationship { strength = -400 }.IsEnemy && !new Relationship { strength = -399 }.IsEnemy);
			});
		}

		[Fact]
		public void BrainResponsesRotateAndReportMissingLines()
		{
			GameHarness.EnsureStartupData();
			var (lines, missing, errors) = GameHarness.Do(() =>
			{
				Game.CreateTestGameInstance();
				// A single shipped line serves again and again (the used list clears when all are used).
				var got = Enumerable.Range(0, 3).Select(_ => Brain.GetResponse(Brain.EducationLevel.Low, Brain.Mood.Neutral, Brain.Stimulus.PurchaseActive)).ToArray();
				var none = Brain.GetResponse(Brain.EducationLevel.High, Brain.Mood.Hostile, Brain.Stimulus.Chat);
				return (got, none, GameHarness.Errors.ToArray());
			});
			Assert.All(lines, l => Assert.Equal("That'll be the price, then.", l));
			Assert.Equal("", missing);
			Assert.Contains(errors, e => e.Contains("Couldn't find any relevant lines"));
		}
	}

	// A gift through the conversation: Give Gift's Give Item opens the gift window (TradeManager), the item's stack goes into it
	// and its button gives it, remembered as a gift worth the stack's price in gold.
	public class GiftTests
	{
		[Fact]
		public void AnItemGivenAsAGiftGoesFromThePlayersInventoryToTheNPCs()
		{
			Game game = GameHarness.StartNewGame();
			var (given, taken, open, worth) = GameHarness.Run(async () =>
			{
				// A good friend (gifts are for friends), on the friend's birthday: any gift is taken (else the d20 that scales
				// what the friend takes can refuse it).
				Character friend = game.player.Hometown.Innkeeper;
				friend.Meet(game.player);
				friend.RelationshipWithPlayer().strength = Relationship.GoodFriend;
				friend.Set(Facts.birth, new WorldDate(friend.Get<WorldDate>(Facts.birth).Year, game.Now.Month, game.Now.Day));
				var torch = new Torch();
				game.player.inventory.Add(torch);
				await PeopleTests.TravelTo(game.player.Hometown.GetBuildingByType<Inn>());
				// The prompts offered are three of the verbs at random: the friend is chosen again until the gift's is.
				do await PeopleTests.PersonSelect(friend);
				while (!WindowConversation.instance.playerOptionsList.GetComponentsInChildren<PlayerConversationOptionUI>(true).Any(o => o.promptText.Contains("I brought you something")));
				await PeopleTests.Click("I brought you something");
				await PeopleTests.Click("Give Item");
				HUDController.Instance.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonInventory").onClick.Invoke();
				await GameHarness.Frames(2);
				// The torch dragged onto the gift window's first slot: headless no slot is under the pointer, so the drop's
				// transfer is made as ItemButton.OnEndDrag makes it for the slot under the pointer.
				TradeManager window = UnityEngine.Object.FindObjectOfType<TradeManager>();
				int price = game.player.inventory.GetQuantity(torch.id) * torch.GetGoldValue();
				ItemButton slot = window.InventoryUIControler.GetComponentsInChildren<ItemButton>().First();
				new DragDropInventoryTransfer().DoTransfer(UnityEngine.Object.FindObjectsOfType<ItemButton>().First(b => b.ReferenceItem?.id == torch.id).PayloadInventorySlot, slot.PayloadInventorySlot);
				window.InventoryUIControler.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonSellAll").onClick.Invoke();
				await GameHarness.Frames(2);
				return (!game.player.inventory.HasItemWithId(torch.id), friend.inventory.HasItemWithId(torch.id), window.tradeManagerTransform.activeSelf,
					worth: (price, friend.brain.RetrieveAll(MemoryType.GaveGift, game.player).Select(m => (int)m.payload).Single()));
			});
			Assert.True(given);
			Assert.True(taken);
			Assert.False(open);
			Assert.Equal(worth.Item1, worth.Item2);
			Assert.Empty(GameHarness.Errors);
		}

		// Gains scaled by percentages (Character.UpdateRelationship) leave fractions: a casual friend half a point short of
		// good friend is still a casual friend, so the gift (for casual friends and better) is among the verbs offered.
		[Fact]
		public void AFriendBetweenTwoWholeBandEdgesIsStillOfferedTheGift()
		{
			Game game = GameHarness.StartNewGame();
			var offered = GameHarness.Do(() =>
			{
				Character friend = game.player.Hometown.Innkeeper;
				friend.Meet(game.player);
				friend.RelationshipWithPlayer().strength = Relationship.GoodFriend - 0.5f;
				return friend.GetCharacterVerbs().Select(v => v.Verb).ToArray();
			});
			Assert.Contains(Character.Verb.Gift, offered);
		}
	}

	// The player in battle: the battle unit built from the character (BattleObject.CreatePlayer) has the character's
	// health, its maximum the character's too, so the console's refill gives no more than the world's maximum.
	public class PlayerInBattleTests : System.IDisposable
	{
		public void Dispose() => BattleAndBelowTests.EndBattleAndGame();

		[Fact]
		public void ThePlayersBattleHealthIsTheCharacters()
		{
			Game game = GameHarness.StartNewGame();
			var (hp, max, refilled) = GameHarness.Run(async () =>
			{
				var plan = new BattlePlan { family = BattleFamily.Create("family_wolves"), difficulty = BattleDifficulties.GetTemplate("easy"), terrain = BattleTerrain.Create("default") };
				_ = game.SpawnBattle(plan);
				await GameHarness.Until(() => Archmage.Combat.SceneCombat.battle?.Player != null && Archmage.Combat.SceneCombat.battle.Enemies.Count > 0);
				var health = Archmage.Combat.SceneCombat.battle.Player.Get<Archmage.Combat.HealthComponent>();
				int before = health.hp;
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Player.RefillHP");
				return (before, health.GetMaxHP(), health.hp);
			});
			Assert.Equal((int)game.player.MaxHP, max);
			Assert.Equal((int)game.player.MaxHP, refilled);
			Assert.True(hp <= max);
		}
	}
}
