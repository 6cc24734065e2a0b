/*
 * Builds a catalogue of room features for one dungeon race by passing each feature, with a
 * category key, to the inherited Add method, all inside the constructor. Furniture comes either
 * from dedicated feature classes or from RoomFeatureDungeon instances that pair a resource path
 * with RoomFeatureType.Prop. Wall and ceiling surfaces are given by bare material names typed
 * WallMaterial or CeilingMaterial, and wall decorations by paths typed WallProp. Several keys are
 * passed more than once with different entries. Nothing is registered while the application is
 * loading.
 */
using UnityEngine;
using Defiance;
using SquirrelNoise5;
namespace Archmage
{
	/// <summary>
	/// Holds no fields of its own; everything it contributes is passed to the base class's Add
	/// during construction.
	/// </summary>
	public class DungeonRaceSpider : DungeonRace
	{
		public DungeonRaceSpider ()
		{
			// Returning here skips every Add call below, so an instance built while loading gets
			// none of the spider entries from this constructor.
			if(ApplicationMaster.isLoading)
			{
				return;
			}
			// The key "table" is passed twice, once for each table class, and the same pattern
			// repeats below for "barrel", "bench" and the wall materials.
			Add("table", new TableRF());
			Add("table", new TableSimple());
			// Props are given as resource paths under Library/Props with the Prop type. Each
			// barrel and bench variant is its own entry with its own path, not one entry with
			// several options.
			Add("wardrobe", new RoomFeatureDungeon("Library/Props/wardrobe01", RoomFeatureType.Prop));
			Add("bed", new Bed());
            Add("barrel", new RoomFeatureDungeon("Library/Props/Barrel1", RoomFeatureType.Prop));
            Add("barrel", new RoomFeatureDungeon("Library/Props/Barrel2", RoomFeatureType.Prop));
            Add("chest", new RoomFeatureDungeon("Library/Props/Chest01", RoomFeatureType.Prop));
            Add("bench", new RoomFeatureDungeon("Library/Props/Bench_01", RoomFeatureType.Prop));
            Add("bench", new RoomFeatureDungeon("Library/Props/Bench_Wooden_01", RoomFeatureType.Prop));
            Add("bucket", new RoomFeatureDungeon("Library/Props/Bucket1", RoomFeatureType.Prop));
            Add("chair", new RoomFeatureDungeon("Library/Props/Chair_01", RoomFeatureType.Prop));
            // The web covering is the only entry under "wall prop". It shares
            // RoomFeatureType.WallProp with the paintings under "wall ornate", so the key, not the
            // type, is what separates the two groups.
            Add("wall prop", new RoomFeatureDungeon("Library/WallCoverings/web1", RoomFeatureType.WallProp));
            // Wall materials are passed by bare name with no Library path, unlike the props above.
            // Every call from here to WoodTile uses the "wall material" key, sixty-eight entries
            // covering brick, dirt, flagstone, rock, sand, stone, tile and wood variants plus
            // lava.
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
			// This name is also the single ceiling material registered below, so the same surface
			// name appears under two keys with different feature types.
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
			// Only one ceiling material is registered, so this key holds a single entry.
			Add("ceiling material", new RoomFeatureDungeon("StoneSquareCrackedCeiling", RoomFeatureType.CeilingMaterial));
			// The three numbered paintings are the only entries under "wall ornate". Like the web,
			// their paths sit under Library/WallCoverings.
			Add("wall ornate", new RoomFeatureDungeon("Library/WallCoverings/Painting1", RoomFeatureType.WallProp));
			Add("wall ornate", new RoomFeatureDungeon("Library/WallCoverings/Painting2", RoomFeatureType.WallProp));
			Add("wall ornate", new RoomFeatureDungeon("Library/WallCoverings/Painting3", RoomFeatureType.WallProp));
        }
	}
}
