/*
 * Describes dungeon room types as design records: each room carries size bounds, decoration
 * chances, decorator lists, tag rules and a loot table. The base constructor sets defaults and
 * lets LoadData overwrite them from a template folder named after the runtime subclass. Init then
 * creates the collections and adds decorators shared by all rooms. Subclass constructors run after
 * that, overriding values and adding their own decorators, stains, requirements and loot. Create
 * maps each RoomTypeDungeon to its subclass, GetRoomOfType caches one instance per type in a
 * static dictionary, and IsSatisfactory checks a built room model against the tag rules.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;
using Random = System.Random;
namespace Archmage
{
	[SaveByIdAttribute]
	public class DungeonRoom
	{
		[DesignAttribute] public string name;
		[DesignAttribute] public RoomTypeDungeon type;
		[DesignAttribute] public string materialType;
		/// <summary>
		/// Maps a tag name to points. IsSatisfactory adds the points once for each tag the room
		/// model has at least once, whatever the count. Filled by Reward.
		/// </summary>
		[DesignUnsupportedAttribute] public Dictionary<string,int> rankedTags = new Dictionary<string,int>();
		/// <summary>
		/// Maps a tag name to the minimum count a room model must have. It is filled by Require,
		/// and any shortfall makes IsSatisfactory return false.
		/// </summary>
		[DesignUnsupportedAttribute] public Dictionary<string,int> requiredTags = new Dictionary<string,int>();
		/// <summary>
		/// Init replaces this with North, West and East set to false. CenterDoor sets one of them
		/// to true and never adds South.
		/// </summary>
		[DesignUnsupportedAttribute] public Dictionary<WallFacing,bool> centeredDoors = new Dictionary<WallFacing,bool>();
		/// <summary>
		/// The six bounds are read from the template in LoadData and then overwritten by subclasses
		/// such as Entrance that assign fixed values.
		/// </summary>
		[DesignAttribute] public int xMin;
		[DesignAttribute] public int xMax;
		[DesignAttribute] public int yMin;
		[DesignAttribute] public int yMax;
		[DesignAttribute] public int zMin;
		[DesignAttribute] public int zMax;
		/// <summary>
		/// The decorator lists stay null until Init runs, so they are null on an instance built
		/// while loading. Every Add helper below depends on Init having run.
		/// </summary>
		[DesignUnsupportedAttribute] public List<Decorator> majors;
		[DesignUnsupportedAttribute] public List<Decorator> minors;
		[DesignUnsupportedAttribute] public List<Decorator> library;
		[DesignUnsupportedAttribute] public List<Decorator> wallProps;
		/// <summary>
		/// Init creates entries only for West, North and East; there is no South list.
		/// </summary>
		[DesignUnsupportedAttribute] public Dictionary<WallFacing,List<Decorator>> wallStains;
		[DesignUnsupportedAttribute] public List<Decorator> floorStains;
		[DesignAttribute] public float chanceOfArchedCeiling;
		[DesignAttribute] public float chanceOfMoulding;
		[DesignAttribute] public float chanceOfBaseboards;
		[DesignAttribute] public float chanceOfColumns;
		[DesignAttribute] public int horizontalBeams;
		[DesignAttribute] public int verticalBeams;
		[DesignAttribute] public float chanceOfCeilingBeams;
		[DesignAttribute] public float chanceOfChandeliers;
		/// <summary>
		/// An int, unlike the float chances around it; it defaults to 50 and Exit raises it to 100.
		/// </summary>
		[DesignAttribute] public int chanceOfLootables;
		[DesignAttribute] public int lootablesCountMin;
		[DesignAttribute] public int lootablesCountMax;

		/// <summary>
		/// Returns the cached room for roomType, creating it on first request. Only the first call
		/// per type uses the card: its dungeonLevel, dungeon name, x and y are concatenated without
		/// separators into the seed string. For example, level 2, dungeon "Crypt", x 3 and y 14
		/// give "card:2Crypt314". Later calls for that type return the same instance whatever card
		/// is passed.
		/// </summary>
		public static DungeonRoom GetRoomOfType(Card card, RoomTypeDungeon roomType)
		{
			DungeonRoom room;
			if(dungeonRooms.ContainsKey(roomType))
			{
				room = dungeonRooms[roomType];
			}
			else
			{
				room = DungeonRoom.Create(new SquirrelNoise5.RandomSquirrelNoise("card:"+card.dungeonLevel+card.dungeon.name+card.x+card.y), roomType);
				// A null from Create is stored as well. Later requests for that type find the null
				// in the cache and take the error branch without trying to create the room again.
				dungeonRooms.Add(roomType, room);
			}
			if(room == null)
			{
				DLogger.Error(547,$"Couldn't get a corresponding room for the roomType: {roomType}");
				return null;
			}
			return room;
		}
		protected static string cameraOverridePath = "Camera Overrides By Dungeon Room Type/";
		public string dungeonCameraTransformOverride;
		/// <summary>
		/// Static, so one cache is shared by every caller of GetRoomOfType; nothing in this class
		/// removes entries.
		/// </summary>
		protected static Dictionary<RoomTypeDungeon,DungeonRoom> dungeonRooms = new Dictionary<RoomTypeDungeon,DungeonRoom>();
		public TieredLootTable lootTable;
		/// <summary>
		/// Order matters here. The defaults below are set first, LoadData then reassigns every one
		/// of them from the template, and Init builds the collections. A subclass body runs after
		/// all of this, so its assignments win over both.
		/// </summary>
		public DungeonRoom(Random random)
		{
			// While loading, the constructor returns with only the field initializers applied,
			// leaving the decorator lists and lootTable null. Each subclass constructor repeats
			// this check before calling any Add helper or lootTable.Add.
			if(ApplicationMaster.isLoading)
			{
				return;
			}
			materialType = "fine";
			chanceOfArchedCeiling = 0.5f;
			chanceOfMoulding = 0.5f;
			chanceOfBaseboards = 0.5f;
			chanceOfColumns = 0.5f;
			horizontalBeams = 0;
			verticalBeams = 0;
			chanceOfCeilingBeams = 0.66f;
			chanceOfChandeliers = 0.5f;
			chanceOfLootables = 50;
			lootablesCountMin = 1;
			lootablesCountMax = 2;
			LoadData ();
			Init(random);
		}
		/// <summary>
		/// Replaces rankedTags and requiredTags with fresh dictionaries. It also puts torch and
		/// bear head decorators into every room's library before any subclass adds its own.
		/// lootTable is created here so subclass constructors can add to it.
		/// </summary>
		private void Init(Random random)
		{
			majors = new List<Decorator>();
			minors = new List<Decorator>();
			library = new List<Decorator>();
			wallProps = new List<Decorator>();
			wallStains = new Dictionary<WallFacing,List<Decorator>>();
			wallStains.Add(WallFacing.West, new List<Decorator>());
			wallStains.Add(WallFacing.North, new List<Decorator>());
			wallStains.Add(WallFacing.East, new List<Decorator>());
			floorStains = new List<Decorator>();
			this.rankedTags = new Dictionary<string,int>();
			this.requiredTags = new Dictionary<string,int>();
			this.centeredDoors = new Dictionary<WallFacing,bool>() {{WallFacing.North,false},{WallFacing.West,false},{WallFacing.East,false},};
			this.AddFillable(random, new Decorator("torch"));
			this.AddFillable(random, new Decorator("bear head"));
			this.lootTable = new TieredLootTable();
		}
		protected void LoadData()
		{
			// GetType() gives the runtime subclass, so an Entrance loads from
			// Data/DungeonRoomTemplates/Entrance even though this code lives in the base class.
			TemporaryTemplateHelperClass templateCreator = new TemporaryTemplateHelperClass("Data/DungeonRoomTemplates/"+GetType().Name);
			name = templateCreator.GetTemplateValue<string>("name");
			// The template stores the room type as a string, and ToEnum converts it to
			// RoomTypeDungeon.
			type = templateCreator.GetTemplateValue<string>("type").ToEnum<RoomTypeDungeon>();
			materialType = templateCreator.GetTemplateValue<string>("materialType");
			xMin = templateCreator.GetTemplateValue<int>("xMin");
			xMax = templateCreator.GetTemplateValue<int>("xMax");
			yMin = templateCreator.GetTemplateValue<int>("yMin");
			yMax = templateCreator.GetTemplateValue<int>("yMax");
			zMin = templateCreator.GetTemplateValue<int>("zMin");
			zMax = templateCreator.GetTemplateValue<int>("zMax");
			chanceOfArchedCeiling = templateCreator.GetTemplateValue<float>("chanceOfArchedCeiling");
			chanceOfMoulding = templateCreator.GetTemplateValue<float>("chanceOfMoulding");
			chanceOfBaseboards = templateCreator.GetTemplateValue<float>("chanceOfBaseboards");
			chanceOfColumns = templateCreator.GetTemplateValue<float>("chanceOfColumns");
			horizontalBeams = templateCreator.GetTemplateValue<int>("horizontalBeams");
			verticalBeams = templateCreator.GetTemplateValue<int>("verticalBeams");
			chanceOfCeilingBeams = templateCreator.GetTemplateValue<float>("chanceOfCeilingBeams");
			chanceOfChandeliers = templateCreator.GetTemplateValue<float>("chanceOfChandeliers");
			chanceOfLootables = templateCreator.GetTemplateValue<int>("chanceOfLootables");
			lootablesCountMin = templateCreator.GetTemplateValue<int>("lootablesCountMin");
			lootablesCountMax = templateCreator.GetTemplateValue<int>("lootablesCountMax");
			// Clamps an inverted range instead of failing. For example, min 3 with max 1 logs an
			// error and continues with both set to 1.
			if(lootablesCountMin > lootablesCountMax)
			{
				DLogger.Error(796, $"Error in Design Data for dungeon room {name}: {nameof(lootablesCountMin)} ({lootablesCountMin}) is greater than {nameof(lootablesCountMax)} ({lootablesCountMax})");
				lootablesCountMin = lootablesCountMax;
			}
		}
		/// <summary>
		/// Each Add helper asks the decorator for a count, using the supplied random source, and
		/// passes the decorator and that count to AddMany on the matching list.
		/// </summary>
		public void AddMajor(Random random, Decorator decorator)
		{
			majors.AddMany(decorator, decorator.HowMany(random));
		}
		public void AddMinor(Random random, Decorator decorator)
		{
			minors.AddMany(decorator, decorator.HowMany(random));
		}
		public void AddFillable(Random random, Decorator decorator)
		{
			library.AddMany(decorator, decorator.HowMany(random));
		}
		public void AddWallProp(Random random, Decorator decorator)
		{
			wallProps.AddMany(decorator, decorator.HowMany(random));
		}
		/// <summary>
		/// With the default None, East, North and West each get their own HowMany call, so the
		/// three walls can receive different counts. An explicit facing must be West, North or
		/// East, since wallStains has no other keys.
		/// </summary>
		public void AddWallStain(Random random, Decorator decorator, WallFacing facing = WallFacing.None)
		{
			List<WallFacing> walls = new List<WallFacing>();
			if(facing == WallFacing.None)
			{
				walls.Add(WallFacing.East);
				walls.Add(WallFacing.North);
				walls.Add(WallFacing.West);
			}
			else
			{
				walls.Add(facing);
			}
			foreach(WallFacing wall in walls)
			{
				wallStains[wall].AddMany(decorator, decorator.HowMany(random));
			}
		}
		public void AddFloorStain(Random random, Decorator decorator)
		{
			floorStains.AddMany(decorator, decorator.HowMany(random));
		}
		/// <summary>
		/// Scales fixed base ranges by the weights and floors them. With weightPatches 0.8, as
		/// Entrance passes, patches1 becomes 7 to 9 (from 7.2 and 9.6) and patches2 becomes 5 to 8.
		/// With weightLeaks 1, the leak ranges stay 11 to 14 and 9 to 12. North receives the
		/// smaller patches2 and leaks2 ranges, West and East the larger ones, and the floor gets
		/// patches1 for both dirt and charcoal.
		/// </summary>
		protected void AddDefaultStainProfile(Random random, float weightPatches = 1f, float weightLeaks = 1f, float weightPeels = 0f)
		{
			int patches1Min = Mathf.FloorToInt(9*weightPatches);
			int patches1Max = Mathf.FloorToInt(12*weightPatches);
			int patches2Min = Mathf.FloorToInt(7*weightPatches);
			int patches2Max = Mathf.FloorToInt(10*weightPatches);

			int leaks1Min = Mathf.FloorToInt(11*weightLeaks);
			int leaks1Max = Mathf.FloorToInt(14*weightLeaks);
			int leaks2Min = Mathf.FloorToInt(9*weightLeaks);
			int leaks2Max = Mathf.FloorToInt(12*weightLeaks);
			this.AddWallStain(random, new Decorator("wall,dirt","",100,0,patches2Min,patches2Max),WallFacing.North);
			this.AddWallStain(random, new Decorator("wall,dirt","",100,0,patches1Min,patches1Max),WallFacing.West);
			this.AddWallStain(random, new Decorator("wall,dirt","",100,0,patches1Min,patches1Max),WallFacing.East);
			this.AddWallStain(random, new Decorator("wall,charcoal","",100,0,patches2Min,patches2Max),WallFacing.North);
			this.AddWallStain(random, new Decorator("wall,charcoal","",100,0,patches1Min,patches1Max),WallFacing.West);
			this.AddWallStain(random, new Decorator("wall,charcoal","",100,0,patches1Min,patches1Max),WallFacing.East);
			this.AddWallStain(random, new Decorator("wall,leak","",100,0,leaks2Min,leaks2Max),WallFacing.North);
			this.AddWallStain(random, new Decorator("wall,leak","",100,0,leaks1Min,leaks1Max),WallFacing.West);
			this.AddWallStain(random, new Decorator("wall,leak","",100,0,leaks1Min,leaks1Max),WallFacing.East);
			this.AddFloorStain(random, new Decorator("floor,dirt","",100,0,patches1Min,patches1Max));
			this.AddFloorStain(random, new Decorator("floor,charcoal","",100,0,patches1Min,patches1Max));
		}
		/// <summary>
		/// Scans every tag in both dictionaries without stopping early, so ranking is complete even
		/// when the result is false. For example, with rankedTags {bed:2, chest:1} and requiredTags
		/// {bed:1}, a model with bed 3 and chest 0 gives ranking 2 and true. A model with bed 0
		/// gives ranking 0 and false.
		/// </summary>
		public virtual bool IsSatisfactory(DungeonRoomModel room, out int ranking)
		{
			ranking = 0;
			foreach(string tag in rankedTags.Keys)
			{
				if(room.roomFeatureTags[tag] >= 1)
				{
					ranking += rankedTags[tag];
				}
			}
			bool satisfactory = true;
			foreach(string tag in requiredTags.Keys)
			{
				if(room.roomFeatureTags[tag] < requiredTags[tag])
				{
					satisfactory = false;
				}
			}
			return satisfactory;
		}
		/// <summary>
		/// Dictionary.Add throws ArgumentException if the tag is already present, so each tag can
		/// be required only once per room; Reward behaves the same for rankedTags.
		/// </summary>
		public void Require(string tag, int numberRequired = 1)
		{
			this.requiredTags.Add(tag, numberRequired);
		}
		public void Reward(string tag, int value = 1)
		{
			this.rankedTags.Add(tag, value);
		}
		/// <summary>
		/// Require and Reward write to separate dictionaries, so one tag can appear in both.
		/// </summary>
		public void RequireAndReward(string tag, int numberRequired = 1, int value = 1)
		{
			this.Require(tag, numberRequired);
			this.Reward(tag, value);
		}
		public void CenterDoor(WallFacing wall)
		{
			// South is ignored, matching the three-wall centeredDoors dictionary built in Init.
			if(wall == WallFacing.South)
			{
				return;
			}
			centeredDoors[wall] = true;
		}
		/// <summary>
		/// Each case passes the same random source to the subclass constructor. Several enum values
		/// map to classes with other names, such as Hallway to HallwayNarrow and MassSleepingArea
		/// to ServantsQuarters. Unlisted values log an error and return null, which GetRoomOfType
		/// then caches.
		/// </summary>
		public static DungeonRoom Create(Random random, RoomTypeDungeon purpose)
		{
			switch(purpose)
			{
				case RoomTypeDungeon.Barracks:
				return new Barracks(random);
				case RoomTypeDungeon.Study:
				return new Study(random);
				case RoomTypeDungeon.Dining:
				return new DiningRoom(random);
				case RoomTypeDungeon.Hallway:
				return new HallwayNarrow(random);
				case RoomTypeDungeon.StairwayUp:
				return new StairwayUp(random);
				case RoomTypeDungeon.StairwayDown:
				return new StairwayDown(random);
				case RoomTypeDungeon.AnimalPen:
				return new AnimalPen(random);
				case RoomTypeDungeon.Armory:
				return new Armory(random);
				case RoomTypeDungeon.Bedroom:
				return new Bedroom(random);
				case RoomTypeDungeon.Brewery:
				return new Brewery(random);
				case RoomTypeDungeon.BurialChamber:
				return new BurialChamber(random);
				case RoomTypeDungeon.Chapel:
				return new Chapel(random);
				case RoomTypeDungeon.Classroom:
				return new Classroom(random);
				case RoomTypeDungeon.Crypt:
				return new Crypt(random);
				case RoomTypeDungeon.DimensionalGate:
				return new DimensionalGate(random);
				case RoomTypeDungeon.DiningRoomLarge:
				return new LargeDiningRoom(random);
				case RoomTypeDungeon.DiningRoomSmall:
				return new SmallDiningRoom(random);
				case RoomTypeDungeon.Entrance:
				return new Entrance(random);
				case RoomTypeDungeon.Exit:
				return new Exit(random);
				case RoomTypeDungeon.FoodStorage:
				return new FoodStorehouse(random);
				case RoomTypeDungeon.Fountain:
				return new Fountain(random);
				case RoomTypeDungeon.GeneralStorage:
				return new GeneralStorage(random);
				case RoomTypeDungeon.GenericWorkArea:
				return new WorkArea(random);
				case RoomTypeDungeon.Jail:
				return new Jail(random);
				case RoomTypeDungeon.Kitchen:
				return new Kitchen(random);
				case RoomTypeDungeon.Laboratory:
				return new Laboratory(random);
				case RoomTypeDungeon.Library:
				return new Library(random);
				case RoomTypeDungeon.MassSleepingArea:
				return new ServantsQuarters(random);
				case RoomTypeDungeon.PlanarGate:
				return new PlanarGate(random);
				case RoomTypeDungeon.Shop:
				return new Shop(random);
				case RoomTypeDungeon.Shrine:
				return new Shrine(random);
				case RoomTypeDungeon.Smithy:
				return new Smithy(random);
				case RoomTypeDungeon.Stable:
				return new Stable(random);
				case RoomTypeDungeon.StatueMuseum:
				return new StatueMuseum(random);
				case RoomTypeDungeon.SummoningRoom:
				return new SummoningRoom(random);
				case RoomTypeDungeon.Tavern:
				return new Tavern(random);
				case RoomTypeDungeon.Teleporter:
				return new Teleporter(random);
				case RoomTypeDungeon.Temple:
				return new TempleRoom(random);
				case RoomTypeDungeon.ThroneRoom:
				return new ThroneRoom(random);
				case RoomTypeDungeon.Tomb:
				return new Tomb(random);
				case RoomTypeDungeon.TrainingArea:
				return new TrainingArea(random);
				case RoomTypeDungeon.Treasure:
				return new TreasureRoom(random);
				case RoomTypeDungeon.TrophyHall:
				return new TrophyHall(random);
				case RoomTypeDungeon.Well:
				return new Well(random);
				default:
				DLogger.Error(548,$"No room could be created for {purpose}.",ProcessTag.dungeons);
				return null;
			}
		}
		/// <summary>
		/// Overrides Validate with an empty body; the only check on loaded values in this file is
		/// the lootables clamp in LoadData.
		/// </summary>
		private class TemporaryTemplateHelperClass : DataStructure.TemplateWithEvaluatesAndTriggers
		{
			protected override void Validate(){}
			public TemporaryTemplateHelperClass(string folderPath) : base(folderPath){}
		}
	}
	public class Entrance : DungeonRoom
	{
		/// <summary>
		/// Fixed bounds replace the template values, chandeliers are switched off and columns made
		/// more likely. The 0.8 patch weight gives North 5 to 8 dirt and charcoal patches from the
		/// profile, and the two extra calls add another 6 to 10 of each on North.
		/// </summary>
		public Entrance(Random random) : base(random)
		{
			if(ApplicationMaster.isLoading)
			{
				return;
			}
			name = "Entrance";
			type = RoomTypeDungeon.Entrance;
			xMin = 6;
			xMax = 8;
			yMin = 4;
			yMax = 6;
			zMin = 7;
			zMax = 9;
			chanceOfChandeliers = 0f;
			chanceOfColumns = 0.9f;
			AddDefaultStainProfile(random,0.8f,1f,0f);
			AddWallStain(random, new Decorator("wall,dirt","",100,0,6,10),WallFacing.North);
			AddWallStain(random, new Decorator("wall,charcoal","",100,0,6,10),WallFacing.North);
			AddMajor(random,new Decorator("stone rug",100,1,0,0));
			AddMinor(random,new Decorator("armor-display",100,0,1,4));
			AddMinor(random,new Decorator("torch",100,0,1,4));
			// Each factory holds a lambda that builds a new Torch every time it is invoked; the
			// Large tier gets two such entries.
			lootTable.Add(TieredLootTable.Tier.Small,new ItemPickerLootFactory(() => {return new Torch();}));
			lootTable.Add(TieredLootTable.Tier.Medium,new ItemPickerLootFactory(() => {return new Torch();}));
			lootTable.Add(TieredLootTable.Tier.Large,new ItemPickerLootFactory(() => {return new Torch();}));
			lootTable.Add(TieredLootTable.Tier.Large,new ItemPickerLootFactory(() => {return new Torch();}));
		}
	}
	public class Exit : DungeonRoom
	{
		/// <summary>
		/// Sets chanceOfLootables to 100 and requires "teleporter", so IsSatisfactory rejects any
		/// room model without at least one teleporter tag, matching the teleporter major added
		/// here.
		/// </summary>
		public Exit(Random random) : base(random)
		{
			if(ApplicationMaster.isLoading)
			{
				return;
			}
			name = "Exit";
			type = RoomTypeDungeon.Exit;
			xMin = 11;
			xMax = 14;
			yMin = 5;
			yMax = 7;
			zMin = 11;
			zMax = 14;
			chanceOfLootables = 100;
			AddDefaultStainProfile(random, 1f, 1f, 0f);
			AddMajor(random,new Decorator("teleporter",100,1,0,0));
			AddMajor(random,new Decorator("chest",100,0,1,2));
			AddFillable(random,new Decorator("pillar"));
			Require("teleporter");
			// QuestRewardMedium is called once per line while the room is constructed, and each
			// factory receives the value returned at that moment.
			lootTable.Add(TieredLootTable.Tier.Small,new CoinLootFactory(TreasureMaster.QuestRewardMedium()));
			lootTable.Add(TieredLootTable.Tier.Medium,new CoinLootFactory(TreasureMaster.QuestRewardMedium()));
			lootTable.Add(TieredLootTable.Tier.Large,new CoinLootFactory(TreasureMaster.QuestRewardMedium()));
		}
	}
	public class FoodStorehouse : DungeonRoom
	{
		/// <summary>
		/// Only sets identity and bounds. It adds no stains, decorators, requirements or loot
		/// entries of its own, so its library holds just the torch and bear head from Init.
		/// </summary>
		public FoodStorehouse(Random random) : base(random)
		{
			if(ApplicationMaster.isLoading)
			{
				return;
			}
			name = "FoodStorehouse";
			type = RoomTypeDungeon.FoodStorage;
			xMin = 6;
			xMax = 10;
			yMin = 4;
			yMax = 6;
			zMin = 10;
			zMax = 14;
		}
	}
	public class Fountain : DungeonRoom
	{
		/// <summary>
		/// Applies the default stain profile at full weights for patches and leaks, and adds a
		/// fountain as a major decorator.
		/// </summary>
		public Fountain(Random random) : base(random)
		{
			if(ApplicationMaster.isLoading)
			{
				return;
			}
			name = "Fountain";
			type = RoomTypeDungeon.Fountain;
			xMin = 6;
			xMax = 10;
			yMin = 4;
			yMax = 6;
			zMin = 10;
			zMax = 14;
			AddDefaultStainProfile(random, 1f, 1f, 0f);
			AddMajor(random, new Decorator("fountain", 100, 1, 0, 0));
		}
	}
}
