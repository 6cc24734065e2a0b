// Things in play: items, shops and trade, cooking and food, creatures, skills and death, books and the Archopedia.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.ItemSystem;
using Defiance;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Archmage.Tests
{
	public class ThingsTests
	{
		private static Game game;

		/// <summary> One game in play for the jobs here, started through the game's own new-game path (again once it is over or replaced). </summary>
		private static Game Play() =>
			game != null && game == Game.Instance && game.gameOverReason == GameOverReason.None ? game : game = GameHarness.StartNewGame();

		/// <summary>
		/// The errors of the job, less the art that is not shipped (a blank placeholder, logged as not found) and the time bar's
		/// complaint that its dates are unset when passing time puts a buff on it (the calendar's part, not this one's).
		/// </summary>
		private static string[] Errors() => GameHarness.Errors
			.Where(e => !e.Contains("Sprite Not Found") && !e.Contains("the end date and start date must not be the same")).ToArray();

		private static ItemButton ButtonOf(Item item) => Object.FindObjectsOfType<ItemButton>().First(b => b.ReferenceItem?.id == item.id);

		private static void Click(UIButton button) =>
			button.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });

		[Fact]
		public void InventoryButtonsEatUseAndRead()
		{
			var player = Play().player;
			var r = GameHarness.Run(async () =>
			{
				var rations = new TrailRations();
				var torch = new Torch();
				var book = new BookSkill();
				player.inventory.Add(rations, 2);
				player.inventory.Add(torch);
				player.Hunger = 0;
				// The HUD's inventory button opens the inventory with the starting items and these, without an error.
				var inventoryButton = HUDController.Instance.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonInventory");
				inventoryButton.onClick.Invoke();
				await GameHarness.Frames(2);
				// The book comes into an empty slot while the inventory is open.
				player.inventory.Add(book);
				await GameHarness.Frames(2);

				int rationsBefore = player.inventory.GetQuantity(typeof(TrailRations));
				Click(ButtonOf(rations));
				int rationsEaten = rationsBefore - player.inventory.GetQuantity(typeof(TrailRations));
				float hunger = player.Hunger;
				int torches = player.inventory.GetQuantity(typeof(Torch));
				Click(ButtonOf(torch));
				bool torchUsedUp = player.inventory.GetQuantity(typeof(Torch)) == torches - 1;
				bool lit = player.IsBuffActive(BuffType.Light);
				Click(ButtonOf(book));
				inventoryButton.onClick.Invoke();
				// The torch's light is a buff that runs out after its hours.
				Game.Instance.PassHours(torch.durationOfEffect + 1);
				return (rationsEaten, hunger, torchUsedUp, lit, kept: player.inventory.HasItemWithId(book.id), burntOut: !player.IsBuffActive(BuffType.Light));
			});
			Assert.Empty(Errors());
			Assert.Equal(1, r.rationsEaten);
			Assert.True(r.hunger > 0);
			Assert.True(r.torchUsedUp && r.lit);
			Assert.True(r.kept);
			Assert.True(r.burntOut);
		}

		[Fact]
		public void WeaponAndArmourDroppedOnThePaperDollAreEquipped()
		{
			var player = Play().player;
			var r = GameHarness.Run(async () =>
			{
				var sword = Weapon.CreateBasicWeapon(WeaponType.Sword1H);
				var jerkin = Armor.CreateBasicArmorRandom(new Random(1), Material.Leather, Slot.Body);
				player.inventory.Add(sword);
				player.inventory.Add(jerkin);
				InventorySystemWindow.ToggleInventory();
				await GameHarness.Frames(2);
				// The HUD's character button opens the character sheet with its paper doll.
				HUDController.Instance.ToggleTabCore();
				await GameHarness.Frames(2);
				var slots = Object.FindObjectOfType<CharacterSheet>().GetComponentsInChildren<PaperDollSlot>();
				var drag = new PointerEventData(EventSystem.current);
				foreach (var (item, slot) in new (Item, string)[] { (sword, "RightHandSlot"), (jerkin, "BodySlot") })
				{
					var button = ButtonOf(item);
					button.OnBeginDrag(drag);
					slots.First(s => s.name == slot).OnDrop(drag);
					button.OnEndDrag(drag);
				}
				var equipped = player.EquipmentManager.EquipmentList();
				InventorySystemWindow.ToggleInventory();
				return (equipped.Contains(sword), equipped.Contains(jerkin), shown: slots.Where(s => s.equipment != null).Select(s => s.name).ToList());
			});
			Assert.Empty(Errors());
			Assert.True(r.Item1 && r.Item2);
			Assert.Contains("BodySlot", r.shown);
		}

		/// <summary> Enters the building from its town's menu, as the town screen's buttons do, and waits for the scene. </summary>
		internal static async Task Enter(Building building)
		{
			building.town.MenuOptionEnterBuilding(building);
			await GameHarness.Until(() => Game.Instance.player.currentLocation == building && LoadingScreenManager.Instance.LoadingProgress >= 1, 60);
			await GameHarness.Frames(2);
		}

		/// <summary> The People menu's choice of the shop's owner, then the conversation's services prompt, which opens the shop's trade window. </summary>
		internal static async Task OpenServices(Building shop)
		{
			typeof(PeopleList).GetMethod("PersonSelect", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
				.Invoke(null, new object[] { shop.Owner });
			await GameHarness.Frames(2);
			WindowConversation.instance.playerOptionsList.GetComponentsInChildren<PlayerConversationOptionUI>(true)
				.First(o => o.promptText.Contains("What services")).button.onClick.Invoke();
			await GameHarness.Frames(2);
		}

		/// <summary> The trade window's entry showing the name, clicked as the player clicks it. </summary>
		internal static async Task<bool> Choose(string name)
		{
			var option = Object.FindObjectsOfType<NPCMenuOption>().FirstOrDefault(o => o.GetComponentsInChildren<TMPro.TMP_Text>().Any(t => t.text == name));
			bool found = option != null;
			option?.gameObject.GetChildByCustomTag<UnityEngine.UI.Button>("Main Button", true).onClick.Invoke();
			// The window rebuilds its list; the old entries go at the end of the frame.
			await GameHarness.Frames(1);
			return found;
		}

		/// <summary> The conversation window's texts on screen. </summary>
		// Chooses one of an item on the trade window; a stack asks how many through its slider.
		private static async Task ChooseOne(Item item)
		{
			await Choose(item.GetName());
			await GameHarness.Frames(1);
			if (Object.FindObjectOfType<Archmage.UI.SliderTransfer>() is { } slider)
			{
				GameHarness.Get<UnityEngine.UI.Slider>(slider, "slider").value = 1;
				slider.confirmButton.onClick.Invoke();
				await GameHarness.Frames(2);
			}
		}

		private static string Said() => string.Join("|", WindowConversation.instance.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text));

		private static async Task Press(string tag)
		{
			HUDController.Instance.GetWindowTrade().gameObject.GetChildByCustomTag<UnityEngine.UI.Button>(tag, true).onClick.Invoke();
			await GameHarness.Frames(1);
		}

		[Fact]
		public void TheWeaponsmithsTradeWindowBuysTwoSellsOneAndRefusesTooLittleGold()
		{
			var game = Play();
			var r = GameHarness.Run(async () =>
			{
				var player = game.player;
				var smith = player.Hometown.GetBuildingsByType<Weaponsmith>().First();
				await Enter(smith);
				await OpenServices(smith);
				var stock = smith.inventory.GetItemAggregatesOfType(typeof(Weapon)).Select(a => a.item.GetName()).ToList();
				player.inventory.AddGold(1000, false);
				int gold = player.inventory.Gold;
				bool listed = await Choose(stock[0]) && await Choose(stock[1]);
				int paid = gold - player.inventory.Gold;
				var bought = player.inventory.GetItemAggregatesOfType(typeof(Weapon)).Select(a => a.item.GetName()).ToList();

				// Selling: the window's Sell button lists the player's weapons.
				await Press("Sell Button");
				gold = player.inventory.Gold;
				await Choose(stock[0]);
				int earned = player.inventory.Gold - gold;

				// Too little gold: nothing changes hands.
				await Press("Buy Button");
				player.inventory.SetGold(0);
				int weapons = player.inventory.GetQuantity(typeof(Weapon));
				await Choose(stock[2]);
				return (listed, paid, bought, earned, weapons, after: player.inventory.GetQuantity(typeof(Weapon)), stock, said: Said());
			});
			Assert.Empty(Errors());
			Assert.True(r.listed);
			Assert.True(r.paid > 0);
			Assert.Contains(r.stock[0], r.bought);
			Assert.Contains(r.stock[1], r.bought);
			Assert.True(r.earned > 0);
			Assert.Equal(r.weapons, r.after);
			Assert.Contains("You don't have enough gold.", r.said);
		}

		// Passage from the harbour at the docks: a destination chosen with less gold than its listed price sails nowhere; with
		// enough, the listed price is paid and the ship sails there.
		[Fact]
		public void PassageBookedAtTheDocksCostsItsListedPrice()
		{
			var game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				var player = game.player;
				// A harbour town: the world holds one whose docks have a sea route, else docks are built at a town with one.
				Town from = game.world.towns.Where(t => t.GetTownsConnectedByWater()?.Any(c => c.town != t) == true).OrderBy(t => t.GetBuildingByType<Docks>() == null).First();
				var docks = from.GetBuildingByType<Docks>() ?? (Docks)from.ForceBuildBuilding(new Docks(), from);
				Town to = from.GetTownsConnectedByWater().First(c => c.town != from).town;
				if (player.currentLocation.GetTownAtLocation() != from) await PeopleTests.TravelTo(from);
				await Enter(docks);
				await OpenServices(docks);
				var option = Object.FindObjectsOfType<NPCMenuOption>().First(o => o.GetComponentsInChildren<TMPro.TMP_Text>().Any(t => t.text == to.name));
				int price = int.Parse(GameHarness.Get<TMPro.TMP_Text>(option, "price").text.Split(' ')[0], System.Globalization.NumberStyles.AllowThousands);
				var ui = HUDController.Instance.encounterManagerUI;
				player.inventory.SetGold(price - 1);
				await Choose(to.name);
				await GameHarness.Frames(30);
				bool stayed = ui.CurrentEncounter == null && !GameHarness.LoadingScreenOpen;
				player.inventory.SetGold(price + 10);
				await Choose(to.name);
				await GameHarness.Until(() => ui.CurrentEncounter != null, 30);
				int left = player.inventory.Gold;
				await PeopleTests.PlayToTheEnd(ui);
				await GameHarness.Until(() => player.currentLocation == to && LoadingScreenManager.Instance.LoadingProgress >= 1, 30);
				return (stayed, left);
			});
			// A destination without docks gets them built on arrival, which is logged; a first visit to a town runs its life up
			// to now, which logs the trade and quest sources its world lacks (town life's part).
			Assert.DoesNotContain(Errors(), e => !e.Contains("Had to create new Docks") && !e.Contains("Unable to find a trade source") && !e.Contains("Unable to create a quest source"));
			Assert.Equal((true, 10), r);
		}

		// The market's wares through its merchant's services: the empty cart offers no Purchase; the first ware chosen (on the
		// slider for more than three, at one) goes into the cart, which opens on it with its Purchase, showing only copies of the
		// row templates; the ware's row clicked takes it out again, and nothing fails.
		[Fact]
		public void AWareChosenAtTheMarketGoesIntoItsCart()
		{
			var game = Play();
			var r = GameHarness.Run(async () =>
			{
				var market = game.player.Hometown.GetBuildingByType<Marketplace>();
				await Enter(market);
				await OpenServices(market);
				game.player.inventory.AddGold(1000, false);
				var trade = HUDController.Instance.GetWindowTrade();
				bool Offered() => trade.gameObject.GetChildByCustomTag("Purchase Button", true).activeInHierarchy;
				bool emptyOffers = Offered();
				var ware = market.inventory.GetAllItemTags(false).Where(t => t != ItemTag.Equipment).SelectMany(t => market.inventory.GetItemAggregatesWithTag(t, false)).First();
				bool listed = await Choose(ware.item.GetName());
				await GameHarness.Frames(1);
				if (Object.FindObjectOfType<Archmage.UI.SliderTransfer>() is { } slider)
				{
					GameHarness.Get<UnityEngine.UI.Slider>(slider, "slider").value = 1;
					slider.confirmButton.onClick.Invoke();
					await GameHarness.Frames(2);
				}
				var result = (listed, cart: trade.gameObject.GetChildByCustomTag("Cart Panel", true).activeSelf, inCart: trade.deal?.itemAmountsInCart.GetValueOrDefault(ware.item.id),
					emptyOffers, offers: Offered());
				bool templatesShown = trade.GetComponentsInChildren<UnityEngine.Transform>().Any(t => t.name is "tradeCartItemPrefab" or "menuFilterPrefab");
				trade.GetComponentsInChildren<TradeCartItem>().First(i => i.Data?.id == ware.item.id).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
				await GameHarness.Frames(1);
				return (result, templatesShown, removed: trade.deal?.itemAmountsInCart.ContainsKey(ware.item.id) != true && !trade.GetComponentsInChildren<TradeCartItem>().Any());
			});
			Assert.Empty(Errors());
			Assert.Equal(((true, true, (int?)1, false, true), false, true), r);
		}

		// A ware taken out of the market's cart while another (trail rations put in stock) stays there, then chosen twice
		// again: the cart holds two of it and its new row shows them.
		[Fact]
		public void AWareTakenOutOfTheCartAndChosenAgainCountsOnItsNewRow()
		{
			var game = Play();
			var r = GameHarness.Run(async () =>
			{
				var market = game.player.Hometown.GetBuildingByType<Marketplace>();
				await Enter(market);
				Item ware = market.inventory.GetAllItemTags(false).Where(t => t != ItemTag.Equipment).SelectMany(t => market.inventory.GetItemAggregatesWithTag(t, false)).First().item;
				Item rations = new TrailRations();
				market.inventory.Add(ware, 2, false);
				market.inventory.Add(rations, 1, false);
				await OpenServices(market);
				game.player.inventory.AddGold(1000, false);
				var trade = HUDController.Instance.GetWindowTrade();
				TradeCartItem Row() => trade.GetComponentsInChildren<TradeCartItem>().Single(i => i.Data?.id == ware.id);
				await ChooseOne(ware);
				await ChooseOne(rations);
				Row().GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
				await GameHarness.Frames(1);
				await ChooseOne(ware);
				await ChooseOne(ware);
				return (inCart: trade.deal.itemAmountsInCart[ware.id], shown: Row().Quantity);
			});
			Assert.Empty(Errors());
			Assert.Equal((2, 2), r);
		}

		// A ware carted at the market, then every slot of the player's taken before Purchase: Purchase takes no gold and says
		// there is no room; with the slots freed, the same Purchase buys it.
		[Fact]
		public void AWarePurchasedAtTheMarketWithNoRoomCostsNothing()
		{
			var game = Play();
			var r = GameHarness.Run(async () =>
			{
				var player = game.player;
				var market = player.Hometown.GetBuildingByType<Marketplace>();
				await Enter(market);
				await OpenServices(market);
				player.inventory.AddGold(1000, false);
				Item ware = market.inventory.GetAllItemTags(false).Where(t => t != ItemTag.Equipment).SelectMany(t => market.inventory.GetItemAggregatesWithTag(t, false))
					.First(a => player.inventory.GetPartialStackCapacity(a.item) == 0).item;
				await ChooseOne(ware);
				var slots = player.inventory.GetEmptySlots();
				slots.ForEach(s => s.AddItemToSlot(new Torch()));
				int gold = player.inventory.Gold;
				await Press("Purchase Button");
				var full = (paid: gold - player.inventory.Gold, got: player.inventory.GetQuantity(ware.id), said: Said().Contains("You don't have enough space for that."));
				slots.ForEach(s => s.RemoveItemFromSlot());
				await Press("Purchase Button");
				return (full, paid: gold - player.inventory.Gold > 0, got: player.inventory.GetQuantity(ware.id));
			});
			Assert.Empty(Errors());
			Assert.Equal(((0, 0, true), true, 1), r);
		}

		[Fact]
		public void AMountBoughtAtTheAnimalTraderIsMountedThroughThePrompt()
		{
			// A game of its own: the trip to another town and the mule stay out of the other jobs' game.
			var game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				var player = game.player;
				// The nearest town with an animal trader; its buildings stand once the player has been there.
				AnimalTrader trader = player.Hometown.GetBuildingsByType<AnimalTrader>().FirstOrDefault();
				if (trader == null)
				foreach (var town in game.world.towns.Where(t => t != player.Hometown).OrderBy(t => t.DistanceTo(player.Hometown)))
				{
					game.TravelTo(town);
					await GameHarness.Until(() => player.currentLocation.GetTownAtLocation() == town && LoadingScreenManager.Instance.LoadingProgress >= 1, 60);
					trader = town.GetBuildingsByType<AnimalTrader>().FirstOrDefault();
					if (trader != null) break;
				}
				// The trip may end after the trader's working hours: the player waits for them on the pass-time panel.
				var panel = Object.FindObjectOfType<PassTimeHelper>(true);
				for (int hours = 0; hours < 24 && !trader.jobs.Any(j => j.StartTime <= game.Now.Hour && game.Now.Hour < j.EndTime); hours++)
					panel.PassTime(1);
				await Enter(trader);
				await OpenServices(trader);
				var mule = trader.Owner.GetCreatures().First(c => c.raceTemplateId == "StandardMountSpecies");
				player.inventory.SetGold(0);
				await Choose(mule.name);
				int withoutGold = player.GetCreatures().Count();
				int slots = player.inventory.GetEmptySlots().Count;
				player.inventory.AddGold(mule.GetGoldValue() * 2, false);
				await Choose(mule.name);
				await GameHarness.Frames(2);
				var prompt = Object.FindObjectsOfType<WindowConfirmDialog>()
					.First(d => d.GetComponentsInChildren<TMPro.TMP_Text>().Any(t => t.text == "Mount your new creature?"));
				prompt.gameObject.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonConfirm", true).onClick.Invoke();
				await GameHarness.Frames(2);
				// The mule's packs add to the player's room, and an item then goes into the inventory.
				int packs = player.inventory.GetEmptySlots().Count - slots;
				int torches = player.inventory.GetQuantity(typeof(Torch));
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Player.Inventory.AddItemByTypeName Torch");
				var result = (withoutGold, owned: player.GetCreatures().Contains(mule), mounted: player.mountedCreature == mule,
					packs: packs > 0 && packs == mule.inventory?.inventorySlots.Count, added: player.inventory.GetQuantity(typeof(Torch)) - torches);

				// A week with the trader's animals (his Train Animal Handling) passes; the mule lives on. Once old, it dies as
				// time passes, and what it carries goes to the player.
				var week = new WorldDate(game.Now).AddHours(WorldDate.hoursPerWeek);
				await Choose("Train Animal Handling");
				await GameHarness.Until(() => game.Now >= week);
				bool alive = player.GetCreatures().Contains(mule);
				mule.deathDate = new WorldDate(game.Now);
				mule.inventory.Add(new Rope());
				panel.PassTime(1);
				return (result, alive, dead: !player.GetCreatures().Contains(mule), rope: player.inventory.GetQuantity(typeof(Rope)));
			}, 300);
			// A first visit to a town runs its life up to now, which logs the trade and quest sources its world lacks (town life's part).
			Assert.Empty(Errors().Where(e => !e.Contains("Unable to find a trade source") && !e.Contains("Unable to create a quest source")));
			Assert.Equal(((0, true, true, true, 1), true, true, 1), r);
		}

		// The Town Center's Tower Request, bought through its official's services, and its dialog's Yes: the player goes to the
		// new tower, the trade window closing on the way without an error.
		[Fact]
		public void TheTownCentersTowerRequestTakesThePlayerToTheNewTower()
		{
			var game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				var center = game.player.Hometown.GetBuildingByType<TownCenter>();
				await Enter(center);
				await OpenServices(center);
				game.player.inventory.AddGold(TownCenter.MageTowerLandCost * 2, false);
				await Choose("Tower Request");
				await GameHarness.Frames(2);
				Object.FindObjectsOfType<WindowConfirmDialog>().First(d => d.GetComponentsInChildren<TMPro.TMP_Text>().Any(t => t.text == "Go to your new Mage Tower now?"))
					.gameObject.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonConfirm", true).onClick.Invoke();
				await GameHarness.Until(() => HUDController.Instance.currentScene is SceneChunkyMageTower && LoadingScreenManager.Instance.LoadingProgress >= 1);
				return ChunkyMageTower.MageTowers.GetMageTower(game.player.currentLocation) != null;
			});
			Assert.Empty(Errors());
			Assert.True(r);
		}

		[Fact]
		public void ACompanionSummonedFromTheConsoleJoinsArmed()
		{
			// A game of its own: the companion stays out of the other jobs' game.
			var game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				var player = game.player;
				// The command picks a town with people in it, then someone there: each line typed brings someone.
				for (int i = 0; i < 6; i++)
				{
					QFSW.QC.QuantumConsoleProcessor.InvokeCommand("SummonCompanion");
					await GameHarness.Frames(1);
				}
				var leaders = player.followers.All(c => c.following == player);
				var armed = player.followers.All(c => c.EquipmentManager.GetWeapon() != null && c.EquipmentManager.GetArmor() != null);
				// The HUD's companion list shows a row for each; a row's dismiss button sends that one home.
				await GameHarness.Frames(1);
				var list = Object.FindObjectOfType<AccompanyUI>();
				var rows = list.GetComponentsInChildren<CharacterDisplayUI>();
				bool listed = player.followers.Count > 0 && rows.Select(row => row.character).ToHashSet().SetEquals(player.followers);
				var companion = rows[0].character;
				rows[0].GetChildByCustomTag<UnityEngine.UI.Button>("Dismiss Button").onClick.Invoke();
				await GameHarness.Frames(1);
				return (leaders, armed, listed, dismissed: !player.followers.Contains(companion) && companion.following == null
					&& list.GetComponentsInChildren<CharacterDisplayUI>().Length == rows.Length - 1);
			});
			Assert.Empty(Errors());
			Assert.True(r.leaders && r.armed);
			Assert.True(r.listed && r.dismissed);
		}

		[Fact]
		public void CookingNeedsTheRecipesIngredientsAndAlchemyItsHerbs()
		{
			var player = Play().player;
			var r = GameHarness.Do(() =>
			{
				var cook = new MenuActionCook(new RecipePorridge());
				cook.OnClick();
				int withoutIngredients = player.inventory.GetQuantity(typeof(FoodPorridge));
				player.inventory.Add(new Foodstuff(), 3);
				cook.OnClick();
				int cooked = player.inventory.GetQuantity(typeof(FoodPorridge));
				int foodstuffLeft = player.inventory.GetQuantity(typeof(Foodstuff));

				bool realDice = ApplicationMaster.Instance.Settings.rollRealDice;
				ApplicationMaster.Instance.Settings.rollRealDice = false;
				var alchemy = new MenuActionAlchemy();
				var start = new WorldDate(Game.Instance.Now);
				alchemy.OnClick();
				bool timeWithoutHerbs = Game.Instance.Now > start;
				player.inventory.Add(new Herbs(), 4);
				alchemy.OnClick();
				ApplicationMaster.Instance.Settings.rollRealDice = realDice;
				return (withoutIngredients, cooked, foodstuffLeft, timeWithoutHerbs, herbsLeft: player.inventory.GetQuantity(typeof(Herbs)),
					week: (Game.Instance.Now - start).InPartialHours);
			});
			Assert.Empty(Errors());
			Assert.Equal((0, 1, 1), (r.withoutIngredients, r.cooked, r.foodstuffLeft));
			Assert.False(r.timeWithoutHerbs);
			Assert.Equal(1, r.herbsLeft);
			Assert.Equal(168, r.week, 0.01);
		}

		[Fact]
		public void ArchopediaOpenedFromTheSettingsShowsItsPages()
		{
			Play();
			var r = GameHarness.Run(async () =>
			{
				var settings = WindowSettings.Create();
				settings.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonArchopedia").onClick.Invoke();
				await GameHarness.Frames(2);
				var window = Object.FindObjectOfType<WindowArchopedia>();
				string Page() => string.Join("|", window.GetComponentsInChildren<TMPro.TMP_Text>()
					.Where(t => t.transform.parent.name == "ContentDisplay" || t.transform.parent.parent?.name == "ContentDisplay").Select(t => t.text.Trim()));
				var buttons = window.GetComponentsInChildren<UnityEngine.UI.Button>(true).Where(b => b.transform.parent.name == "SideMenuButton(Clone)").ToList();
				string first = Page();
				var towns = buttons.First(b => b.GetComponentInChildren<TMPro.TMP_Text>(true).text == "Towns");
				towns.onClick.Invoke();
				await GameHarness.Frames(1);
				string second = Page();
				var shown = buttons.Where(b => b.transform.parent.gameObject.activeSelf).Select(b => b.GetComponentInChildren<TMPro.TMP_Text>(true).text).ToList();
				window.Close();
				Object.Destroy(settings.gameObject);
				return (first, second, shown);
			});
			Assert.Empty(Errors());
			Assert.StartsWith("Getting Started|You begin", r.first);
			Assert.StartsWith("Towns|Every town", r.second);
			// The top level and the chosen entry's children show.
			Assert.Equal(new[] { "Getting Started", "Towns", "Shops", "Magic" }, r.shown);
		}

		// The HUD's overlays answer the play: gold gained floats up (FloatyText) and is written in the event log
		// (UpdateEventLog); damage taken flashes the damage overlay on the main camera (PlayerTookDamage).
		[Fact]
		public void GoldGainedAndDamageTakenShowOnTheHud()
		{
			var player = Play().player;
			var r = GameHarness.Run(async () =>
			{
				player.inventory.AddGold(7);
				await GameHarness.Frames(3);
				var floaty = Object.FindObjectsOfType<FloatyText>().Select(f => f.GetComponent<TMPro.TMP_Text>().text).ToList();
				string log = Object.FindObjectOfType<EventLogBox>().gameObject.GetChildByCustomTag<TMPro.TMP_Text>("Text").text;
				player.TakeDamage(new Damage(1f, new List<DamageType>()), "test");
				return (floaty, log, flash: UnityEngine.Camera.main.GetComponentInChildren<Archmage.VFX.CameraVFXOverlay>() != null);
			});
			Assert.Contains(r.floaty, t => t.Contains("7"));
			Assert.Contains("Gained", r.log);
			Assert.True(r.flash);
		}

		// A background cleared while it is still fading in (a building's, left at once) fades away: the HUD's first background
		// image ends with no sprite and transparent, not an opaque blank panel over the screen.
		[Fact]
		public void ABackgroundClearedWhileFadingInLeavesNoPanel()
		{
			Play();
			var r = GameHarness.Run(async () =>
			{
				var backgroundA = HUDController.Instance.GetChildByCustomTag<UnityEngine.UI.Image>("BackgroundA", true);
				HUDController.Instance.SetBackground(null);
				await GameHarness.Frames(3);
				HUDController.Instance.SetBackground("Textures/scene/Weaver");
				HUDController.Instance.SetBackground(null);
				await GameHarness.Frames(3);
				return (backgroundA.sprite == null, backgroundA.color.a);
			});
			Assert.Empty(Errors());
			Assert.True(r.Item1);
			Assert.Equal(0f, r.a);
		}

		[Fact]
		public void ASkillBookAndARecipeBookReadFromTheReadingListTeachTheirSkillAndRecipe()
		{
			var player = Play().player;
			var r = GameHarness.Run(async () =>
			{
				var skillBook = new BookSkill();
				var recipeBook = new BookRecipe();
				player.inventory.Add(skillBook);
				player.inventory.Add(recipeBook);
				float skill = player.GetRawStatValue(skillBook.skill);

				// The reading panel's Add Book button opens the HUD's item picker; a book is picked and accepted.
				var go = Object.FindObjectOfType<CurrentlyReadingUI>().gameObject;
				foreach (var book in new Book[] { skillBook, recipeBook })
				{
					go.GetChildByCustomTag<UnityEngine.UI.Button>("Add Book Button", true).onClick.Invoke();
					var picker = Object.FindObjectOfType<FilteredItemPicker>();
					picker.GetComponentsInChildren<FilteredItemUI>().First(s => s.item?.item == book).OnPointerClick(new PointerEventData(EventSystem.current));
					GameHarness.Call(picker, "HandleAccept");
					await GameHarness.Frames(1);
				}
				var reading = Game.Instance.passiveReadingList.booksBeingRead.ToList();
				int rows = go.GetComponentsInChildren<PassiveReadingRow>().Length;
				// Reading goes on as time passes, until both are studied through; the player eats on the way.
				for (int day = 0; day < 400 && !(skillBook.read && recipeBook.read); day++)
				{
					player.inventory.Add(new CommonRations());
					Game.Instance.PassDays(1);
				}
				return (reading, rows, skillBook.read, recipeBook.read, gained: player.GetRawStatValue(skillBook.skill) - skill,
					skillBook.effect, learned: player.knownRecipes.Any(k => k.name == recipeBook.recipe.name));
			}, 300);
			Assert.Empty(Errors());
			Assert.Contains(r.reading, b => b is BookSkill);
			Assert.Contains(r.reading, b => b is BookRecipe);
			Assert.Equal(2, r.rows);
			Assert.True(r.Item3 && r.Item4);
			Assert.True(r.gained >= r.effect);
			Assert.True(r.learned);
		}

		[Fact]
		public void SkillCheckThroughTheEventCardGivesExperienceAndLevelsUp()
		{
			var player = Play().player;
			var r = GameHarness.Run(async () =>
			{
				var stats = player.GetStats();
				int level = (int)stats.GetRawStatValue(Stat.Perform);
				int exp = stats.GetStatExpProgress(Stat.Perform).Item1;
				SkillTestResult result = null;
				DeveloperTools.diceRollForced = 18;
				try
				{
					EventCardManager.CardSkillCheck(Stat.Perform, 5, roll => result = new SkillCheck(Stat.Perform, 5, 0).Perform(player, roll));
				}
				finally { DeveloperTools.diceRollForced = 0; }
				int expAfter = stats.GetStatExpProgress(Stat.Perform).Item1;
				// Enough experience raises the level: the experience to the next level is the level itself.
				stats.AddStatExp(Stat.Perform, level + 1);
				return (result, level, exp, expAfter, levelAfter: (int)stats.GetRawStatValue(Stat.Perform));
			});
			Assert.Empty(Errors());
			Assert.True(r.result.Success);
			Assert.True(r.expAfter > r.exp || r.levelAfter > r.level);
			Assert.True(r.levelAfter > r.level);
		}

		[Fact]
		public void DrinkingAcidKillsThePlayerAndTheGameOverSceneShows()
		{
			var game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				var acid = Item.CreateByTemplateId("Acid");
				game.player.inventory.Add(acid);
				InventorySystemWindow.ToggleInventory();
				await GameHarness.Frames(2);
				Click(ButtonOf(acid));
				await GameHarness.Until(() => Object.FindObjectOfType<GameOverController>() != null, 30);
				return (game.gameOverReason, UnityEngine.SceneManagement.SceneManager.GetSceneByName("SceneGameOver").isLoaded);
			});
			Assert.Empty(Errors());
			Assert.Equal((GameOverReason.Dead, true), r);
		}

		/// <summary> Each concrete item class of the game that takes its values from a template of its own name. </summary>
		private static IEnumerable<Type> TemplatedItemClasses() => typeof(Item).Assembly.GetTypes()
			.Where(t => typeof(Item).IsAssignableFrom(t) && t != typeof(Item) && !t.IsAbstract && !typeof(Equipment).IsAssignableFrom(t));

		[Fact]
		public void EveryItemClassHasItsTemplateNameStackIdAndPrice()
		{
			GameHarness.EnsureStartupData();
			var missing = GameHarness.Do(() =>
			{
				Game.CreateTestGameInstance();
				return TemplatedItemClasses().Where(t => Items.TryGetNewItemTemplate(t.Name) == null).Select(t => t.Name).ToList();
			});
			Assert.Empty(missing);

			var items = GameHarness.Do(() =>
			{
				var game = Game.CreateTestGameInstance();
				game.world.startDate = new WorldDate(game.world.now);
				return new Item[] { new CommonRations(), new FoodPorridge(), new Foodstuff(), new Garlic(), new MeatBear(), new DrinkMead(),
					new BottleMead(), new Bandage(), new Rope(), new Wood(), new BookSkill() }.ToList();
			});
			Assert.Empty(GameHarness.Errors);
			Assert.All(items, i => Assert.DoesNotContain(i.GetName(), new[] { "NONE", "ERROR", null, "" }));
			// Items of different classes never share a stack.
			Assert.Equal(items.Count, items.Select(i => i.id).Distinct().Count());
			Assert.All(items.Where(i => i is not BookSkill), i => Assert.True(i.GetGoldValue() > 0, i.GetName()));
			Assert.All(items.OfType<Food>(), f => Assert.True(f.useOnClick && f.canConsume && f.nourishment > 0, f.GetName()));
			Assert.Equal(BookType.Skill, ((Book)items.Last()).type);
			// A bottle holds the drink an inn pours from it.
			Assert.Equal(typeof(DrinkMead), items.OfType<BottleMead>().Single().contains);
		}

		[Fact]
		public void EveryRecipeRecognisesItsIngredientsAndUsesThemUp()
		{
			GameHarness.EnsureStartupData();
			var results = GameHarness.Do(() =>
			{
				Game.CreateTestGameInstance();
				var list = new List<(string recipe, bool before, bool after, string made)>();
				foreach (var recipe in Food.AllRecipes())
				{
					var inventory = new Inventory();
					foreach (var (type, count) in recipe.requiredIngredients ?? new List<KeyValuePair<Type, int>>())
						inventory.Add((Item)Activator.CreateInstance(type), count);
					if (recipe.oneOfTheseIngredients?.Count > 0)
						inventory.Add((Item)Activator.CreateInstance(recipe.oneOfTheseIngredients[0].Key), recipe.oneOfTheseIngredients[0].Value);
					bool before = recipe.HasIngredients(inventory);
					recipe.ConsumeIngredients(inventory);
					list.Add((recipe.name, before, recipe.HasIngredients(inventory), recipe.Create().GetName()));
				}
				return list;
			});
			Assert.Empty(GameHarness.Errors);
			Assert.All(results, r => Assert.True(r.before && !r.after, r.recipe));
			Assert.All(results, r => Assert.DoesNotContain(r.made, new[] { "NONE", "ERROR" }));
		}

		[Fact]
		public void ShopStockOfEveryWeaponTypeAndArmourPieceCanBeMade()
		{
			GameHarness.EnsureStartupData();
			var made = GameHarness.Do(() =>
			{
				Game.CreateTestGameInstance();
				var random = new Random(3);
				var list = new List<Equipment>();
				foreach (WeaponType type in Enum.GetValues(typeof(WeaponType)))
				{
					list.Add(Weapon.CreateBasicWeapon(type));
					list.Add(Weapon.CreateWeapon(random, type, 0, true, false));
				}
				foreach (var material in new[] { Material.Cloth, Material.Leather, Material.Plate })
					foreach (var slot in new[] { Slot.Head, Slot.Body, Slot.Feet })
					{
						list.Add(Armor.CreateBasicArmorRandom(random, material, slot));
						list.Add(Armor.CreateMasterworkArmorRandom(random, material, slot, 50));
					}
				list.Add((Equipment)Item.CreateGenericItem(ItemTag.Equipment));
				return list;
			});
			Assert.Empty(GameHarness.Errors);
			Assert.All(made, e => Assert.True(e.GetName().IsContent() && e.GetGoldValue() > 0, e.id));
		}
	}
}
