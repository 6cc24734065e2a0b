// Character creation, the character sheet's tabs, rivals, the character editor and the slider.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage;
using Archmage.UI;
using Archmage.UI.CharacterCreation;
using Defiance;
using QFSW.QC;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Archmage.Tests
{
	public class CharacterTests
	{
		// A new game as the shipped settings make it (not in developer mode): the world summary waits for its Continue, which
		// runs character creation in the encounter window, here on the quick path (the choose-world window's Quick toggle):
		// the baby's sex, its names (typed; left blank, the code refuses them for "Nameless Nobody"), and a starting bundle, whose
		// tooltip (on hover) names its school upgrades, each school once. Its end shows the summary window with the bundle's
		// rewards (its upgrades among them), the teacher and the three classmates, and starts the tower quest, which the
		// character sheet's quest tab lists once the summary is closed.
		[Theory]
		[InlineData("Boy!", "Tobin", "Marsh", "Tobin Marsh", true, "Hermit", 240,
			"Ice Resistance +4, Storm Resistance +8, Arcane Study +4, Ice Study +4, Storm Study +4")]
		[InlineData("Girl!", "", "", "Nameless Nobody", false, "Arcanist", 200,
			"Arcane Resistance +4, Fire Resistance +8, Arcane Study +4, Fire Study +4, Earth Study +4")]
		public void CharacterCreationEndsInItsSummaryAndTheTowerQuest(string sex, string first, string last, string name, bool male, string bundle, int gold, string upgrades)
		{
			OnTheQuickPath(async game =>
			{
				Player player = game.player;
				int goldBefore = player.inventory.Gold;
				Assert.True(game.characterCreation && HUDController.Instance.worldGenSummaryScreen.gameObject.activeSelf);
				Assert.False(TowerQuestSystem.HasStartedTowerQuest());
				EncounterManagerUI ui = HUDController.Instance.encounterManagerUI;
				await CreateCharacter(sex, first, last);
				var tips = new List<string>();
				Action<ToolTipData> shown = t => tips.Add(t.content);
				Messenger<ToolTipData>.AddListener(Events.ShowTooltip, shown);
				(await Option(ui, bundle)).OnSelect(null);
				Messenger<ToolTipData>.RemoveListener(Events.ShowTooltip, shown);
				Assert.Contains($"Upgrades: {upgrades}\n", Assert.Single(tips));
				await Choose(ui, bundle);
				Assert.Null(ui.CurrentEncounter);
				Assert.False(game.characterCreation);
				Assert.Equal((name, male), (player.FullName, player.FactGender));
				Assert.Equal(goldBefore + gold, player.inventory.Gold);
				var summary = Object.FindObjectOfType<CharacterCreationSummaryWindow>();
				Assert.Equal("Your Youth Draws to a Close", GameHarness.Get<TMP_Text>(summary, "titleText").text);
				var rewards = GameHarness.Get<UnityEngine.Transform>(summary, "rewardsContainer").GetComponentsInChildren<BaseUIElement>().Select(r => r.gameObject.GetChildByCustomTag<TMP_Text>("Label").text).ToList();
				Quest creation = game.characterCreationQuest;
				var classmates = new[] { "student1", "student2", "student3" }.Select(s => creation.GetVariable<Character>(s)).ToList();
				Assert.Contains($"{gold:N0} {Tag.IconGold()}", rewards);
				Assert.All(upgrades.Split(", "), u => Assert.Contains(rewards, r => r.StartsWith(u[..u.IndexOf('+')])));
				Assert.All(classmates, c => Assert.Contains(rewards, r => r.StartsWith($"<b>{c.FullName}</b>: ")));
				Assert.Equal(4, rewards.Count(r => r.StartsWith("<b>")));
				Assert.Contains(player.brain.memories[MemoryType.CCRival].Single().whoBy, classmates);
				Assert.All(classmates, c => Assert.Equal(JobType.HouseMage, c.Job.JobType));

				GameHarness.Get<Button>(summary, "closeButton").onClick.Invoke();
				await GameHarness.Frames(2);
				Assert.Null(Object.FindObjectOfType<CharacterCreationSummaryWindow>());
				Assert.True(TowerQuestSystem.HasStartedTowerQuest());
				if (CharacterSheet.IsOpen()) HUDController.Instance.GetChildByCustomTag<Button>("ButtonCharacterSheet").onClick.Invoke();
				HUDController.Instance.ToggleTabQuest();
				await GameHarness.Frames(2);
				Quest tower = Assert.Single(Object.FindObjectOfType<CharacterSheet>().questList).quest;
				Assert.Contains("towerquest", tower.tags);
				HUDController.Instance.ToggleTabQuest();
			});
		}

		// The default (long) path from the world summary's Continue: a mentor, then the school years' encounters (each closed by
		// Continue), each season spent training (BODY), and the ending that those totals pick, whose road takes a bundle. Its
		// end shows the summary window with the teacher and the three classmates, and starts the tower quest.
		[Fact]
		public void TheLongCharacterCreationGoesThroughTheSchoolYearsToItsSummary()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Player player = game.player;
				EncounterManagerUI ui = HUDController.Instance.encounterManagerUI;
				int goldBefore = player.inventory.Gold;
				const string train = "Train hard in the yard", go = "Continue";
				await CreateCharacter("Girl!", "Ada", "Fenn", "Village Children - Random interests, dislikes, and skills.", "Choose Village Children",
					go, go, train, go, train, go, go, train, go, train, go, go, train, go, train, go);
				Assert.Equal("Barely Passed", ui.CurrentEncounter.titleText);
				await Choose(ui, "Take the road north");
				await Choose(ui, go);
				Assert.Null(ui.CurrentEncounter);
				Assert.DoesNotContain(GameHarness.Errors, e => e.StartsWith("Tried to queue an encounter"));

				Quest creation = game.characterCreationQuest;
				var summary = Object.FindObjectOfType<CharacterCreationSummaryWindow>();
				var rewards = GameHarness.Get<UnityEngine.Transform>(summary, "rewardsContainer").GetComponentsInChildren<BaseUIElement>().Select(r => r.gameObject.GetChildByCustomTag<TMP_Text>("Label").text).ToList();
				var people = new[] { "teacher", "student1", "student2", "student3" }.Select(s => creation.GetVariable<Character>(s)).ToList();
				Assert.All(people, c => Assert.Contains(rewards, r => r.StartsWith($"<b>{c.FullName}</b>: ")));
				Assert.Contains(rewards, r => r.EndsWith($" {Tag.IconGold()}"));
				Assert.True(player.inventory.Gold > goldBefore);
				Assert.Equal(people[0], player.brain.memories[MemoryType.CCTeacher].Single().whoBy);
				Assert.Contains(player.brain.memories[MemoryType.CCRival].Single().whoBy, people.Skip(1));

				GameHarness.Get<Button>(summary, "closeButton").onClick.Invoke();
				await GameHarness.Frames(2);
				Assert.True(TowerQuestSystem.HasStartedTowerQuest());
			});
		}

		// The character sheet of a new character (made on the quick path): opened from the HUD, each tab shows the player's own
		// things: the core tab the name, the magic tab the schools' spells not yet learned, the relationships tab the people
		// the player knows (the teacher and the classmates; a classmate's job bar shows the job's tooltip on hover, and the
		// classmate's portrait, clicked, shows the classmate's people, which the sort button sorts by strength too), the legacy
		// tab the great people's and the player's legacies.
		[Fact]
		public void TheCharacterSheetsTabsShowThePlayersOwnThings()
		{
			OnTheQuickPath(async game =>
			{
				Player player = game.player;
				await CreateCharacter("Girl!", "Wren", "Hollow", "Pilgrim");
				GameHarness.Get<Button>(Object.FindObjectOfType<CharacterCreationSummaryWindow>(), "closeButton").onClick.Invoke();
				if (CharacterSheet.IsOpen()) HUDController.Instance.GetChildByCustomTag<Button>("ButtonCharacterSheet").onClick.Invoke();
				HUDController.Instance.GetChildByCustomTag<Button>("ButtonCharacterSheet").onClick.Invoke();
				HUDController.Instance.SetTabCore();
				await GameHarness.Frames(2);
				CharacterSheet sheet = Object.FindObjectOfType<CharacterSheet>();
				Assert.Equal("Wren Hollow", GameHarness.Get<TMP_Text>(sheet, "playerName").text);

				HUDController.Instance.ToggleTabMagic();
				await GameHarness.Frames(2);
				var unlocked = Spells.GetPlayerMagicProgressionManager().unlockedSpellsGuids;
				int toLearn = MagicProgressionConfig.Config.levelRestrictedSpells.Count(b => !b.unlockSpells.Any(s => unlocked.Contains(s.spellGuid)));
				Assert.True(toLearn > 0);
				Assert.Equal(toLearn, sheet.GetComponentsInChildren<LockedSpell>().Length);

				HUDController.Instance.ToggleTabRelationship();
				await GameHarness.Frames(2);
				var tab = GameHarness.Get<Archmage.RelationshipsTab.WindowRelationshipsTab>(sheet, "relationshipsTab");
				var rows = tab.GetComponentsInChildren<Archmage.RelationshipsTab.RelationshipCharacterContainer>().Select(r => r.characterPortrait.character).ToList();
				Assert.Equal(player, rows[0]);
				Assert.Equal(player.relationships.Keys.ToHashSet(), rows.Skip(1).ToHashSet());
				Quest creation = game.characterCreationQuest;
				Assert.All(new[] { "student1", "student2", "student3" }, s => Assert.Contains(creation.GetVariable<Character>(s), rows));
				// A classmate's job bar, hovered, shows the job's tooltip (a house mage's job has tiers).
				Character classmate = creation.GetVariable<Character>("student1");
				var row = tab.GetComponentsInChildren<Archmage.RelationshipsTab.RelationshipCharacterContainer>().First(r => r.characterPortrait.character == classmate);
				JobBar bar = GameHarness.Get<JobBar>(row, "jobBar");
				bar.OnPointerEnter(new PointerEventData(EventSystem.current));
				var tooltip = Object.FindObjectOfType<Archmage.JobTooltip.TooltipJob>();
				Assert.Equal(classmate.Job.Name.ToTitleCase(), GameHarness.Get<TMP_Text>(tooltip, "tmpTextTitle").text);
				bar.OnPointerExit(new PointerEventData(EventSystem.current));
				await GameHarness.Frames(1);
				Assert.Null(Object.FindObjectOfType<Archmage.JobTooltip.TooltipJob>());
				// Someone the classmate has just met one-sidedly (an interaction with a stranger whose job gives no gifts, who does not know the classmate
				// back), then the classmate's portrait, clicked: the tab shows the classmate's people, and the sort button, clicked
				// on past the name sorts, orders them by the strength their bars show (none for the stranger).
				Character stranger = Archmage.NPCs.Characters.GetAllCharacters().First(c => c != player && !classmate.Knows(c)
					&& (c.Job?.GetCurrentSkillTierData()?.availableItemGifts?.Length ?? 0) == 0);
				classmate.Interact(MemoryType.Social, "Heard a joke", stranger, 30);
				row.characterPortrait.portraitImage.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
				Button sort = GameHarness.Get<Button>(tab, "buttonSort");
				sort.onClick.Invoke();
				foreach (bool descending in new[] { false, true })
				{
					sort.onClick.Invoke();
					var shown = tab.GetComponentsInChildren<Archmage.RelationshipsTab.RelationshipCharacterContainer>().Skip(1).ToList();
					Assert.Contains(shown, r => r.characterPortrait.character == stranger && r.cachedRelationship == null);
					var strengths = shown.Select(r => r.cachedRelationship?.strength ?? 0).ToList();
					Assert.Equal(descending ? strengths.OrderByDescending(s => s) : strengths.OrderBy(s => s), strengths);
				}

				HUDController.Instance.ToggleTabLegacy();
				await GameHarness.Frames(2);
				var legacy = GameHarness.Get<WindowLegacyPanel>(sheet, "legacyTab");
				Assert.Equal(Archmage.Legacy.GreatPersonLegacyManager.GetGreatPersonLegacies().Count, legacy.GetComponentsInChildren<UIGreatPersonLegacyRow>().Length);
				Assert.Equal("Wren Hollow", GameHarness.Get<TMP_Text>(Assert.Single(legacy.GetComponentsInChildren<UIPlayerAllTimeLegacyRow>()), "textCharacterName").text);
				HUDController.Instance.ToggleTabLegacy();
				Assert.False(CharacterSheet.IsOpen());
			});
		}

		// The character sheet opened from the HUD: its Followers tab button, clicked, shows the followers' panel.
		[Fact]
		public void TheCharacterSheetsFollowersButtonShowsItsTab()
		{
			GameHarness.StartNewGame();
			bool shown = GameHarness.Run(async () =>
			{
				if (CharacterSheet.IsOpen()) HUDController.Instance.GetChildByCustomTag<Button>("ButtonCharacterSheet").onClick.Invoke();
				HUDController.Instance.GetChildByCustomTag<Button>("ButtonCharacterSheet").onClick.Invoke();
				await GameHarness.Frames(2);
				CharacterSheet sheet = Object.FindObjectOfType<CharacterSheet>();
				sheet.gameObject.GetChildByCustomTag<Button>("ButtonTabFollowers").onClick.Invoke();
				await GameHarness.Frames(2);
				return sheet.FollowersGo.activeSelf;
			});
			Assert.True(shown);
		}

		// A character made on the quick path knows spells (a Hermit's Ice study unlocks Freeze and Frost Bolt): on the magic tab
		// (the HUD's character sheet button, then the tab's button) a spell's button, hovered, shows the spell's tooltip, and in a
		// battle begun from the console the HUD's buttons of the character's buffs (a school upgrade, and an injury from the
		// console) their own, with no error logged by the hovers.
		[Fact]
		public void ALearnedSpellsAndABuffsButtonsShowTheirTooltips()
		{
			OnTheQuickPath(async game =>
			{
				await CreateCharacter("Boy!", "Tobin", "Marsh", "Hermit");
				GameHarness.Get<Button>(Object.FindObjectOfType<CharacterCreationSummaryWindow>(), "closeButton").onClick.Invoke();
				if (CharacterSheet.IsOpen()) HUDController.Instance.GetChildByCustomTag<Button>("ButtonCharacterSheet").onClick.Invoke();
				HUDController.Instance.GetChildByCustomTag<Button>("ButtonCharacterSheet").onClick.Invoke();
				await GameHarness.Frames(2);
				Object.FindObjectOfType<CharacterSheet>().gameObject.GetChildByCustomTag<Button>("ButtonTabMagic").onClick.Invoke();
				await GameHarness.Frames(2);
				int errors = GameHarness.Errors.Count;
				async Task<List<string>> Hover(BaseUIElement button)
				{
					button.OnPointerEnter(new PointerEventData(EventSystem.current));
					await GameHarness.Frames(2);
					var text = Object.FindObjectsOfType<TooltipBase>().SelectMany(t => t.GetComponentsInChildren<TMP_Text>()).Select(t => t.text).ToList();
					button.OnPointerExit(new PointerEventData(EventSystem.current));
					await GameHarness.Frames(1);
					return text;
				}
				var spell = Object.FindObjectsOfType<Combat.UnlockedSpellButton>().Single(b => GameHarness.Get<TMP_Text>(b, "spellNameText").text == "Frost Bolt");
				Assert.Equal(new List<string> { "Deals ice damage." }, await Hover(spell));
				HUDController.Instance.GetChildByCustomTag<Button>("ButtonCharacterSheet").onClick.Invoke();
				QuantumConsoleProcessor.InvokeCommand("Player.Injure");
				QuantumConsoleProcessor.InvokeCommand("Combat.SpawnBattle Wolf easy default");
				await GameHarness.Until(() => Combat.SceneCombat.battle?.turnsTaken == 1 && Object.FindObjectsOfType<ActiveBuffButton>().Any());
				var buff = Object.FindObjectsOfType<ActiveBuffButton>().Single(b => b.buff.template?.Id == "IceUpgrade_IceResistance");
				Assert.Equal(new List<string> { "You shrug off ice magic more easily." }, await Hover(buff));
				var injury = Object.FindObjectsOfType<ActiveBuffButton>().Single(b => b.buff.template?.Id == "MinorInjury");
				Assert.Equal(new List<string> { "A bruise and a few scrapes. They will heal in time." }, await Hover(injury));
				Assert.Empty(GameHarness.Errors.Skip(errors));
			});
		}

		// A rival made in play: the tower quest, started as character creation ends, has the player take on the creation's
		// rival (its prompt to the quest giver starts the rival's battle, run from with the dice forced from the console);
		// then a month passed from the pass-time panel: the rivals' legacies update and the HUD's popup ranks the rival and the
		// player; its button opens the legacy tab, whose rivals tab ranks them.
		[Fact]
		public void AMonthPassedShowsTheRivalsPopupAndItsLegacyTab()
		{
			OnTheQuickPath(async game =>
			{
				await CreateCharacter("Girl!", "Wren", "Hollow", "Pilgrim");
				GameHarness.Get<Button>(Object.FindObjectOfType<CharacterCreationSummaryWindow>(), "closeButton").onClick.Invoke();
				Character rival = game.player.GetRival(), giver = QuestSystem.Instance.activeQuests.Single(q => q.guid == QuestSystem.MabrensTowerGuid).GetVariable<Character>("Quest Giver");
				await PeopleTests.TravelTo(giver.Job.workplace);
				await PeopleTests.PersonSelect(giver);
				await PeopleTests.Click("I am ready to take the tower from my rival.");
				await RunFromTheBattle();
				Object.FindObjectOfType<PassTimeHelper>(true).PassTime(744);
				await GameHarness.Frames(2);
				var popup = Object.FindObjectOfType<WindowLegacyNotificationPopup>();
				string[] Ranked(UnityEngine.Component window) => window.GetComponentsInChildren<UIRivalLegacyRow>().Select(r => GameHarness.Get<TMP_Text>(r, "textCharacterName").text).OrderBy(n => n).ToArray();
				string[] both = new[] { rival.FullName, game.player.FullName }.OrderBy(n => n).ToArray();
				Assert.Equal(both, Ranked(popup));

				if (CharacterSheet.IsOpen()) HUDController.Instance.GetChildByCustomTag<Button>("ButtonCharacterSheet").onClick.Invoke();
				GameHarness.Get<Button>(popup, "buttonOpenAllTime").onClick.Invoke();
				await GameHarness.Frames(2);
				Assert.Null(Object.FindObjectOfType<WindowLegacyNotificationPopup>());
				var legacy = GameHarness.Get<WindowLegacyPanel>(Object.FindObjectOfType<CharacterSheet>(), "legacyTab");
				Button rivals = GameHarness.Get<Button>(legacy, "buttonRivalTab");
				Assert.True(rivals.gameObject.activeSelf);
				rivals.onClick.Invoke();
				Assert.Equal(both, Ranked(legacy));
				HUDController.Instance.ToggleTabLegacy();
			});
		}

		// The choose-world window's Disable rivals toggle set (with the quick path): the game begun under it plays the tower
		// quest, the rival's battle won and the giver's second prompt completing it, with no error, and keeps no rival legacy.
		[Fact]
		public void AGameBegunWithRivalsDisabledKeepsNoRivalLegacies()
		{
			Assert.True(SetToggle<DisableRivalsToggle>(true).disableRivals);
			try
			{
				OnTheQuickPath(async game =>
				{
					var (_, giver, errors) = await WinTheRivalsBattle(game);
					await Row(o => o.payload == giver.Job.workplace);
					await PeopleTests.Click("My rival is beaten.");
					Assert.True(QuestSystem.Instance.IsQuestComplete(QuestSystem.MabrensTowerGuid));
					Assert.Empty(GameHarness.Errors.Skip(errors));
					Assert.Empty(Legacy.RivalLegacyManager.GetAllRivalLegacies());
					Assert.Null(Object.FindObjectOfType<WindowLegacyNotificationPopup>());
				});
			}
			finally { Assert.False(SetToggle<DisableRivalsToggle>(false).disableRivals); }
		}

		// The rival's battle, started by the tower quest's prompt, won with the player's weapon: the legacy records the rival's
		// defeat; back in the giver's town (the battle left her building first), her building's row brings her, whose first
		// prompt is no longer offered and whose second completes the quest (the rivals popup, opened by the win, lists rows);
		// the conversation's Leave and the town's Leave row reach the hex, and the tower the quest gives there is entered from
		// the hex's menu.
		[Fact]
		public void TheRivalsBattleWonCompletesTheTowerQuestWhoseTowerIsEnteredFromItsHex()
		{
			OnTheQuickPath(async game =>
			{
				var (rival, giver, _) = await WinTheRivalsBattle(game);
				Assert.Contains(Legacy.PlayerLegacyExtensions.GetLegacyActivities(Legacy.LegacyManager.GetPlayerLegacy()), a => a.legacyActivityTemplateId == "DefeatRivalInDuel" && a.values.Single() == rival.characterId);

				// Her building's row: she, its owner, answers.
				Assert.Same(giver.Hometown, game.player.currentLocation);
				await Row(o => o.payload == giver.Job.workplace);
				Assert.DoesNotContain(WindowConversation.instance.playerOptionsList.GetComponentsInChildren<PlayerConversationOptionUI>(true), o => o.promptText.Contains("I am ready to take the tower"));
				await PeopleTests.Click("My rival is beaten.");
				Assert.True(QuestSystem.Instance.IsQuestComplete(QuestSystem.MabrensTowerGuid));
				Assert.NotEmpty(Object.FindObjectOfType<WindowLegacyNotificationPopup>().GetComponentsInChildren<UIRivalLegacyRow>());
				await PeopleTests.Click("Leave");
				await GameHarness.Until(() => game.player.currentLocation == giver.Hometown && !game.traveling);
				await Row(o => o.title == Tag.Highlight("Leave"));
				Assert.Same(giver.Hometown.ParentLocation, game.player.currentLocation);
				await Row(o => o.title == "Tower");
				await GameHarness.Until(() => HUDController.Instance.currentScene is SceneChunkyMageTower && LoadingScreenManager.Instance.LoadingProgress >= 1);
				Assert.Equal((giver.Hometown.x, giver.Hometown.y), (SceneChunkyMageTower.MageTower.X, SceneChunkyMageTower.MageTower.Y));
			});
		}

		// The character editor from the HUD, for the player and for an NPC: the names typed, the portrait picked in the file
		// picker (its default: the generated portrait), and Save renames the character.
		[Fact]
		public void TheCharacterEditorRenamesThePlayerAndAnNpc()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				foreach (Character character in new Character[] { game.player, game.player.Hometown.Innkeeper })
				{
					HUDController.Instance.OpenWindowCharacterEditor(character);
					await GameHarness.Frames(2);
					WindowCharacterEditor editor = Object.FindObjectsOfType<WindowCharacterEditor>().Single(e => e.gameObject.activeSelf);
					Assert.Equal(character.FirstName, GameHarness.Get<TMP_InputField>(editor, "inputFirstName").text);
					GameHarness.Get<TMP_InputField>(editor, "inputFirstName").text = "Ansel";
					GameHarness.Get<TMP_InputField>(editor, "inputLastName").text = "Brook";
					GameHarness.Get<Button>(editor, "buttonPortraitPanel").onClick.Invoke();
					await GameHarness.Frames(2);
					var picker = Object.FindObjectOfType<WindowFileSelector>();
					GameHarness.Get<Button>(Assert.Single(picker.GetComponentsInChildren<InputButtonFile>()), "button").onClick.Invoke();
					await GameHarness.Frames(2);
					Assert.Null(Object.FindObjectOfType<WindowFileSelector>());
					GameHarness.Get<Button>(editor, "buttonSaveChanges").onClick.Invoke();
					Assert.False(editor.gameObject.activeSelf);
					Assert.Equal("Ansel Brook", character.FullName);
					Assert.Null(character.portraitOverride);
				}
			});
		}

		// The HUD's transfer slider, as a gift of gold or a trade asks for it (the StartSliderTransfer broadcast): the amount
		// slid to is handed on when confirmed, and the window closes.
		[Fact]
		public void TheTransferSliderHandsOnTheAmountChosen()
		{
			GameHarness.StartNewGame();
			float chosen = GameHarness.Run(async () =>
			{
				float amount = -1;
				Messenger<string, float, Action<float>>.Broadcast(Events.StartSliderTransfer, "Gold", 50, value => amount = value);
				await GameHarness.Frames(2);
				SliderTransfer slider = Object.FindObjectOfType<SliderTransfer>();
				Assert.Equal("Gold", slider.textTitle.text);
				GameHarness.Get<Slider>(slider, "slider").value = 30;
				Assert.Equal("30", slider.textAmount.text);
				slider.confirmButton.onClick.Invoke();
				await GameHarness.Frames(2);
				Assert.Null(Object.FindObjectOfType<SliderTransfer>());
				return amount;
			});
			Assert.Equal(30, chosen);
		}

		// A character created on the quick path takes the tower quest's first prompt to its giver and wins the rival's battle
		// that it starts. Returns the rival, the giver and the count of errors logged before the prompt.
		private static async Task<(Character rival, Character giver, int errors)> WinTheRivalsBattle(Game game)
		{
			await CreateCharacter("Boy!", "Tobin", "Marsh", "Hermit");
			GameHarness.Get<Button>(Object.FindObjectOfType<CharacterCreationSummaryWindow>(), "closeButton").onClick.Invoke();
			Character rival = game.player.GetRival(), giver = QuestSystem.Instance.activeQuests.Single(q => q.guid == QuestSystem.MabrensTowerGuid).GetVariable<Character>("Quest Giver");
			await PeopleTests.TravelTo(giver.Job.workplace);
			await PeopleTests.PersonSelect(giver);
			int errors = GameHarness.Errors.Count;
			await PeopleTests.Click("I am ready to take the tower from my rival.");
			await WinTheBattle();
			return (rival, giver, errors);
		}

		// Wins the battle that is starting (once it is set up) with the player's weapon; the results closed, the player is back
		// on the map.
		internal static async Task WinTheBattle()
		{
			await GameHarness.Until(() => Game.IsInCombat && Combat.SceneCombat.battle?.Enemies.Count > 0);
			Combat.Battle battle = Combat.SceneCombat.battle;
			while (!battle.IsCombatFinished())
			{
				await BattleAndBelowTests.PlayersTurn();
				if (battle.IsCombatFinished()) break;
				Object.FindObjectOfType<WeaponButton>().OnClickedLeft();
				await GameHarness.Frames(2);
				BattleAndBelowTests.ClickSpot(battle.Enemies.First().GetGridSpot());
				await GameHarness.Frames(2);
			}
			await GameHarness.Until(() => Object.FindObjectOfType<CombatResultsUI>() != null);
			BattleAndBelowTests.CloseResults();
			await BattleAndBelowTests.BackOnTheMap();
			await GameHarness.Until(() => !Game.Instance.traveling);
		}

		// Clicks the side menu's row that matches, and waits for any travel it starts.
		internal static async Task Row(Func<MenuOption, bool> which)
		{
			Object.FindObjectOfType<MenuManager>().OnClick(Menu.menuItems.OfType<MenuOption>().Single(which).id);
			await GameHarness.Until(() => !Game.Instance.traveling);
			await GameHarness.Frames(2);
		}

		// Character creation from the world summary's Continue: the sex, the names typed in the encounter window's fields, then
		// the path's choices (on the quick path a starting bundle, which ends it in the summary window).
		private static async Task CreateCharacter(string sex, string first, string last, params string[] choices)
		{
			HUDController.Instance.worldGenSummaryScreen.gameObject.GetChildByCustomTag<Button>("ContinueButton").onClick.Invoke();
			EncounterManagerUI ui = HUDController.Instance.encounterManagerUI;
			await Choose(ui, sex);
			var names = ui.gameObject.GetChildrenByCustomTag<TMP_InputField>("TextInput", true);
			names[0].text = first;
			names[1].text = last;
			await Choose(ui, "Continue");
			await Choose(ui, "Continue");
			foreach (string choice in choices) await Choose(ui, choice);
		}

		// Runs the job in a new game begun with Quick character creation on: the player switches on the choose-world window's
		// toggle (title screen, New game), which saves the setting to the settings file; it is switched off there again after.
		private static void OnTheQuickPath(Func<Game, Task> job)
		{
			Assert.True(SetQuick(true));
			try
			{
				Game game = GameHarness.StartNewGame();
				GameHarness.Run(() => job(game));
			}
			finally { Assert.False(SetQuick(false)); }
		}

		// The choose-world window's Quick character creation toggle set; returns the setting as the settings file holds it.
		private static bool SetQuick(bool on) => SetToggle<QuickCharacterCreationToggle>(on).quickCharacterCreation;

		// The choose-world window's toggle that the component keeps set; returns the settings file.
		private static SettingsFile SetToggle<T>(bool on) where T : UnityEngine.Component => GameHarness.Run(async () =>
		{
			TitleScreen title = await GameHarness.OpenTitleScreen();
			GameHarness.Call(title, "OnClickNewGame");
			await GameHarness.Frames(1);
			title.GetComponentInChildren<T>().GetComponent<Toggle>().isOn = on;
			return SettingsFile.Load();
		});

		// Chooses the encounter window's option of that title once the window offers it.
		private static async Task Choose(EncounterManagerUI ui, string title)
		{
			(await Option(ui, title)).Submit();
			await GameHarness.Frames(2);
		}

		// The encounter window's option of that title, once the window offers it.
		private static async Task<MenuSelection> Option(EncounterManagerUI ui, string title)
		{
			MenuSelection Find() => ui.encounterMenu.selectionList.FirstOrDefault(o => o.nameText.text.EndsWith(". " + title));
			await GameHarness.Until(() => Find() != null, 10);
			return Find();
		}

		// Runs from the battle on screen (once it is set up: the last battle stays in SceneCombat.battle until the next one
		// replaces it) with its Run button, the Run check's die thrown at the shipped setting; a failed run
		// spends 2 AP: the player runs again while the AP allows it, else passes the turn and runs in the next. Then the
		// results are closed, back on the map.
		internal static async Task RunFromTheBattle()
		{
			bool NoCard()
			{
				if (EventCardManager.IsCardActive && !GameHarness.Get<bool>(EventCardManager.Instance, "isCardAnimating")) EventCardManager.Instance.cardGameObject.GetComponent<Button>().onClick.Invoke();
				return !EventCardManager.IsCardActive;
			}
			for (string result = null; result != "Success!";)
			{
				await GameHarness.Until(() => NoCard() && Game.IsInCombat && Combat.SceneCombat.battle?.Player?.ap >= 2);
				int ap = Combat.SceneCombat.battle.Player.ap;
				Object.FindObjectOfType<UIButtonRun>().OnClickedLeft();
				await GameHarness.Until(() => Object.FindObjectsOfType<EventCardButton>().Any() && !GameHarness.Get<bool>(EventCardManager.Instance, "isCardAnimating"));
				Object.FindObjectsOfType<EventCardButton>().Single(b => b.GetComponentInChildren<TMP_Text>().text == "Run").OnPointerClick(new PointerEventData(null));
				await GameHarness.Until(() => (result = EventCardManager.IsCardActive ? EventCardManager.Instance.title.text : null) is "Success!" or "Fail", 20);
				Assert.Matches("\\n([1-9]|1[0-9]|20)$", EventCardManager.Instance.resultRight.text);
				if (result == "Fail")
				{
					await GameHarness.Until(() => NoCard() && Combat.SceneCombat.battle.Player.ap <= ap - 2);
					if (ap < 4) Object.FindObjectOfType<UIButtonPassTurn>().OnClickedLeft();
				}
			}
			await GameHarness.Until(() => NoCard() && Object.FindObjectOfType<CombatResultsUI>() != null);
			Object.FindObjectOfType<CombatResultsUI>().gameObject.GetChildByCustomTag<Button>("Close").onClick.Invoke();
			// Leaving the battle travels back to the place a frame after its scene is up (Game.FinishLeaveBattle).
			await BattleAndBelowTests.BackOnTheMap();
		}
	}
}
