/*
 * Fills the goblin race's feature library with furniture, bone decorations, wall props, wall and
 * floor stains, stairways and surface materials. Every entry goes through DungeonRace.Add, so each
 * feature is also filed under "all" and has its name set to its first key. Stains carry extra tags
 * for surface (wall or floor) and kind (charcoal, dirt, peel, leak, water). This lets a tag query
 * such as "stain,floor,dirt" narrow to one group. When ApplicationMaster.isLoading is set, the
 * constructor returns before adding anything.
 */
namespace Archmage
{
  public class DungeonRaceGoblin : DungeonRace
  {
    /// <summary>
    /// As a field initializer, this is assigned before the constructor body runs, even when loading
    /// returns early.
    /// </summary>
    string stainsPath = "Library/Stains";
    public DungeonRaceGoblin()
    {
      // DungeonRace's own initializer creates the library dictionary, so a loading instance holds
      // an empty library rather than a null one.
      if (ApplicationMaster.isLoading) { return; }
      this.name = "Goblin";

      // Table and bed are built from their own feature classes with no path argument, unlike the
      // generic props below.
      Add("table", new TableSimple());
      Add("bed", new Bed());

      // Two barrels share the "barrel" key, so ChooseSomethingTagged("barrel") draws from both;
      // the two benches below work the same way.
      Add("barrel", new RoomFeatureDungeon("Library/Props/Barrel1", RoomFeatureType.Prop));
      Add("barrel", new RoomFeatureDungeon("Library/Props/Barrel2", RoomFeatureType.Prop));
      // Chest, bucket and chair each have a single entry under their key.
      Add("chest", new RoomFeatureDungeon("Library/Props/Chest01", RoomFeatureType.Prop));
      Add("bench", new RoomFeatureDungeon("Library/Props/Bench_01", RoomFeatureType.Prop));
      Add("bench", new RoomFeatureDungeon("Library/Props/Bench_Wooden_01", RoomFeatureType.Prop));
      Add("bucket", new RoomFeatureDungeon("Library/Props/Bucket1", RoomFeatureType.Prop));
      Add("chair", new RoomFeatureDungeon("Library/Props/Chair_01", RoomFeatureType.Prop));

      // The blood stain is filed under both "blood-stain" and "decoration" but keeps the name
      // "blood-stain". With the twelve bone props below, "decoration" holds 13 features.
      Add("blood-stain", new BloodStainFloor(), "decoration");
      // Add renames every one of these to "decoration", so FindObject can only tell them apart by
      // ExtractNameFromPrefab().
      Add("decoration", new RoomFeatureDungeon("Library/Props/Bones/skull_pile", RoomFeatureType.Prop));
      Add("decoration", new RoomFeatureDungeon("Library/Props/Bones/bone_01", RoomFeatureType.Prop));
      Add("decoration", new RoomFeatureDungeon("Library/Props/Bones/bone_02", RoomFeatureType.Prop));
      Add("decoration", new RoomFeatureDungeon("Library/Props/Bones/bone_03", RoomFeatureType.Prop));
      Add("decoration", new RoomFeatureDungeon("Library/Props/Bones/bone_05", RoomFeatureType.Prop));
      Add("decoration", new RoomFeatureDungeon("Library/Props/Bones/bone_06", RoomFeatureType.Prop));
      Add("decoration", new RoomFeatureDungeon("Library/Props/Bones/bone_07", RoomFeatureType.Prop));
      Add("decoration", new RoomFeatureDungeon("Library/Props/Bones/bone_arrangement_1", RoomFeatureType.Prop));
      Add("decoration", new RoomFeatureDungeon("Library/Props/Bones/bone_arrangement_2", RoomFeatureType.Prop));
      Add("decoration", new RoomFeatureDungeon("Library/Props/Bones/bone_arrangement_3", RoomFeatureType.Prop));
      Add("decoration", new RoomFeatureDungeon("Library/Props/Bones/bone_arrangement_4", RoomFeatureType.Prop));
      // Each bone prop is also filed under "all", so FindTagsOn for any of them returns exactly
      // "decoration" and "all".
      Add("decoration", new RoomFeatureDungeon("Library/Props/Bones/bone_arrangement_5", RoomFeatureType.Prop));

      // "wall prop" holds two features: a wall blood stain and the orc banner wall object.
      Add("wall prop", new BloodStainWall());
      Add("wall prop", new WallObject("Library/WallCoverings/BannerOrc", RoomFeatureType.WallProp));

      // Each stain takes "stain" as its primary key plus a surface tag and a kind tag. These five
      // charcoal wall stains start the "wall" and "charcoal" lists.
      Add("stain", new PatchyWallStain(stainsPath + "/ScumPatches_Charcoal_Dense"), "wall", "charcoal");
      Add("stain", new PatchyWallStain(stainsPath + "/ScumPatches_Charcoal_Tiling-Large"), "wall", "charcoal");
      Add("stain", new PatchyWallStain(stainsPath + "/ScumPatches_Charcoal_Tiling-Medium"), "wall", "charcoal");
      Add("stain", new PatchyWallStain(stainsPath + "/ScumPatches_Charcoal_Tiling-Medium1"), "wall", "charcoal");
      Add("stain", new PatchyWallStain(stainsPath + "/ScumPatches_Charcoal_Tiling-Small"), "wall", "charcoal");

      // These are the same texture variants in the dirt kind; after this block, "wall" holds 10
      // features.
      Add("stain", new PatchyWallStain(stainsPath + "/ScumPatches_Dirt_Dense"), "wall", "dirt");
      Add("stain", new PatchyWallStain(stainsPath + "/ScumPatches_Dirt_Tiling-Large"), "wall", "dirt");
      Add("stain", new PatchyWallStain(stainsPath + "/ScumPatches_Dirt_Tiling-Medium"), "wall", "dirt");
      Add("stain", new PatchyWallStain(stainsPath + "/ScumPatches_Dirt_Tiling-Medium1"), "wall", "dirt");
      Add("stain", new PatchyWallStain(stainsPath + "/ScumPatches_Dirt_Tiling-Small"), "wall", "dirt");

      // The floor stains reuse the wall stains' texture paths but are separate PatchyFloorStain
      // objects, so the "floor" and "wall" tags keep them apart. A query on "charcoal" alone
      // returns 10 features from both surfaces.
      Add("stain", new PatchyFloorStain(stainsPath + "/ScumPatches_Charcoal_Dense"), "floor", "charcoal");
      Add("stain", new PatchyFloorStain(stainsPath + "/ScumPatches_Charcoal_Tiling-Large"), "floor", "charcoal");
      Add("stain", new PatchyFloorStain(stainsPath + "/ScumPatches_Charcoal_Tiling-Medium"), "floor", "charcoal");
      Add("stain", new PatchyFloorStain(stainsPath + "/ScumPatches_Charcoal_Tiling-Medium1"), "floor", "charcoal");
      Add("stain", new PatchyFloorStain(stainsPath + "/ScumPatches_Charcoal_Tiling-Small"), "floor", "charcoal");

      Add("stain", new PatchyFloorStain(stainsPath + "/ScumPatches_Dirt_Dense"), "floor", "dirt");
      Add("stain", new PatchyFloorStain(stainsPath + "/ScumPatches_Dirt_Tiling-Large"), "floor", "dirt");
      Add("stain", new PatchyFloorStain(stainsPath + "/ScumPatches_Dirt_Tiling-Medium"), "floor", "dirt");
      Add("stain", new PatchyFloorStain(stainsPath + "/ScumPatches_Dirt_Tiling-Medium1"), "floor", "dirt");
      Add("stain", new PatchyFloorStain(stainsPath + "/ScumPatches_Dirt_Tiling-Small"), "floor", "dirt");

      // Peel stains exist only for walls, bringing "wall" to 12 features and "stain" to 22.
      Add("stain", new PatchyWallStain(stainsPath + "/ScumPatches_Peel_Tiling-Medium"), "wall", "peel");
      Add("stain", new PatchyWallStain(stainsPath + "/ScumPatches_Peel_Tiling-Large"), "wall", "peel");

      // The single water leak takes three extra tags, bringing "stain" to 23 and "wall" to 13. It
      // is the only feature under "leak" and "water".
      Add("stain", new LeakyWallStain(stainsPath + "/WaterLeak"), "wall", "leak", "water");
      
      // Stairways are registered with RoomFeatureType.Door, and each direction has one entry under
      // its own key.
      Add("stairway down", new Stairway("Library/Stairs/Stairs_Down", RoomFeatureType.Door));
      Add("stairway up", new Stairway("Library/Stairs/Stairs_Up", RoomFeatureType.Door));

      // Sixty-eight wall materials share one key, so ChooseSomethingTagged("wall material") draws
      // among all of them. They pass a bare material name rather than a Library path.
      Add("wall material", new RoomFeatureDungeon("Brick1", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Brick2", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("BrickRed", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("BrickRough", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Dirt1", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Dirt2", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Dirt4", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Dirt5", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Dirt6", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Dirt7", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Dirt8", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Dirt9", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Dirt10", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("DirtBone", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("FlagstoneBlue", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("FlagstoneGreen", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("lava", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Rock1", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Rock2", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Rock3", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Rock4", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("RockLayer", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Sand1", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Sand2", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Sand3", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Sandstone1", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("Sandstone2", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneBlack", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneMoss", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StonePattern1", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StonePattern2", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StonePaving", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneRough1", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneRough2", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneRough3", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneRound", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneRoundYellow", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneRoundYellowFade", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneSquare1", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneSquare2", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneSquare3", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneSquare4", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneSquareCracked", RoomFeatureType.WallMaterial));
      // This name appears again below as the ceiling material. The two calls create separate
      // objects, so one object is filed under each key.
      Add("wall material", new RoomFeatureDungeon("StoneSquareCrackedCeiling", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneTile1", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneTile2", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneTile3", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneTile4", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneTile5", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneTile6", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneTile7", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneTile8", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneTile9", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneTile10", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneTile11", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneTileDiamond1", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("StoneTileDiamond2", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("WoodPlank1", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("WoodPlank2", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("WoodPlank3", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("WoodPlank4", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("WoodPlank5", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("WoodPlankAsh", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("WoodPlankDark", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("WoodPlankLong", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("WoodPlankRaw", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("WoodPlankRough", RoomFeatureType.WallMaterial));
      Add("wall material", new RoomFeatureDungeon("WoodTile", RoomFeatureType.WallMaterial));

      // "ceiling material" holds just this one feature, so any choice under that key returns it.
      Add("ceiling material", new RoomFeatureDungeon("StoneSquareCrackedCeiling", RoomFeatureType.CeilingMaterial));
    }
  }
}
