using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.ChunkyMageTower;
using Defiance;
using Xunit;

namespace Archmage.Tests
{
	public class ItemsTests
	{
		// These tests make their game by hand: a game that another test left in play (its scenes and listeners) goes first.
		public ItemsTests() => GameHarness.EndGame();

		/// <summary> The game's quick test game, with its start date set (books date themselves from it). </summary>
		private static Game NewGame()
		{
			var game = Game.CreateTestGameInstance();
			game.world.startDate = new WorldDate(game.world.now);
			return game;
		}

		/// <summary> Errors other than the missing 3D assets (meshes, props, materials) that headless rooms ask for. </summary>
		private static string[] DataErrors() => GameHarness.Errors
			.Where(e => !e.Contains("Can't find the asset") && !e.Contains("Couldn't find material")).ToArray();

		[Fact]
		public void DungeonGeneratesItsLevelsWithoutEntering()
		{
			GameHarness.EnsureStartupData();
			var levels = GameHarness.Do(() =>
			{
				NewGame();
				var lair = new Lair { name = "Test Lair" };
				Lair.CreateNewDungeon(utility.NewRandom("lair"), lair);
				lair.dungeon.GenerateDataWithoutEntering();
				return lair.dungeon.dungeonLevels.Select(l => l.cards.Select(c => (c.roomType, c.x, c.y, model: c.dungeonRoomModel != null)).ToList()).ToList();
			});
			Assert.Empty(DataErrors());
			Assert.InRange(levels.Count, 1, 3);
			Assert.Contains(levels[0], c => c.roomType == RoomTypeDungeon.Entrance && c.x == 0 && c.y == 0);
			Assert.Contains(levels.Last(), c => c.roomType == RoomTypeDungeon.Exit);
			Assert.All(levels.SelectMany(l => l), c => Assert.True(c.model));
		}

		// A room larger than 10 by 10 that draws columns puts them in a grid: a row holds a column every spacing along its
		// width, not only the two by the side walls.
		[Fact]
		public void ALargeRoomsColumnsStandInAGrid()
		{
			GameHarness.EnsureStartupData();
			var rows = GameHarness.Do(() =>
			{
				NewGame();
				var lair = new Lair { name = "Test Lair" };
				Lair.CreateNewDungeon(utility.NewRandom("lair"), lair);
				lair.dungeon.GenerateDataWithoutEntering();
				return lair.dungeon.dungeonLevels.SelectMany(l => l.cards).Select(c => c.dungeonRoomModel)
					.Where(m => m.hasWallColumns && m.width * m.length > 10 * 10)
					.SelectMany(m => m.roomFeatures.OfType<Column>().GroupBy(f => f.z).Select(g => g.Select(f => f.x).Distinct().Count())).ToList();
			});
			Assert.Empty(DataErrors());
			Assert.Contains(rows, count => count > 2);
		}

		[Fact]
		public void DungeonMapKeepsRoomsApartAndPutsEveryUnlockerOnTheStartSideOfItsDoor()
		{
			for (int seed = 0; seed < 40; seed++)
			{
				var map = new DungeonArchitect();
				map.GenerateMap(new Random(seed), 8, 14);
				var rooms = map.rooms;

				Assert.Equal(rooms.Count, rooms.Select(r => (r.x, r.y)).Distinct().Count());
				Assert.Same(rooms[0], map.startRoom);
				Assert.True(map.endRoom.end);
				Assert.Single(map.endRoom.GetDoors());
				Assert.Equal(rooms.Where(r => r.GetDoors().Count == 1).Max(r => r.distanceFromStart), map.endRoom.distanceFromStart);

				var doors = rooms.SelectMany(r => r.GetDoors()).Distinct().ToList();
				foreach (var door in doors)
				{
					Assert.NotNull(door.room2);
					// Both rooms of a door sit next to each other.
					Assert.Equal(1, Math.Abs(door.room1.x - door.room2.x) + Math.Abs(door.room1.y - door.room2.y));
					Assert.False(door.locked && door.stuck);
					if (door.locked)
					{
						var unlocker = door.keyLocation ?? door.leverLocation;
						Assert.NotNull(unlocker);
						Assert.Contains(unlocker, Reachable(map.startRoom, door));
					}
				}
			}
		}

		/// <summary> Rooms reached from the start without passing the given door (stuck doors can be forced). </summary>
		private static HashSet<RoomDD> Reachable(RoomDD start, DoorDD without)
		{
			var seen = new HashSet<RoomDD> { start };
			var queue = new Queue<RoomDD>(seen);
			while (queue.Count > 0)
				foreach (var d in queue.Dequeue().GetDoors().Where(d => d != without))
					foreach (var next in new[] { d.room1, d.room2 })
						if (next != null && seen.Add(next))
							queue.Enqueue(next);
			return seen;
		}

