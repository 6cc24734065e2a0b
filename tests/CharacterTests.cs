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
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Archmage.Tests
{
	public class CharacterTests
	{
		// A new game as the shipped settings make it (not in developer mode): the world summary waits for its Continue, which
		// runs character creation in the encounter window, here on the quick path (the settings' Quick character creation):
		// the baby's sex, its names (typed; left blank, the code refuses them for "Nameless Nobody"), and a starting bundle. Its
		// end shows the summary window with the bundle's rewards, the teacher and the three classmates, and starts the tower
		// quest, which the character sheet's quest tab lists once the summary is closed.
		[Theory]
		[InlineData("Boy!", "Tobin", "Marsh", "Tobin Marsh", true, "Hermit", 240)]
		[InlineData("Girl!", "", "", "Nameless Nobody", false, "Arcanist", 200)]
		public void CharacterCreationEndsInItsSummaryAndTheTowerQuest(string sex, string first, string last, string name, bool male, string bundle, int gold)
		{
			Game game = GameHarness.StartNewGame();
			bool quick = ApplicationMaster.Instance.Settings.quickCharacterCreation;
			ApplicationMaster.Instance.Settings.quickCharacterCreation = true;
			try
			{
				GameHarness.Run(async () =>
				{
					Player player = game.player;
					int goldBefore = player.inventory.Gold;
					Assert.True(game.characterCreation && HUDController.Instance.worldGenSummaryScreen.gameObject.activeSelf);
					Assert.False(TowerQuestSystem.HasStartedTowerQuest());
					HUDController.Instance.worldGenSummaryScreen.gameObject.GetChildByCustomTag<Button>("ContinueButton").onClick.Invoke();
					EncounterManagerUI ui = HUDController.Instance.encounterManagerUI;
					await Choose(ui, sex);
					var names = ui.gameObject.GetChildrenByCustomTag<TMP_InputField>("TextInput", true);
					names[0].text = first;
					names[1].text = last;
					await Choose(ui, "Continue");
					await Choose(ui, "Continue");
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
					Assert.All(classmates, c => Assert.Contains(rewards, r => r.StartsWith($"<b>{c.FullName}</b>: ")));
					Assert.Equal(4, rewards.Count(r => r.StartsWith("<b>")));
					Assert.Contains(player.brain.memories[MemoryType.CCRival].Single().whoBy, classmates);
					Assert.All(classmates, c => Assert.Equal(JobType.HouseMage, c.Job.JobType));

					GameHarness.Get<Button>(summary, "closeButton").onClick.Invoke();
					await GameHarness.Frames(2);
					Assert.Null(Object.FindObjectOfType<CharacterCreationSummaryWindow>());
					Assert.True(TowerQuestSystem.HasStartedTowerQuest());
					HUDController.Instance.ToggleTabQuest();
					await GameHarness.Frames(2);
					Quest tower = Assert.Single(Object.FindObjectOfType<CharacterSheet>().questList).quest;
					Assert.Contains("towerquest", tower.tags);
				});
			}
			finally { ApplicationMaster.Instance.Settings.quickCharacterCreation = quick; }
		}

		// Chooses the encounter window's option of that title once the window offers it.
		private static async Task Choose(EncounterManagerUI ui, string title)
		{
			MenuSelection Option() => ui.encounterMenu.selectionList.FirstOrDefault(o => o.nameText.text.EndsWith(". " + title));
			for (int frame = 0; frame < 300 && Option() == null; frame++) await GameHarness.Frames(1);
			Assert.True(Option() != null, $"No '{title}' among: {string.Join(" | ", EncounterMenu.menuItems.Select(o => o.title))}");
			Option().Submit();
			await GameHarness.Frames(2);
		}
	}
}
