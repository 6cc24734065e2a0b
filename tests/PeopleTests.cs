// In play with people: conversation, quests, encounters, letters and tutorials, each from the handler the UI calls in a
// game started through the game's own new-game path.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Defiance;
using QFSW.QC;
using Xunit;

namespace Archmage.Tests
{
	public class PeopleTests
	{
		[Fact]
		public void ThePeopleMenuOpensAConversationWhosePromptsAreAnswered()
		{
			GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Game game = Game.Instance;
				Town town = game.player.Hometown;

				// Two people of the hometown, chosen from the People menu where they work: each greets with a portrait.
				Marketplace market = town.GetBuildingByType<Marketplace>();
				Inn inn = town.GetBuildingByType<Inn>();
				Character merchant = market.GetAllPeopleHere().First(), innkeeper = town.Innkeeper;
				foreach ((Building place, Character person) in new (Building, Character)[] { (market, merchant), (inn, innkeeper) })
				{
					await TravelTo(place);
					await PersonSelect(person);
					Assert.Equal(person, game.CurrentNPC);
					Assert.False(string.IsNullOrWhiteSpace(Said()));
					Assert.Equal(person.FullName, Shown("PrimaryCharacter", "Name"));
					Assert.Equal(person, GameHarness.Get<Character>(WindowConversation.instance.gameObject.GetChildByCustomTag("PrimaryCharacter")
						.GetChildByCustomTag<CharacterPortraitImage>("PortraitImage"), "character"));
					if (person != merchant) break;

					// Leave goes back out of the building and closes the window.
					await Click("Leave");
					await GameHarness.Until(() => game.player.currentLocation == town && !game.traveling);
					Assert.Null(WindowConversation.instance);
					Assert.Null(game.CurrentNPC);
					Assert.DoesNotContain(GameHarness.Errors, e => e.Contains("Exception"));
				}

				// The offered verb prompts, each answered from the sheets, until the innkeeper's talk time for the day is used
				// up: friendly ones never lower the relationship or the mood, an insult lowers both (flattery goes either way,
				// by its check); a prompt used up today is not offered again, and the last answer says time is up.
				// Flattery's check is rolled at once: the settings' real dice are off.
				ApplicationMaster.Instance.Settings.rollRealDice = false;
				string[] friendly = { "You have a good eye", "How are things?", "How has your day been?", "What brings you here?" };
				string[] verbs = friendly.Concat(new[] { "You are a disgrace", "I have heard great things" }).ToArray();
				string[] daily = { "You have a good eye", "How has your day been?", "You are a disgrace", "I have heard great things" };
				string[] outOfTime = { "Now leave me be.", "I have work to get back to.", "I should get back to work now.", "I'm afraid I have to go now.", "I'd love to talk more, but I must go." };
				string last = null;
				for (PlayerConversationOptionUI verb; (verb = Options().FirstOrDefault(o => verbs.Any(v => Prompt(o).StartsWith(v)))) != null;)
				{
					string used = last = Prompt(verb);
					float relationship = innkeeper.RelationshipWithPlayer().strength;
					Brain.Mood mood = innkeeper.brain.mood;
					await Click(used);
					Assert.False(string.IsNullOrWhiteSpace(Said()), used);
					if (used.StartsWith("You are a disgrace"))
						Assert.True(innkeeper.RelationshipWithPlayer().strength < relationship && (innkeeper.brain.mood < mood || mood == Brain.Mood.Hostile), used);
					else if (friendly.Any(f => used.StartsWith(f)))
						Assert.True(innkeeper.RelationshipWithPlayer().strength >= relationship && innkeeper.brain.mood >= mood,
							$"{used}: {relationship} -> {innkeeper.RelationshipWithPlayer().strength}, {mood} -> {innkeeper.brain.mood}");
					if (daily.Any(d => used.StartsWith(d)))
						Assert.DoesNotContain(Options(), o => Prompt(o) == used);
				}
				// An insult ends the talk at once; otherwise the last prompt used up the time and its answer says so (flattery
				// answers with its check's result only).
				Assert.Equal(0, innkeeper.Get<int>(Facts.timeForPlayer));
				if (!last.StartsWith("You are a disgrace") && !last.StartsWith("I have heard great things"))
					Assert.Contains(outOfTime, line => Said().EndsWith(line));

				// The services prompt opens the inn's trade panel; its Leave goes back out.
				await Click("What services do you offer?");
				Assert.True(WindowConversation.IsTradeWindowShowing());
				GameHarness.Get<UnityEngine.UI.Button>(HUDController.Instance.GetWindowTrade(), "leaveButton").onClick.Invoke();
				await GameHarness.Until(() => game.player.currentLocation == town && !game.traveling);
				Assert.Null(WindowConversation.instance);
				// No error but the game's own 902, which asking why someone at work is there (VerbAskWhyHere) logs.
				Assert.Empty(GameHarness.Errors.Where(e => !e.StartsWith("No response is available for a location override.")));
				ApplicationMaster.Instance.Settings.rollRealDice = true;
			});
		}

		[Fact]
		public void HometownQuestsAreOfferedAcceptedCompletedAndFailed()
		{
			GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Game game = Game.Instance;
				Town town = game.player.Hometown;
				// The new game's starter quests come from the hometown's quest buildings.
				Assert.Contains(town.townQuestSources.ActiveSources, s => s.tagsRequired.Contains("starter"));

				// The innkeeper offers the lost satchel: accepted, it enters its phase; its prompt completes it with its reward.
				await TravelTo(town.GetBuildingByType<Inn>());
				await PersonSelect(town.Innkeeper);
				await Click("Is something wrong?");
				Assert.Contains("I need this done in about", Said());
				await Click("I'll find it.");
				Quest satchel = QuestSystem.Instance.activeQuests.Single(q => q.guid == "quest_lost_satchel");
				Assert.Equal("Search the field", satchel.CurrentPhase.name);
				// Its completion is offered once the field is explored (the hex menu's Explore), and answered. The field is
				// the quickest to reach by the world's travel weights: a far one may not leave the way back within its days.
				Assert.DoesNotContain(Options(), o => Prompt(o).StartsWith("I found your satchel."));
				await Click("Leave");
				await GameHarness.Until(() => game.player.currentLocation == town && !game.traveling);
				await TravelTo(town.ParentLocation);
				Location field = game.world.locations.Where(l => l.CanExplore && !l.IsSameHex(town)).OrderBy(l => game.world.CalculateWeightOfPath(town, l)).First();
				await WalkToAndOpenTheHexMenu(game, field);
				await Choose("Explore");
				await TravelTo(town.GetBuildingByType<Inn>());
				await PersonSelect(town.Innkeeper);
				int gold = game.player.inventory.Gold;
				await Click("I found your satchel.");
				Assert.Equal("My satchel! Thank you, here is something for your trouble.", Said());
				Assert.True(QuestSystem.Instance.IsQuestComplete("quest_lost_satchel"));
				Assert.Equal(gold + 10, game.player.inventory.Gold);
				await Click("Leave");

				// The console's test quest: an unknown one is not set up; a shipped one, even done, is offered again by the
				// next person talked to.
				QuantumConsoleProcessor.InvokeCommand("Quest.SpawnTestQuest \"No Such Quest\"");
				Assert.False(QuestSystem.Instance.hasTestQuest);
				QuantumConsoleProcessor.InvokeCommand("Quest.SpawnTestQuest \"The Lost Satchel\"");
				Assert.True(QuestSystem.Instance.hasTestQuest);
				await TravelTo(town.GetBuildingByType<Inn>());
				Assert.Equal(town.Innkeeper, game.CurrentNPC);
				Assert.False(QuestSystem.Instance.hasTestQuest);
				await Click("Is something wrong?");
				await Click("Not today.");
				await Click("Leave");

				// The mayor's scouts, accepted and left undone past their due date, fail.
				await TravelTo(town.GetBuildingByType<TownCenter>());
				await PersonSelect(town.Mayor);
				await Click("You look worried.");
				await Click("Leave it to me.");
				Assert.Contains(QuestSystem.Instance.activeQuests, q => q.guid == "quest_goblin_scouts");
				await Click("Leave");
				game.PassHours(49);
				await GameHarness.Frames(2);
				Assert.Contains("quest_goblin_scouts", QuestSystem.Instance.failedQuests);
			});
		}

		// The metal vein a new game lays near the hometown (Game.EnsureResourcesAreAvailable, before any hex has rolled its
		// resources, on a wilderness hex: a town's hex offers no Explore) outlasts its hex's roll as the player comes near:
		// walked to, the hex offers Explore, and the vein is there.
		[Fact]
		public void TheHometownsMetalVeinOutlastsItsHexsFirstRoll()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Location hill = game.world.locations.Single(l => l.resources.Any(r => r is MetalVein));
				await WalkToAndOpenTheHexMenu(game, hill);
				await Choose("Explore");
				Assert.Contains(hill.resources, r => r is MetalVein);
			});
		}

		// The street's People menu lists the townsfolk who stand there by their timeline (townsfolk go out into the street
		// by day), not the player; chosen, one of them talks. Two townsfolk may share a name (a small town's only street
		// walkers were two of one name), so the one who talks is the one the menu's row of that name holds.
		[Fact]
		public void TheStreetsPeopleMenuListsTheTownsfolkThere()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Town town = game.player.Hometown;
				Street street = town.GetBuildingByType<Street>();
				Character folk = null;
				for (int hour = 0; hour < 24 && (folk = town.npcs.FirstOrDefault(c => c.currentLocation == street && street.GetAllPeopleHere().Contains(c))) == null; hour++)
					game.PassHours(1);
				Assert.NotNull(folk);
				Assert.True(game.Now.IsSunUp());
				await TravelTo(street);
				await Choose($"People ({street.GetAllPeopleHere().Count - 1})");
				Assert.DoesNotContain(Menu.menuItems.OfType<MenuOption>(), o => o.command == "PEOPLESELECT" && o.payload == game.player);
				await Choose(folk.FullName);
				await GameHarness.Frames(2);
				Assert.Equal(folk.FullName, game.CurrentNPC?.FullName);
				Assert.Equal(street, game.CurrentNPC.currentLocation);
				Assert.False(string.IsNullOrWhiteSpace(Said()));
				Assert.DoesNotContain(GameHarness.Errors, e => e.Contains("Exception"));
			});
		}

		// A quest giver asked for more time (the extension prompt, its Persuasion check passed on the card), after a chat verb,
		// answers and moves the due date by the quest's extension, once; the abandon prompt beside it has its answers too.
		[Fact]
		public void AQuestGiverGrantsMoreTime()
		{
			GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Town town = Game.Instance.player.Hometown;
				await TravelTo(town.GetBuildingByType<Inn>());
				await PersonSelect(town.Innkeeper);
				await Click("Is something wrong?");
				await Click("I'll find it.");
				Quest satchel = QuestSystem.Instance.activeQuests.Single(q => q.guid == "quest_lost_satchel");
				ulong due = satchel.dueDate.pureMinutes;
				// A chat verb first, after which the prompts are built again: the extension still counts once.
				string[] chats = { "How are things?", "How has your day been?", "What brings you here?", "You have a good eye" };
				await Click(Options().Select(Prompt).First(p => chats.Any(p.StartsWith)));
				QuantumConsoleProcessor.InvokeCommand("Player.D20.ForceNext 20");
				await Click("I need a little more time.");
				// The check's card (after the skill's improvement card, if any) is clicked away.
				bool Animating() => GameHarness.Get<bool>(EventCardManager.Instance, "isCardAnimating");
				await GameHarness.Until(() => EventCardManager.IsCardActive, 10);
				while (EventCardManager.IsCardActive || Animating())
				{
					if (!Animating()) EventCardManager.Instance.cardGameObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
					await GameHarness.Frames(1);
				}
				Assert.Equal("All right, take a little longer. Just see it done.", Said());
				Assert.Equal(due + (ulong)satchel.questDurationExtension.GetTime(TimeType.Minutes), satchel.dueDate.pureMinutes);
				Assert.DoesNotContain(GameHarness.Errors, e => e.Contains("Couldn't find any relevant lines"));
			});
		}

		// A rival (the innkeeper, given a rival legacy as a legacy lookup gives one) attacked and the confirmation cancelled:
		// no battle starts and the conversation's options take their number keys again.
		[Fact]
		public void ARivalsAttackCancelledLeavesTheOptionsUsable()
		{
			GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Town town = Game.Instance.player.Hometown;
				Legacy.RivalLegacyManager.GetLegacyManagerForCharacter(town.Innkeeper);
				await TravelTo(town.GetBuildingByType<Inn>());
				await PersonSelect(town.Innkeeper);
				await Click("Defend yourself!");
				WindowConfirmDialog dialog = UnityEngine.Object.FindObjectsOfType<WindowConfirmDialog>().Single(d => d.gameObject.activeSelf
					&& GameHarness.Get<TMPro.TMP_Text>(d, "title").text == "Attack Rival Confirmation");
				GameHarness.Get<UnityEngine.UI.Button>(dialog, "buttonCancel").onClick.Invoke();
				await GameHarness.Frames(2);
				Assert.False(Game.IsInCombat);
				Assert.True(WindowConversation.instance.allowInteractingWithPlayerOptions);
			});
		}

		[Fact]
		public void EncountersAreShownAndPlayedToTheirEnd()
		{
			GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				EncounterManagerUI ui = HUDController.Instance.encounterManagerUI;
				// Each shipped encounter from the console, shown by EncounterManagerUI and played through its first choices.
				foreach (EncounterCustom shipped in RandomEncounters.encounters.Values.ToList())
				{
					QuantumConsoleProcessor.InvokeCommand($"Encounter.SpawnEncounter \"{shipped.titleText}\"");
					await GameHarness.Frames(2);
					Assert.Same(shipped, ui.CurrentEncounter);
					Assert.Equal(shipped.titleText, GameHarness.Get<TMPro.TextMeshProUGUI>(ui, "titleText").text);
					await PlayToTheEnd(ui);
				}
			});
		}

		// A travel by the hex map's click (Game.GUIMoveToLocation) from open hex to open hex, the random seeded from the
		// console as each move sets out (its roll comes once the map's icons have moved): one of the shipped travel encounters
		// shows, is marked used for the game, and plays to its end.
		[Fact]
		public void AnEncounterWhileTravellingIsShownAndPlayedToItsEnd()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				EncounterManagerUI ui = HUDController.Instance.encounterManagerUI;
				bool Open(Location l) => !l.IsWaterTile && l.GetTownAtLocation() == null && l.baseEnvironment == BaseEnvironments.Grasslands;
				Location b = game.player.currentLocation.GetTopLevelLocation().GetNeighbors().First(l => Open(l) && l.GetNeighbors().Any(Open));
				Location c = b.GetNeighbors().First(Open);
				for (int k = 0; k < 40 && ui.CurrentEncounter == null; k++)
				{
					game.GUIMoveToLocation(k % 2 == 0 ? b : c);
					QuantumConsoleProcessor.InvokeCommand("System.SetRandomSeed s" + k);
					await GameHarness.Until(() => !game.traveling && !game.areMapInstancesMoving);
					await GameHarness.Frames(2);
				}
				EncounterCustom met = Assert.IsType<EncounterCustom>(ui.CurrentEncounter);
				Assert.Contains(RandomEncounters.encounters.Single(e => e.Value == met).Key, game.usedEncounters);
				Assert.Equal(met.titleText, GameHarness.Get<TMPro.TextMeshProUGUI>(ui, "titleText").text);
				await PlayToTheEnd(ui);
			});
		}

		// A prisoner in the pack, used as the player uses an item, shows its interrogation, whose Interrogate option
		// rolls the check and marks the prisoner interrogated.
		[Fact]
		public void APrisonerIsInterrogated()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				EncounterManagerUI ui = HUDController.Instance.encounterManagerUI;
				var prisoner = new Prisoner(utility.random, Character.GeneratePlaceholderNPC(utility.random));
				game.player.inventory.Add(prisoner);
				prisoner.Use();
				await GameHarness.Frames(2);
				Assert.IsType<EncounterInterrogate>(ui.CurrentEncounter);
				await PlayToTheEnd(ui, "Interrogate");
				Assert.True(prisoner.character.Get(Facts.interrogated));
			});
		}

		// The console's patrol (Encounter.GenerateEncounter) of a random lair's race approaches with that race's battle plan
		// (its family and a terrain) and its choices; run from, with the dice forced from the console, it is left behind.
		// It comes until every race with lairs in the world has come.
		[Fact]
		public void TheConsolesPatrolOfEachRaceApproachesAndIsRunFrom()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				EncounterManagerUI ui = HUDController.Instance.encounterManagerUI;
				HashSet<string> races = game.world.lairs.Select(l => l.race.namePlural).ToHashSet();
				QuantumConsoleProcessor.InvokeCommand("Game.ForceDiceValue 20");
				try
				{
					for (int i = 0; i < 60 && races.Any(); i++)
					{
						QuantumConsoleProcessor.InvokeCommand("Encounter.GenerateEncounter");
						await GameHarness.Frames(2);
						EncounterPatrol patrol = Assert.IsType<EncounterPatrol>(ui.CurrentEncounter);
						string race = patrol.titleText[..patrol.titleText.IndexOf(" Approach")].ToLower();
						races.Remove(race);
						BattlePlan plan = GameHarness.Get<BattlePlan>(patrol, "battlePlan");
						Assert.Equal("family_" + race, plan.family.guid);
						Assert.NotNull(plan.terrain);
						Assert.Equal(new[] { "Fight", "Run", "Stealth" }, EncounterMenu.menuItems.Select(o => o.title).ToArray());
						await PlayToTheEnd(ui, "Run", "Leave");
					}
					Assert.Empty(races);
				}
				finally { QuantumConsoleProcessor.InvokeCommand("Game.DisableForcedDiceValue"); }
			});
		}

		// Fishing where the world has fish: walked over the hex map to the nearest bog (land whose base feature stocks
		// fisheries when the hex, seen from the map, rolls its resources; any encounter on the way run from), its hex menu's
		// Explore makes the fish known, and its Fish menu, with two fishing poles and a fisher's skills from the console's
		// inventory and stat lines (bog fish are beyond a beginner's Fishing, which offers them, and Survival, which lands
		// them), casts for one of them: on a natural 1 the first pole (a plain one, as the console's seed rolls it) breaks and
		// the text names it; with the other pole, the catch is kept. The dice are forced from the console.
		[Fact]
		public void FishingWhereTheWorldHasFish()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Player p = game.player;
				Location shore = game.world.locations.Where(l => l.ParentLocation == null && l.baseEnvironment == BaseEnvironments.Bog && !l.isTown && l.GetRuinsAtLocation() == null)
					.OrderBy(l => l.DistanceTo(p.currentLocation)).First();
				QuantumConsoleProcessor.InvokeCommand("Game.ForceDiceValue 20");
				QuantumConsoleProcessor.InvokeCommand("System.SetRandomSeed plain");
				QuantumConsoleProcessor.InvokeCommand("Player.Inventory.AddItemByTypeName FishingPole 2");
				QuantumConsoleProcessor.InvokeCommand("Player.Stat.Set Fishing 100");
				QuantumConsoleProcessor.InvokeCommand("Player.Stat.Set Survival 100");
				try
				{
					await WalkToAndOpenTheHexMenu(game, shore);
					EncounterManagerUI ui = HUDController.Instance.encounterManagerUI; // a battle on the way loads a new HUD
					await Choose("Explore");
					string fish = shore.resources.OfType<Fishery>().First(f => f.creates.knownSkillRequired <= shore.ExploredAmount).creates.GetName();
					foreach (int die in new[] { 1, 20 })
					{
						QuantumConsoleProcessor.InvokeCommand("Game.ForceDiceValue " + die);
						await Choose("Fish");
						await Choose(fish);
						await PlayToTheEnd(ui);
						if (die == 1)
							Assert.Contains("\nAnd your Fishing Pole broke!\n", GameHarness.Get<TMPro.TextMeshProUGUI>(ui, "encounterDescription").text);
					}
					Assert.Contains(p.inventory.GetAllItemsSelf(), i => i is Fish);
				}
				finally { QuantumConsoleProcessor.InvokeCommand("Game.DisableForcedDiceValue"); }
			});
		}

		// A trap where the world has them, in the nearest lair's dungeon, found by its hex's Explore with no error (the hex
		// menu's row for the lair builds the dungeon) and entered from that row (Location.VisitLair): the console's trap
		// (Dungeon.SpringTrap) goes off, the player dodges it (the dice forced from the console) and leaves it behind.
		[Fact]
		public void ATrapInALairsDungeonIsDodged()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Lair lair = game.world.lairs.OrderBy(l => l.DistanceTo(game.player.currentLocation)).First();
				QuantumConsoleProcessor.InvokeCommand("Game.ForceDiceValue 20");
				try
				{
					await WalkToAndOpenTheHexMenu(game, lair.ParentLocation);
					EncounterManagerUI ui = HUDController.Instance.encounterManagerUI; // a battle on the way loads a new HUD
					await Choose("Explore");
					Assert.Empty(GameHarness.Errors);
					await Choose(lair.dungeon.name);
					await GameHarness.Until(() => HUDController.Instance.currentScene is SceneDungeon && LoadingScreenManager.Instance.LoadingProgress >= 1, 30);
					QuantumConsoleProcessor.InvokeCommand("Dungeon.SpringTrap Undetected Mechanical DartTrap");
					await GameHarness.Frames(2);
					Assert.IsType<EncounterTrap>(ui.CurrentEncounter);
					Assert.EndsWith(" Trapped!", GameHarness.Get<TMPro.TextMeshProUGUI>(ui, "titleText").text);
					float hp = game.player.HP;
					await PlayToTheEnd(ui, "Dodge", "Leave");
					Assert.Equal(hp, game.player.HP);
				}
				finally { QuantumConsoleProcessor.InvokeCommand("Game.DisableForcedDiceValue"); }
			});
		}

		// Walks over the hex map hex by hex (any encounter on the way run from), then opens the menu of the hex reached.
		internal static async Task WalkToAndOpenTheHexMenu(Game game, Location hex)
		{
			for (int i = 0; i < 40 && !game.player.currentLocation.IsSameHex(hex); i++)
			{
				game.GUIMoveToLocation(hex);
				await GameHarness.Until(() => !game.traveling && !game.areMapInstancesMoving);
				await GameHarness.Frames(2);
				// read afresh each step, as the game does: a battle on the way loads a new HUD; a failed Run leaves only Fight
				if (await PlayToTheEnd(HUDController.Instance.encounterManagerUI, "Run", "Leave")) await CharacterTests.RunFromTheBattle();
			}
			HUDController.Instance.ChangeSceneSetup(SceneSetup.HexExploration); // a click on the hex the player is on
			await GameHarness.Until(() => !game.traveling && LoadingScreenManager.Instance.LoadingProgress >= 1);
		}

		// Clicks the (active) row of the side menu (or its sub-menu), through MenuManager's click as the player's does, and clicks
		// away the event cards that follow.
		private static async Task Choose(string title)
		{
			MenuManager menu = HUDController.Instance.menuManager;
			MenuSelection Row() => menu.selectionList.Concat(menu.subSelectionList).FirstOrDefault(r => r && (r.nameText.text == title || r.nameText.text.EndsWith(". " + title)));
			MenuSelection row = null;
			for (int frame = 0; frame < 60 && (row = Row()) == null; frame++) await GameHarness.Frames(1); // the rows are drawn with the HUD's next update
			Assert.True(row != null && GameHarness.Get<bool>(row, "interactable"), $"No active '{title}' among: {string.Join(" | ", menu.selectionList.Concat(menu.subSelectionList).Where(r => r).Select(r => r.nameText.text))}");
			row.Submit();
			for (int frame = 0; frame < 20; frame++)
			{
				await GameHarness.Frames(1);
				if (EventCardManager.IsCardActive && !GameHarness.Get<bool>(EventCardManager.Instance, "isCardAnimating"))
					EventCardManager.Instance.cardGameObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			}
		}

		// Chooses the named option of each card (else the first one), and clicks each event card away, until the encounter
		// closes. A skill check's card with real dice is not clicked: it closes itself once the thrown die rests. Tells whether
		// Fight was chosen (its battle then follows).
		internal static async Task<bool> PlayToTheEnd(EncounterManagerUI ui, params string[] choices)
		{
			bool fought = false;
			for (int card = 0; ui.CurrentEncounter != null; card++)
			{
				bool Ready() => EventCardManager.IsCardActive ? !GameHarness.Get<bool>(EventCardManager.Instance, "isCardAnimating")
					&& GameHarness.Get<EventCardData>(EventCardManager.Instance, "currentEventCardData")?.eventCardAction != EventCardAction.RollDice
					: ui.encounterMenu.selectionList.Any();
				for (int frame = 0; frame < 300 && !Ready(); frame++) await GameHarness.Frames(1);
				Assert.True(card < 10 && Ready(), $"{ui.CurrentEncounter} stuck at {GameHarness.Get<TMPro.TextMeshProUGUI>(ui, "encounterDescription").text} ({string.Join(" | ", EncounterMenu.menuItems.Select(o => o.title))})");
				if (EventCardManager.IsCardActive) EventCardManager.Instance.cardGameObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
				else
				{
					MenuSelection row = ui.encounterMenu.selectionList.FirstOrDefault(o => choices.Any(c => o.nameText.text.EndsWith(". " + c))) ?? ui.encounterMenu.selectionList.First();
					fought |= row.nameText.text.EndsWith(". Fight");
					row.Submit();
				}
				await GameHarness.Frames(2);
			}
			return fought;
		}

		[Fact]
		public void LettersArriveAsTimePassesAndOpenFromTheirNotification()
		{
			GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Game game = Game.Instance;
				Character friend = game.player.Hometown.Innkeeper;
				// A good friend (as many days of talk make one) writes now and then as the hours pass.
				friend.Meet(game.player);
				game.player.relationships[friend].strength = Relationship.GoodFriend;
				for (int hour = 0; hour < 200 && !game.notifications.Any(n => n.notificationCategory == NotificationCategory.Mail); hour++)
					game.PassHours(1);
				Notification mail = game.notifications.First(n => n.notificationCategory == NotificationCategory.Mail);
				Assert.Contains(friend.FirstName, mail.GetToolTipText());
				await GameHarness.Frames(2);

				// Clicked, the notification opens the letter; closed, the letter is kept.
				WindowLetter window = await OpenFromNotification(mail);
				Assert.Equal("From " + friend.FirstName, GameHarness.Get<TMPro.TMP_Text>(window, "title").text);
				GameHarness.Get<UnityEngine.UI.Button>(window, "closeButton").onClick.Invoke();
				await GameHarness.Frames(2);
				Assert.Contains(game.player.inventory.GetAllItemsSelf(), i => i is Letter);
				Assert.DoesNotContain(mail, game.notifications);
				int mails = game.notifications.Count;

				// A gift letter (a friend's monthly gift from their work): its gift goes to the inventory when it is opened.
				game.player.GetLetterGiftFrom(friend);
				Assert.Equal(mails + 1, game.notifications.Count);
				Notification gift = game.notifications.Last();
				int items = game.player.inventory.GetAllItemsSelf().Count;
				window = await OpenFromNotification(gift);
				Assert.Equal($"{friend.FullName} has sent you a gift.", GameHarness.Get<TMPro.TMP_Text>(window, "title").text);
				Assert.EndsWith(friend.FullName, GameHarness.Get<TMPro.TMP_Text>(window, "text").text);
				Assert.Equal(items + 1, game.player.inventory.GetAllItemsSelf().Count);
			});
		}

		[Fact]
		public void TutorialCardsShowAndAdvanceOnClick()
		{
			GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Game game = Game.Instance;
				TutorialManager tutorials = UnityEngine.Object.FindObjectOfType<TutorialManager>();
				var card = tutorials.cardGameObject.GetComponent<UnityEngine.UI.Button>();
				// Tutorials on, as the settings window's toggle leaves them by default; the autosave off, since no tutorial
				// shows while a save is loading (Game.CheckTutorial).
				SettingsFile settings = ApplicationMaster.Instance.Settings;
				(settings.showTutorials, bool autosave, settings.autosave) = (true, settings.autosave, false);
				// Entering the hometown shows the towns' tutorial, card by card (Sequencer.Process runs in the HUD's update).
				await TravelTo(game.player.Hometown);
				Assert.Equal("1/3 Towns", tutorials.title.text);
				Assert.True(tutorials.interactionBlockerImage.enabled);
				card.onClick.Invoke();
				await GameHarness.Frames(3);
				Assert.Equal("2/3 Towns", tutorials.title.text);

				// Seen, it does not come again; the console runs it on demand, and after a reset it comes again.
				QuantumConsoleProcessor.InvokeCommand("Tutorial.RunTutorial AutoEat");
				await GameHarness.Frames(3);
				Assert.Equal("2/3 Towns", tutorials.title.text);
				while (tutorials.title.text != "Auto Eating")
				{
					card.onClick.Invoke();
					await GameHarness.Frames(3);
				}
				card.onClick.Invoke();
				await GameHarness.Frames(3);
				Assert.False(tutorials.interactionBlockerImage.enabled);
				QuantumConsoleProcessor.InvokeCommand("Tutorial.ResetAll");
				Assert.Empty(game.tutorialsSeen);
				settings.autosave = autosave;
			});
		}

		private static async Task<WindowLetter> OpenFromNotification(Notification notification)
		{
			await GameHarness.Frames(2);
			NotificationUI shown = UnityEngine.Object.FindObjectsOfType<NotificationUI>().Single(n => GameHarness.Get<Notification>(n, "notification") == notification);
			shown.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
			await GameHarness.Frames(2);
			return UnityEngine.Object.FindObjectOfType<WindowLetter>();
		}

		// The conversation window's offered prompts, as its buttons read.
		private static List<PlayerConversationOptionUI> Options() =>
			WindowConversation.instance.playerOptionsList.GetComponentsInChildren<PlayerConversationOptionUI>(true).ToList();

		private static string Prompt(PlayerConversationOptionUI option) => option.promptText.Substring(option.promptText.IndexOf(". ") + 2);

		private static string Said() =>
			WindowConversation.instance.primaryTextAnimator.GetComponentInChildren<TMPro.TMP_Text>(true).text;

		private static string Shown(string panel, string tag) =>
			WindowConversation.instance.gameObject.GetChildByCustomTag(panel).GetChildByCustomTag<TMPro.TMP_Text>(tag).text;

		// Clicks the offered prompt that starts with the text, and lets the frame end (the old buttons go).
		internal static async Task Click(string text)
		{
			PlayerConversationOptionUI option = Options().FirstOrDefault(o => Prompt(o).StartsWith(text));
			Assert.True(option != null, $"No prompt '{text}' among: {string.Join(" | ", Options().Select(o => o.promptText))}");
			option.button.onClick.Invoke();
			await GameHarness.Frames(2);
		}

		// Travels as a click on the place does, and waits for the scene of the place.
		internal static async Task TravelTo(Location place)
		{
			Game.Instance.TravelTo(place);
			await GameHarness.Until(() => Game.Instance.player.currentLocation == place && !Game.Instance.traveling);
			await GameHarness.Frames(2);
		}

		// The People menu's choice of a person (PeopleList.PersonSelect, the handler of its sub-menu item).
		internal static async Task PersonSelect(Character person)
		{
			typeof(PeopleList).GetMethod("PersonSelect", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { person });
			await GameHarness.Frames(2);
		}
	}
}