		[Fact]
		public void KnowledgeIsOrderedByKindAndKeepsTheOrderItWasAddedInWithinAKind()
		{
			GameHarness.EnsureStartupData();
			var order = GameHarness.Do(() =>
			{
				NewGame();
				var manager = new KnowledgeManager();
				var r1 = new KnowledgeReligion { title = "r1" };
				var m1 = new KnowledgeMagic { title = "m1" };
				var r2 = new KnowledgeReligion { title = "r2" };
				var p1 = new KnowledgePersonal { title = "p1" };
				var m2 = new KnowledgeMagic { title = "m2" };
				// Added straight to the list (Add also posts a HUD notification); Remove marks the order stale.
				manager.GetAllKnowledge().AddRange(new Knowledge[] { r1, m1, r2, p1, m2, new KnowledgeArt() });
				manager.Remove(manager.GetAllKnowledge().Last());
				return string.Join(",", manager.GetOrderedKnowledge().Select(k => k.title));
			});
			Assert.Equal("m1,m2,r1,r2,p1", order);
		}

		// A new game's player starts with three cards, which the ordered list (the knowledge screen's) shows.
		[Fact]
		public void ANewGamesStartingKnowledgeIsInTheOrderedList()
		{
			Game game = GameHarness.StartNewGame();
			var titles = GameHarness.Do(() => string.Join(",", game.knowledgeManager.GetOrderedKnowledge().Select(k => k.title)));
			Assert.Equal("Insult,Flatter,Compliment", titles);
		}
	
		[Fact]
		public void DemoMageTowerHoldsItsBlockAndThreeFixedRoomsAndPricesNewRooms()
		{
			GameHarness.EnsureStartupData();
			var (rooms, cost, grounding) = GameHarness.Do(() =>
			{
				NewGame();
				var tower = new MageTower(true);
				var result = (tower.TowerRooms.Select(r => (r.RoomType, r.X, r.Y)).ToList(), tower.GetNewRoomGoldCost(1, 2), tower.GetTowerGrounding());
				MageTowers.Dispose();
				return result;
			});
			Assert.Empty(GameHarness.Errors);
			Assert.Equal(7, rooms.Count);
			Assert.Equal(4, rooms.Count(r => r.RoomType == "RoomEmpty"));
			Assert.Contains(("RoomPortalChamber", 0, 2), rooms);
			// Row 2 costs 200 and column 1 costs 50 over the base 100, less 50 for the room below.
			Assert.Equal(300, cost);
			Assert.Equal(4, grounding);
		}

		[Fact]
		public void ArchopediaParserBuildsTheMenuTreeAndPageBlocks()
		{
			var menu = ArchopediaParser.CreateSideMenu("Magic\n\tSpells\n\t\tFire\n\tRituals\n// hidden\nTowns");
			var nodes = menu.GetAllNodes();
			Assert.Equal(new[] { "Magic", "Spells", "Fire", "Rituals", "Towns" }, nodes.Select(n => n.GetName()));
			Assert.Equal(new[] { 0, 1, 2, 1, 0 }, nodes.Select(n => n.GetDepth()));
			Assert.Equal("Magic", nodes[3].GetParent().GetName());

			var blocks = ArchopediaParser.ParseContentFileText("<h1>Title</h1>\nfirst line\nsecond line\n<hr>\n// note\n<h2>Part</h2>\nlast");
			Assert.Equal(new[] { typeof(Archopedia.AHeader1), typeof(Archopedia.AText), typeof(Archopedia.ASpacer), typeof(Archopedia.AHeader2), typeof(Archopedia.AText) },
				blocks.Select(b => b.GetType()));
		}

		[Fact]
		public void TradeDealAddsBothPercentagesToTheBaseTotal()
		{
			var deal = new TradeDeal();
			deal.AdjustBaseTotal(200);
			Assert.Equal(200, deal.GetTotal());
			deal.AdjustNegotiatedPercent(10);
			deal.SetRelationshipPercent(5);
			Assert.Equal(230, deal.GetTotal());
			deal.itemBasePricesInCart["cup"] = 40;
			Assert.Equal(46, deal.GetItemAdjustedPrice("cup"));
			deal.AdjustNegotiatedPercent(-25);
			Assert.Equal(180, deal.GetTotal());
		}

		[Fact]
		public void RecipeChecksAndConsumesItsIngredients()
		{
			GameHarness.EnsureStartupData();
			var (before, after, food, torches, lacking) = GameHarness.Do(() =>
			{
				NewGame();
				var inventory = new Inventory();
				inventory.Add(new Foodstuff(), 3);
				inventory.Add(new Torch(), 1);
				var recipe = new Recipe
				{
					name = "Supper",
					requiredIngredients = new List<KeyValuePair<Type, int>> { new(typeof(Foodstuff), 2) },
					oneOfTheseIngredients = new List<KeyValuePair<Type, int>> { new(typeof(Wine), 1), new(typeof(Torch), 1) },
					makes = new Foodstuff(),
				};
				bool has = recipe.HasIngredients(inventory);
				recipe.ConsumeIngredients(inventory);
				int Count(Type t) => inventory.GetItemAggregatesOfType(t).Sum(a => a.quantity);
				return (has, recipe.HasIngredients(inventory), Count(typeof(Foodstuff)), Count(typeof(Torch)), recipe.HasIngredients(new Inventory()));
			});
			Assert.True(before);
			Assert.False(after);
			Assert.Equal(1, food);
			Assert.Equal(0, torches);
			Assert.False(lacking);
		}

		[Fact]
		public void ShippedTemplatesMakeWeaponsAndArmorAndEquippingASlotReplacesItsItem()
		{
			GameHarness.EnsureStartupData();
			var (weapon, first, second, equipped) = GameHarness.Do(() =>
			{
				var game = NewGame();
				var random = new Random(5);
				var w = Weapon.CreateWeaponRandom(random, 10);
				var a1 = Armor.CreateArmorRandom(random, Slot.Body, 1);
				var a2 = Armor.CreateArmorRandom(random, Slot.Body, 1);
				// Only what the wearer carries stays equipped (the manager keeps the inventory the player was made with).
				game.player.EquipmentManager.equipmentInventory.Add(a1);
				game.player.EquipmentManager.equipmentInventory.Add(a2);
				game.player.Equip(a1);
				game.player.Equip(a2);
				return (w, a1, a2, game.player.EquipmentManager.EquipmentList());
			});
			Assert.False(string.IsNullOrEmpty(weapon.GetName()));
			Assert.True(weapon.GetGoldValue() > 0);
			Assert.Contains(second, equipped);
			Assert.DoesNotContain(first, equipped);
		}

		// Two large rewards that draw the same entry of the treasure table (as two NPCs' gifts may) are each their own: the
		// second neither replaces the first one's item nor hands over the same item again.
		[Fact]
		public void TwoLargeRewardsFromTheSameEntryAreEachTheirOwn()
		{
			GameHarness.EnsureStartupData();
			var (first, firstItem, second) = GameHarness.Do(() =>
			{
				NewGame();
				var reward = TreasureMaster.GetLargeReward(new Random(7))[0];
				return (reward, reward.item, TreasureMaster.GetLargeReward(new Random(7))[0]);
			});
			Assert.Same(firstItem, first.item);
			Assert.NotSame(first.item, second.item);
			Assert.Equal(first.item.GetType(), second.item.GetType());
		}

		// Two rings fill both ring slots: a third one equipped finds no finger, so it is not worn and its bonus is not granted.
		[Fact]
		public void AThirdRingIsNotWornAndGrantsNoBonus()
		{
			GameHarness.EnsureStartupData();
			var (worn, third, granted) = GameHarness.Do(() =>
			{
				var game = NewGame();
				var rings = new List<Armor>();
				for (int i = 0; i < 3; i++)
				{
					var ring = new Armor();
					ring.SetTemplate("Ring_Starter").Wait();
					game.player.EquipmentManager.equipmentInventory.Add(ring);
					rings.Add(ring);
				}
				var bonus = new Buff { name = "Third ring's bonus", durationType = DurationType.None, showIcon = false };
				rings[2].buffModifiersAppliedWhenEquiped.Add(bonus);
				foreach (var ring in rings)
					game.player.Equip(ring);
				return (game.player.EquipmentManager.EquipmentList(), rings[2], game.player.GetStats().GetBuffManager().ActiveBuffs.Contains(bonus));
			});
			Assert.Equal(2, worn.Count(e => e.slot == Slot.Ring));
			Assert.DoesNotContain(third, worn);
			Assert.False(granted);
		}

		[Fact]
		public void AHoveredItemsTooltipShowsItsDescription()
		{
			var player = GameHarness.StartNewGame().player;
			var (shown, description, alpha) = GameHarness.Run(async () =>
			{
				var torch = new Torch();
				player.inventory.Add(torch);
				HUDController.Instance.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonInventory").onClick.Invoke();
				await GameHarness.Frames(2);
				// The pointer enters the torch's slot: the tooltip shows the torch's description.
				UnityEngine.Object.FindObjectsOfType<ItemButton>().First(b => b.ReferenceItem?.id == torch.id).GetComponent<HoverToolTip>()
					.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
				await GameHarness.Frames(2);
				var tip = UnityEngine.Object.FindObjectOfType<ToolTip>();
				return (tip.gameObject.GetChildByCustomTag<TMPro.TMP_Text>("TextContent").text, torch.GetDescription(), tip.GetComponentInChildren<UnityEngine.CanvasGroup>().alpha);
			});
			Assert.Equal(description, shown);
			Assert.Equal(1f, alpha);
			Assert.Empty(GameHarness.Errors);
		}
}
}
