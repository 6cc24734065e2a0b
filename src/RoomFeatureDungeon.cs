/*
 * Models one placeable dungeon room feature: its grid position and footprint, rotation, child
 * features, searchable contents and trap, and the save row that persists it. A feature is built
 * from a prefab name whose extents come from a cache. Place then picks or accepts a grid spot,
 * randomizes the rotation and swaps the footprint for quarter turns. The room model then decides
 * whether to accept the feature, and only on acceptance are the world position and jitter written.
 * AssignMapCoordinates turns the footprint into the integer cells it reserves, while parent and
 * children links form a tree that RemoveChild and ResetChildren unwind from the room's lists.
 * Saving goes through CreateDataRow, and loading runs the row's Extract for plain values followed
 * by FillReference to relink objects by id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    /// <summary>
    /// Implements ISaveable through CreateDataRow and FillReference. Many members are virtual so
    /// subclasses can change clicking, placement, coexistence, highlighting and anchor filling.
    /// </summary>
    public class RoomFeatureDungeon : ISaveable
    {
        public string anchorRegion { get; internal set; }

        /// <summary>
        /// Grid position within the room, chosen by Place or set directly. The placement methods
        /// derive worldTransform.position from it through room.Translate, while CopyToTransform
        /// copies it raw.
        /// </summary>
        public float x;
        public float y;
        public float z;
        /// <summary>
        /// Footprint in whole cells, twice the extents rounded: an extents x of 1.2 gives sizex 2.
        /// Place swaps sizex and sizez for quarter turns, so after placement they describe the
        /// rotated footprint.
        /// </summary>
        public int sizex;
        public int sizey;
        public int sizez;

        // Offset from north wall.
        // Note that we do NOT want this to affect the size of the feature,
        // as we want to rotate it away from the wall.
        public float northWallOffset;
        /// <summary>
        /// Set to 'X' by the prefab constructor and to 'c' when the feature is attached through
        /// AddChild.
        /// </summary>
        public char symbol;
        public string name;
        public string prefab;
        public RoomFeatureType type;

        public WallFacing facing;

        // Room feature is always against a given wall.
        // This allows a bit more control.
        public bool againstWall;

        public bool centerItem;
        public bool fillAvailableSpace;
        public bool requireChildrenToBePlaced;
        public List<string> sideChoices = new List<string>();
        public List<string> topChoices = new List<string>();
        public List<string> tags = new List<string>();
        public string container = "";

        public int placed;

        /// <summary>
        /// True only for a non-null, non-empty items list; IsClickable relies on it.
        /// </summary>
        public bool HasItem => items != null && items.Count > 0;
        public List<Reward> items = new List<Reward>();

        public int trapChance = 5;
        /// <summary>
        /// Set by AddChild and cleared by RemoveChild and CreateNewInstanceFrom. The base
        /// CanCoexistWith lets a feature overlap only this one.
        /// </summary>
        public RoomFeatureDungeon parent;

        public bool isPhantom = false;
        public bool isPhantomButHonorsReservedSpace = false; //When isPhantom is true, the reserved space is ignored
        /// <summary>
        /// A chimney has its height capped to the room in GetReadyForPlacement, and
        /// AssignMapCoordinates strips its out-of-bounds cells.
        /// </summary>
        public bool isChimney = false;
        public bool blocksBaseboards = false;
        public int floorspaceID = 0;

        /// <summary>
        /// A non-null value makes the feature clickable even with no items;
        /// GenerateClickDescription fills it.
        /// </summary>
        public string clickDescription;
        public bool hasBeenSearched = false;
        /// <summary>
        /// Saved under the name InstanceID in the data row.
        /// </summary>
        public int ID = 0;
        public bool Trapped = false;
        public Trap Trap;
        public int lootChance = 0; // 0 is do not process here

        /// <summary>
        /// Integer cells the feature reserves. AddCoordinate stores them rounded and without
        /// repeats, and AssignMapCoordinates rebuilds the list from scratch.
        /// </summary>
        public List<DV3> coordinates = new List<DV3>();
        public bool coordinatesFinalized = false;

        /// <summary>
        /// Half-size of the feature. The setter ignores null and keeps the three sizes in step, so
        /// extents of (1.5, 1, 0.5) yield sizes 3, 2 and 1.
        /// </summary>
        public DV3 Extents
        {
            get
            {
                return _extents;
            }
            set
            {
                if (value != null)
                {
                    _extents = value;
                    sizex = (int)Mathf.Round(2 * _extents.x);
                    sizey = (int)Mathf.Round(2 * _extents.y);
                    sizez = (int)Mathf.Round(2 * _extents.z);
                }
            }
        }
        /// <summary>
        /// GetReadyForPlacement and FillReference write this backing field directly, which skips
        /// the size update done by the setter.
        /// </summary>
        private DV3 _extents = new DV3();


        /// <summary>
        /// Engine-space position and rotation. CreateNewInstanceFrom clones it so a copy never
        /// moves or turns its source.
        /// </summary>
        public DTransform worldTransform = new DTransform();


        public List<DTransform> anchorsSide = new List<DTransform>();
        public List<DTransform> anchorsTop = new List<DTransform>();


        /// <summary>
        /// Features attached through AddChild. They may nest several levels deep, and
        /// GetAllDescendants walks them.
        /// </summary>
        public List<RoomFeatureDungeon> children = new List<RoomFeatureDungeon>();
        public bool shouldPlace = true;

        public bool freezeRotationX = false;
        public bool freezeRotationY = false;
        public bool freezeRotationZ = false;
        /// <summary>
        /// When non-empty, ModifyRotation takes the Y rotation from this list instead of using its
        /// 0-or-90 scheme.
        /// </summary>
        public List<float> allowedRotationAngles = new List<float>();
        public bool modifyPlacement = false;
        public bool canInteractWithInDarkRoom = false;

        /// <summary>
        /// Scene object for this feature. Copies from CreateNewInstanceFrom start with null, and
        /// the data row does not store it.
        /// </summary>
        public GameObject gameObject;

        /// <summary>
        /// Templates for GenerateClickDescription: each "&lt;&gt;" becomes the feature name and
        /// "[bademotion]" becomes an entry of badEmotion.
        /// </summary>
        public static List<string> mundaneDescriptions = new List<string>();
        public static List<string> badEmotion = new List<string>();
        public bool isHighlighted;

        /// <summary>
        /// Fills both shared lists once, before the class is first used.
        /// </summary>
        static RoomFeatureDungeon()
        {
            mundaneDescriptions.Add("A set of initials are carved into the <>'s side.");
            mundaneDescriptions.Add("Blood has long stained this <>.");
            mundaneDescriptions.Add("Many knife cuts score the <>'s surface.");
            mundaneDescriptions.Add("The <> is barely holding together.");
            mundaneDescriptions.Add("This <> is well crafted.");
            mundaneDescriptions.Add("This <> is poorly made.");
            mundaneDescriptions.Add("This <> is among the worst <>s you have ever seen.  Whomever made it should be ashamed.");
            mundaneDescriptions.Add("The <> is newer than anything else in the room.");
            mundaneDescriptions.Add("A pleasant perfume originates from the <>.");
            mundaneDescriptions.Add("An unpleasant smell emits from the <>.");
            mundaneDescriptions.Add("Time has not been kind to this <>.");
            mundaneDescriptions.Add("The <> looks like it was just made.");
            mundaneDescriptions.Add("An undecipherable script has been carved into the <>.");
            mundaneDescriptions.Add("Unknown letters are etched on the <>.");
            mundaneDescriptions.Add("The <> is chipped in several places.");
            mundaneDescriptions.Add("Fresh blood is running down the <> to the ground.");
            mundaneDescriptions.Add("The <> is stained with water damage.");
            mundaneDescriptions.Add("There is a crude centaur carved onto the <>'s edge.");
            mundaneDescriptions.Add("You find a small carving of a spider on the side of the <>.");
            mundaneDescriptions.Add("A small wolf is etched into the <>.");
            mundaneDescriptions.Add("A human skull has been embossed into the <>.");
            mundaneDescriptions.Add("Sea creatures decorate the <>'s perimeter.");
            mundaneDescriptions.Add("Merfolk decorate the <>'s edge.");
            mundaneDescriptions.Add("Dust and debris is thick on this <>.");
            mundaneDescriptions.Add("The <> is covered in a thick lair of dust.");
            mundaneDescriptions.Add("Ceiling debris layers the top of the <>.");
            mundaneDescriptions.Add("The <> is worn smooth from use.");
            mundaneDescriptions.Add("The <> shows signs of regular use.");
            mundaneDescriptions.Add("A sense of [bademotion] emanates from the <>.");
            mundaneDescriptions.Add("A strong emotion emanates from the <>... [bademotion] perhaps ?");
            mundaneDescriptions.Add("Something about this <> makes you uneasy.");
            mundaneDescriptions.Add("Something about this <> makes you uncomfortable.");
            mundaneDescriptions.Add("A strange shape has been burned into the <>.");
            mundaneDescriptions.Add("Part of the <> is blackened, as though by fire.");
            mundaneDescriptions.Add("Scorch marks mar the surface of the <>.");
            mundaneDescriptions.Add("Dark stains damage the <>.");
            mundaneDescriptions.Add("The <> is damaged from years of neglect.");
            mundaneDescriptions.Add("Shards of broken glass litter the base of the <>.");
            mundaneDescriptions.Add("A five-pointed star has been drawn in blood.");
            mundaneDescriptions.Add("For no discernable reason, there is a small hole in the center of the <>.");
            mundaneDescriptions.Add("The <> smells damp, like it was recently submerged in water.");
            mundaneDescriptions.Add("Slime pools below the <>.");
            mundaneDescriptions.Add("Insects seem strangely attracted to this <>, and nothing else.");
            mundaneDescriptions.Add("Rivulets of water run down the <>.");
            mundaneDescriptions.Add("A cut, like that from an axe head, mars the surface.");
            mundaneDescriptions.Add("Wine stains the <> in many places.");
            mundaneDescriptions.Add("A sheet of undisturbed dust glistens in the light.");
            mundaneDescriptions.Add("Runes were being carved into the surface, but never finished.");
            mundaneDescriptions.Add("There was once an inscription, or dedication, on the <>, but it has worn away.");
            mundaneDescriptions.Add("The <> is damaged in several places, as if it was thrown or dropped.");

            badEmotion.Add("fear");
            badEmotion.Add("death");
            badEmotion.Add("greed");
            badEmotion.Add("pain");
            badEmotion.Add("lust");
            badEmotion.Add("sadness");
            badEmotion.Add("anger");
            badEmotion.Add("despair");
            badEmotion.Add("jealousy");
            badEmotion.Add("guilt");
            badEmotion.Add("doubt");
            badEmotion.Add("grief");
            badEmotion.Add("hatred");
            badEmotion.Add("rage");
            badEmotion.Add("foreboding");
        }
        /// <summary>
        /// Leaves every field at its initializer. The row's Extract uses it and then copies saved
        /// values in.
        /// </summary>
        public RoomFeatureDungeon()
        {
        }


        /// <summary>
        /// Builds a feature for a prefab path, taking its extents from RoomFeatureExtentsCache.
        /// While the application is loading it returns before any of this, leaving prefab, type and
        /// extents to be restored from the saved row.
        /// </summary>
        public RoomFeatureDungeon(string _prefab, RoomFeatureType _type = RoomFeatureType.Prop)
            : this()
        {
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            prefab = _prefab;
            type = _type;

            symbol = 'X';
            hasBeenSearched = false;

            if (type == RoomFeatureType.Prop) {
                symbol = 'X';
            }

            // Cloned so that later edits to this feature's extents, such as those in
            // GetReadyForPlacement, leave the cached entry unchanged. Assigning through Extents
            // already sets the sizes.
            Extents = RoomFeatureExtentsCache.Instance.GetExtentsFor(prefab).Clone();

            // Not ideal, but:
            sizex = (int) Mathf.Round(2 * Extents.x);
            sizey = (int) Mathf.Round(2 * Extents.y);
            sizez = (int) Mathf.Round(2 * Extents.z);
        }

        /// <summary>
        /// A plain Prop whose extents are looked up in the cache under the prefab name "dummy".
        /// </summary>
        public static RoomFeatureDungeon CreateDummy()
        {
            return new RoomFeatureDungeon("dummy", RoomFeatureType.Prop);
        }

        /// <summary>
        /// The same dummy at the given grid coordinates; its worldTransform is left as is.
        /// </summary>
        public static RoomFeatureDungeon CreateDummy(int x, int y, int z)
        {
            var rm = RoomFeatureDungeon.CreateDummy();
            rm.x = x;
            rm.y = y;
            rm.z = z;
            return rm;
        }

        /// <summary>
        /// Checks run in this order: an already searched feature only shows a notice, a fully
        /// flooded room then charges the player for the attempt, and a dark room blocks the search
        /// unless the feature allows it. Because the flood charge comes before the light check, a
        /// search refused for darkness is still charged underwater.
        /// </summary>
        public void OnClick(SceneDungeon sceneDungeon)
        {
            if (hasBeenSearched)
            {
                Game.Instance.Notice("Nothing else here", false);
                return;
            }

            if (sceneDungeon.dungeon.currentCard.roomIsfullyFlooded)
            {
                UpdateUnderWaterPoints();
            }

            if (!canInteractWithInDarkRoom)
            {
                if (!sceneDungeon.dungeon.CheckLight())
                {
                    Game.Instance.Notice("You can't search in the dark", true);
                    return;
                }
            }

            OnClickInternal(sceneDungeon);
        }

        /// <summary>
        /// Springs the trap instead of searching when Trapped. Subclasses can override this to
        /// react in another way.
        /// </summary>
        protected virtual void OnClickInternal(SceneDungeon sceneDungeon)
        {
            if (Trapped)  
            {
                sceneDungeon.SpringTrap(this);
            }
            else
            {
                sceneDungeon.dungeon.Search(this);
            }
        }

        /// <summary>
        /// The base rule needs either items to find or a description to show.
        /// </summary>
        public virtual bool IsClickable()
        {
            return HasItem || clickDescription != null;
        }

        /// <summary>
        /// Picks a template and fills it in: with name "chest", "The &lt;&gt; is poorly made."
        /// becomes "The chest is poorly made." Replace swaps every occurrence, so a template with
        /// two "&lt;&gt;" gets the name twice. An emotion is drawn even for templates that have no
        /// "[bademotion]". A null name removes the placeholder.
        /// </summary>
        public virtual void GenerateClickDescription(System.Random random)
        {
            clickDescription = random.ChooseOne(mundaneDescriptions);
            clickDescription = clickDescription.Replace("<>", name);
            clickDescription = clickDescription.Replace("[bademotion]", random.ChooseOne(badEmotion));
        }

        /// <summary>
        /// Charges one action point per attempt while any remain, and once they reach zero deals 2
        /// physical damage instead.
        /// </summary>
        public void UpdateUnderWaterPoints()
        {
            if (Game.Instance.player.ActionPoints > 0)
            {
                Game.Instance.player.ActionPoints -= 1;
            }
            else
            {
                Game.Instance.player.TakeDamage(new Damage(2, new List<DamageType> { DamageType.Physical }));
            }
        }

        /// <summary>
        /// MemberwiseClone copies every field shallowly. Children, parent, worldTransform,
        /// gameObject, coordinates and items are then reset or cloned, so the copy has its own
        /// tree, transform and loot. Other reference fields stay shared with the source, including
        /// _extents, tags, the choice lists, the anchors and allowedRotationAngles. The base
        /// version does not use random.
        /// </summary>
        public virtual RoomFeatureDungeon CreateNewInstanceFrom(System.Random random)
        {
            RoomFeatureDungeon rf = (RoomFeatureDungeon)MemberwiseClone();
            rf.children = new List<RoomFeatureDungeon>();
            rf.parent = null;

            rf.worldTransform = this.worldTransform.Clone();

            rf.gameObject = null;
            rf.coordinates = new List<DV3>();
            rf.items = new List<Reward>();

            return rf;
        }

        /// <summary>
        /// Writes the raw grid position into the transform without room.Translate, unlike the
        /// placement methods.
        /// </summary>
        public void CopyToTransform()
        {
            worldTransform.position.x = x;
            worldTransform.position.y = y;
            worldTransform.position.z = z;
        }

        /// <summary>
        /// "Props/Chest" gives "Chest". A path with no slash gives the whole string, because
        /// LastIndexOf returns -1 and the substring starts at 0.
        /// </summary>
        public string ExtractNameFromPrefab()
        {
            return prefab.Substring(prefab.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// Picks a random cell that keeps the footprint at least one cell inside each wall, then
        /// hands off to the overload with y 0. For sizex 3 in a room 10 wide, halfX is 1 and x
        /// comes from RandomRange(2, 8). A feature as wide as the room makes the minimum exceed the
        /// maximum and returns false before any state changes. The check uses the sizes from before
        /// rotation.
        /// </summary>
        public virtual bool Place(System.Random random, DungeonRoomModel room)
        {
            int halfX = sizex / 2;
            int minX = halfX + 1;
            int maxX = (int)room.width - halfX - 1;
            int halfZ = sizez / 2;
            int minZ = halfZ + 1;
            int maxZ = (int)room.length - halfZ - 1;

            if (minX > maxX || minZ > maxZ)
            {
                return false;
            }

            x = random.RandomRange(minX, maxX);
            z = random.RandomRange(minZ, maxZ);
            return Place(random, room, x, 0, z);
        }

        /// <summary>
        /// Order matters here. Rotation is chosen first, then the footprint is swapped for quarter
        /// turns, and only then does the room test and record the feature. The world position and
        /// jitter are applied only when the room accepts it.
        /// </summary>
        public bool Place(System.Random random, DungeonRoomModel room, float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;

            ModifyRotation(random, room);

            // A rotation of exactly 90 or more, or -90 or less, counts as turned: 90 or -95 swaps
            // sizex and sizez, while 75 from jitter does not.
            if (worldTransform.rotation.y >= 90 || worldTransform.rotation.y <= -90)
            {
                var temp = sizez;
                sizez = sizex;
                sizex = temp;
            }

            // The room model decides whether the spot is free. The world position and
            // ModifyPlacement follow only when it accepts.
            bool success = room.AddRoomFeature(random, this);
            if (success)
            {
                worldTransform.position = room.Translate(this);
                ModifyPlacement(random, room);
            }

            return success;
        }

        /// <summary>
        /// The base rule lets a feature overlap only its own parent; overrides can widen this.
        /// </summary>
        public virtual bool CanCoexistWith(RoomFeatureDungeon other)
        {
            if (other == parent)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports true only for wall props and doors.
        /// </summary>
        public bool CanCollideWithWall()
        {
            return (type == RoomFeatureType.WallProp || type == RoomFeatureType.Door);
        }

        /// <summary>
        /// With allowed angles, one is picked and, unless Y is frozen, a RandomRange(-15, 15)
        /// offset is added. Without them and with Y unfrozen, a d10() of 3 or less sets Y to 90,
        /// and otherwise the current value is kept. The sign is then flipped at random, and a d6()
        /// of 4 or more lets the room fudge Y further. For example, a d10 of 2 and a Choose of -1
        /// give -90, which Place treats as a quarter turn. With no allowed angles and Y frozen, the
        /// rotation is left untouched.
        /// </summary>
        private void ModifyRotation(System.Random random, DungeonRoomModel room)
        {            
            if (allowedRotationAngles != null && allowedRotationAngles.Count > 0)
            {
                worldTransform.rotation.y = random.ChooseOne(allowedRotationAngles);
                if (!freezeRotationY)
                {
                    worldTransform.rotation.y += random.RandomRange(-15, 15);
                }
            }
            else if (!freezeRotationY)
            {
                if (random.d10() <= 3)
                {
                    worldTransform.rotation.y = 90;
                }

                worldTransform.rotation.y *= random.Choose(1, -1);
                if (random.d6() >= 4)
                {
                    room.FudgeRotationY(random, this);
                }
            }
        }
        /// <summary>
        /// Falls back to the last segment of the prefab path when name is null or empty.
        /// </summary>
        public string GetName()
        {
            if (name != "" && name != null)
            {
                return name;
            }

            return ExtractNameFromPrefab();
        }

        /// <summary>
        /// Turns an integer cell into the feature's grid position by adding 0.5 to x and 1 to z: _x
        /// 3 and _z 4 give x 3.5 and z 5. The world position is set before the room is asked, and
        /// no rotation or jitter is applied.
        /// </summary>
        public bool PlaceExactlyAt(System.Random random, DungeonRoomModel room, float _x, float _y, float _z, bool allowWall = false)
        {
            x = _x + 0.5f;
            y = _y;
            z = _z + 1;

            worldTransform.position = room.Translate(this);
            return room.AddRoomFeature(random, this, allowWall);
        }

        /// <summary>
        /// Uses the same position conversion as PlaceExactlyAt, but calls the room's forced add and
        /// returns no result.
        /// </summary>
        public void ForcePlace(System.Random random, DungeonRoomModel room, float _x, float _y, float _z, bool allowWall = false)
        {
            x = _x + 0.5f;
            y = _y;
            z = _z + 1;

            worldTransform.position = room.Translate(this);
            room.AddRoomFeatureForced(random, this, allowWall);
        }

        /// <summary>
        /// Nudges the world position on x and z, each by its own RandomPercent(-30, 30) draw; y is
        /// untouched.
        /// </summary>
        public virtual void ModifyPlacement(System.Random random, DungeonRoomModel room)
        {
            float tx = 0;
            float tz = 0;

            tx = random.RandomPercent(-30, 30);
            tz = random.RandomPercent(-30, 30);

            worldTransform.position.x += tx;
            worldTransform.position.z += tz;
        }

        /// <summary>
        /// Does nothing in the base class.
        /// </summary>
        public virtual void FillAnchoredPoints(System.Random random, DungeonRoomModel model)
        {
        }

        /// <summary>
        /// Does nothing in the base class; overrides receive the depth limit and the current depth.
        /// </summary>
        public virtual void RecursivelyFillAnchorPoints(System.Random random, DungeonRoomModel model, int maxDepth, int depth = 0)
        {

        }

        public void SetPosition(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public DV3 GetPosition()
        {
            return new DV3(x, y, z);
        }

        /// <summary>
        /// Rounds before both the check and the add, so two positions that round to the same cell
        /// are stored once.
        /// </summary>
        public void AddCoordinate(DV3 position)
        {
            if (!coordinates.Contains(position.Round()))
            {
                coordinates.Add(position.Round());
            }
        }

        #region Fudge Functions

        /// <summary>
        /// Multiplies _f by one plus a RandomPercent(-percent, percent) draw, so a draw of 0
        /// returns _f unchanged.
        /// </summary>
        protected float Fudge(System.Random random, float _f, int percent)
        {
            float mult = 0;

            mult = random.RandomPercent(-percent, percent);

            return _f * (mult + 1);
        }

        /// <summary>
        /// Returns without change when d6() is 2 or less. Otherwise it adds mult * 100 to the Z
        /// rotation, with mult drawn from RandomPercent(-6, 6, 2).
        /// </summary>
        protected void FudgeRotationZ(System.Random random, DTransform d)
        {
            if (random.d6() <= 2)
            {
                return;
            }

            float mult = 0;

            mult = random.RandomPercent(-6, 6, 2);

            d.rotation.z += (mult * 100);
        }

        /// <summary>
        /// Unlike the other fudges this returns a new value instead of editing a transform. A d6()
        /// of 2 or less returns d unchanged, and the offset mult * 100 is truncated to an int
        /// before it is added.
        /// </summary>
        protected int FudgeRotationY(System.Random random, int d)
        {
            if (random.d6() <= 2)
            {
                return d;
            }

            float mult = 0;

            mult = random.RandomPercent(-90, 90);

            return d + (int)(mult * 100);
        }

        /// <summary>
        /// Skips only when d6() is below 2, a narrower skip than in the Z and Y versions.
        /// </summary>
        protected void FudgeRotationX(System.Random random, DTransform d)
        {
            if (random.d6() < 2)
            {
                return;
            }

            float mult = 0;

            mult = random.RandomPercent(-10, 10);

            d.rotation.x += (mult * 100);
        }

        #endregion

        #region More Fudge Functions

        //Fudge position of object in engine. High precision, runnning use on anchor points, not rotations/positions!
        public void FudgeLocation(System.Random random, Vector3 min, Vector3 max, int precision = 1000)
        {
            worldTransform.position.x += random.RandomRangePrecision(min.x, max.x, precision);
            worldTransform.position.y += random.RandomRangePrecision(min.y, max.y, precision);
            worldTransform.position.z += random.RandomRangePrecision(min.z, max.z, precision);
        }

        /// <summary>
        /// Adds a separate random offset on each axis between min and max at the given precision,
        /// on top of the current rotation.
        /// </summary>
        public void FudgeRotation(System.Random random, Vector3 min, Vector3 max, int precision = 1000)
        {
            worldTransform.rotation.x += random.RandomRangePrecision(min.x, max.x, precision);
            worldTransform.rotation.y += random.RandomRangePrecision(min.y, max.y, precision);
            worldTransform.rotation.z += random.RandomRangePrecision(min.z, max.z, precision);
        }
        #endregion

        /// <summary>
        /// Copies t's position and rotation values into the child's own transform, so later changes
        /// to t do not move the child. It then links the two in both directions and marks the child
        /// with 'c'.
        /// </summary>
        protected void AddChild(RoomFeatureDungeon c, DTransform t)
        {
            c.symbol = 'c';

            c.worldTransform.position.x = t.position.x;
            c.worldTransform.position.y = t.position.y;
            c.worldTransform.position.z = t.position.z;

            c.worldTransform.rotation.x = t.rotation.x;
            c.worldTransform.rotation.y = t.rotation.y;
            c.worldTransform.rotation.z = t.rotation.z;

            children.Add(c);
            c.parent = this;
        }

        /// <summary>
        /// Unlinks the two in both directions and drops the child from the room's feature and
        /// searchable lists when present. The child's own children stay attached to it.
        /// </summary>
        public void RemoveChild(RoomFeatureDungeon child, DungeonRoomModel room)
        {
            children.Remove(child);
            child.parent = null;
            if (room.roomFeatures.Contains(child))
            {
                room.roomFeatures.Remove(child);
            }

            if (room.searchables.Contains(child))
            {
                room.searchables.Remove(child);
            }
        }

        /// <summary>
        /// Depth-first list of every feature below this one, each listed once, starting from this
        /// feature's children.
        /// </summary>
        public List<RoomFeatureDungeon> GetAllDescendants()
        {
            List<RoomFeatureDungeon> descendants = new List<RoomFeatureDungeon>();
            AddMyChildrenToTheDescendantsList(descendants);
            return descendants;
        }

        /// <summary>
        /// Recursion stops at a feature whose children are all already collected, which also ends
        /// any cycle.
        /// </summary>
        private void AddMyChildrenToTheDescendantsList(List<RoomFeatureDungeon> descendants)
        {
            var newChildren = this.children.Except(descendants); // If this object is the parent of multiple other objects, then this object is added more than once, thus creating an infinite loop.
            if (newChildren.None()) return;
            // Add unique elements to addressable list
            foreach (RoomFeatureDungeon child in newChildren)
            {
                if (!descendants.Contains(child)) descendants.Add(child);
                child.AddMyChildrenToTheDescendantsList(descendants);
            }
        }

        /// <summary>
        /// Collects the whole subtree before detaching anything, so no loop walks a children list
        /// while it changes. Each descendant is removed from its own parent and from the room,
        /// which leaves every children list in the subtree empty.
        /// </summary>
        public void ResetChildren(DungeonRoomModel room)
        {
            foreach (RoomFeatureDungeon child in GetAllDescendants())
            {
                child.parent.RemoveChild(child, room);
            }
        }

        /// <summary>
        /// Formats the name followed by the grid position, for example "Chest (3.5, 0, 5)".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} ({1}, {2}, {3})", name, x, y, z);
        }

        /// <summary>
        /// Repeated calls leave the flag true and do nothing more.
        /// </summary>
        public virtual void FinalizeFloorspaceCoordinates()
        {
            if (!coordinatesFinalized)
            {
                coordinatesFinalized = true;
            }
        }

        /// <summary>
        /// Clones _extents first because copies from CreateNewInstanceFrom share it, then resolves
        /// the height. A y of float.MaxValue means the full room height and becomes room.height -
        /// 0.5. A chimney taller than the room is capped to the same value, so with room.height 4 a
        /// chimney of extents.y 6 becomes 3.5.
        /// </summary>
        public void GetReadyForPlacement(DungeonRoomModel room)
        {
            _extents = _extents.Clone();
            if (Extents.y == float.MaxValue)
            {
                Extents.y = room.height - 0.5f;
            }

            if (isChimney && Extents.y > room.height)
            {
                Extents.y = (room.height - 0.5f);
            }
        }

        /// <summary>
        /// Works entirely on rf and room, not on this instance. It rebuilds rf.coordinates from
        /// every integer cell inside the feature's box, with the extents first scaled to 90% on all
        /// three axes.
        /// </summary>
        public void AssignMapCoordinates(DV3 position, RoomFeatureDungeon rf, DungeonRoomModel room)
        {
            //The positions of the sharp edges turned out to break A* 
            DV3 extents = rf.Extents * 0.9f;

            float lowerMargin = 0.5f;
            // Reaches from 0.5 below position.y to twice the scaled half-height plus 0.5 above it.
            // Chimneys and full-height features are capped at room.height - 0.5.
            float upperMargin = (2 * extents.y) + 0.5f;
            if (rf.isChimney || rf.Extents.y == float.MaxValue)
            {
                upperMargin = Mathf.Min(upperMargin, room.height - 0.5f); // To prevent chimneys from reserving space on the floor above it.
            }

            DV3 Max = position + new DV3(extents.x, upperMargin, extents.z);
            DV3 Min = position - new DV3(extents.x, lowerMargin, extents.z);

            // Within 10 degrees of 0 or 180 the x and z extents are applied swapped; at other
            // angles the first assignment stands.
            if (!BoundsNeedsToBeFlipped(rf))
            {
                Max = position + new DV3(extents.z, upperMargin, extents.x);
                Min = position - new DV3(extents.z, lowerMargin, extents.x);
            }

            //Wall feature's extents are the dimensions of the whole wall.
            if (rf.type == RoomFeatureType.WallProp)
            {
                Max.y = position.y + extents.y + 0.5f;
                Min.y = position.y - extents.y + 0.5f;
            }

            rf.coordinates = new List<DV3>();

            // The casts truncate toward zero and the upper bounds are inclusive. With raw extents
            // (1, 1, 0.5), scaled to (0.9, 0.9, 0.45), position (5, 0, 5) and a rotation near 0:
            // Max is (5.45, 2.3, 5.9) and Min is (4.55, -0.5, 4.1). So y takes 0 to 2, x takes 4
            // to 5 and z takes 4 to 5, giving 12 cells.
            for (int yy = (int)Min.y; yy <= Max.y; yy++)
            {
                for (int xx = (int)Min.z; xx <= Max.z; xx++)
                {
                    for (int zz = (int)Min.x; zz <= Max.x; zz++)
                    {
                        rf.AddCoordinate(new DV3(zz, yy, xx));
                    }
                }
            }

            // Out-of-bounds cells are gathered first and removed afterwards, because a List cannot
            // change while foreach walks it.
            if (rf.isChimney)
            {
                var removed = new List<DV3>();
                foreach (DV3 cord in rf.coordinates)
                {
                    if (room.floorspace.IsOutOfBounds((int)cord.x, (int)cord.y, (int)cord.z))
                    {
                        removed.Add(cord);
                    }
                }

                foreach (DV3 d in removed)
                {
                    rf.coordinates.Remove(d);
                }
            }
        }

        /// <summary>
        /// True within 10 degrees either side of 0 or 180 after wrapping, so -175 and 355 both
        /// count.
        /// </summary>
        private bool BoundsNeedsToBeFlipped(RoomFeatureDungeon rf)
        {
            float angle = rf.worldTransform.rotation.y;
            float margin = 10;

            if (AngleIsNear(angle, 0, margin) || AngleIsNear(angle, 180, margin))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Wraps both angles into 0 to 360. When the window crosses 0 or 360, it shifts both by 180
        /// and retries, so the comparison stays a simple range test. Example: angle 355 with target
        /// 0 gives a min of -10, so it retries with 535 and 180. The 535 wraps to 175, which lies
        /// in 170 to 190. A margin outside 0 to 90 is logged but still used.
        /// </summary>
        private bool AngleIsNear(float angle, float target, float margin)
        {
            if (margin < 0 || margin > 90)
            {
                Debug.LogError("ERROR: AngleIsNear's parameter margin should be between 0 and 90. [" + margin + "]");
            }

            angle = angle % 360;
            target = target % 360;

            if (angle < 0)
            {
                angle += 360;
            }

            if (target < 0)
            {
                target += 360;
            }

            float min = target - margin;
            float max = target + margin;

            if (min < 0)
            {
                return AngleIsNear(angle + 180, target + 180, margin);
            }

            if (max > 360)
            {
                return AngleIsNear(angle - 180, target - 180, margin);
            }

            if ((angle >= min) && (angle <= max))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors x around the room's centre and shifts z by half the length, each with a
        /// half-cell offset. With width 10 and length 8, (2, 0, 1) maps to (3.5, 0, 5.5).
        /// </summary>
        public DV3 ToMapCoordinates(DV3 pos, DungeonRoomModel model)
        {
            return new DV3(model.width / 2 - pos.x + 0.5f, pos.y, model.length / 2 + pos.z + 0.5f);
        }
        /// <summary>
        /// Undoes ToMapCoordinates on x and z: in the same room, (3.5, 0, 5.5) returns to (2, 0,
        /// 1). Both formulas share the same half-size and half-cell terms, so the inverse holds
        /// whatever the width and length.
        /// </summary>
        public DV3 ToWorldCoordinates(DV3 pos, DungeonRoomModel model)
        {
            return new DV3(model.width / 2 - pos.x + 0.5f, pos.y, pos.z - model.length / 2 - 0.5f);
        }

        /// <summary>
        /// Base features never highlight; overrides decide from the dungeon state.
        /// </summary>
        public virtual bool ShouldHighlight(Dungeon dungeon)
        {
            return false;
        }

        /// <summary>
        /// Returns the id already issued when this object was met earlier in the save, so linked
        /// features such as a parent and its children give one row each. Otherwise a new row with a
        /// fresh id goes to SaveRow before its fields are filled. Filling then saves the extents,
        /// transform, parent and trap through their own CreateDataRow.
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            RoomFeatureDungeonDataRow row = new RoomFeatureDungeonDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetDungeonRoomFeatureRow(this);
            return row.id;
        }
        /// <summary>
        /// Second loading pass after Extract: turns the saved ids back into objects through
        /// GameSaveSystem.GetById. Id 0 is how a null reference was written. A row that resolves to
        /// another type becomes null through the as cast.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            var r = row as RoomFeatureDungeonDataRow;
            children.ToReferencedObject<RoomFeatureDungeon>(r.children);
            items.ToReferencedObject<Reward>(r.items);
            coordinates.ToReferencedObject<DV3>(r.coordinates);
            anchorsTop.ToReferencedObject<DTransform>(r.anchorsTop);
            anchorsSide.ToReferencedObject<DTransform>(r.anchorsSide);
            _extents = GameSaveSystem.GetById(r._extents) as DV3;
            worldTransform = GameSaveSystem.GetById(r.worldTransform) as DTransform;
            parent = GameSaveSystem.GetById(r.parent) as RoomFeatureDungeon;
            Trap = GameSaveSystem.GetById(r.Trap) as Trap;
        }

        /// <summary>
        /// Flat saved form of a feature: value fields are copied as they are, object references
        /// become ulong ids, and enums are stored as ints.
        /// </summary>
        public class RoomFeatureDungeonDataRow : BaseDataRow
        {
            public ulong _extents;
            public float x;
            public float y;
            public float z;
            public ulong worldTransform;
            public int sizex;
            public int sizey;
            public int sizez;
            public float northWallOffset;
            public List<ulong> children = new List<ulong>();
            /// <summary>
            /// Each DefaultValue attribute in this row repeats the field's own initializer.
            /// </summary>
            [DefaultValue('c')]
            public char symbol = 'c';
            public string name;
            public string prefab;
            public bool centerItem;
            public bool fillAvailableSpace;
            public bool requireChildrenToBePlaced;
            public string anchorRegion;
            public bool againstWall;
            public int placed;
            public List<string> sideChoices = new List<string>();
            public List<string> topChoices = new List<string>();
            public List<string> tags = new List<string>();
            [DefaultValue("")]
            public string container = "";
            public List<ulong> items = new List<ulong>();
            public ulong parent;
            [DefaultValue(true)]
            public bool isPhantom = true;
            public bool isPhantomButHonorsReservedSpace = false;
            public bool isChimney = false;
            public bool blocksBaseboards = false;
            public int floorspaceID = 0;
            public string clickDescription;
            public bool hasBeenSearched = false;
            /// <summary>
            /// Holds the feature's ID field.
            /// </summary>
            public int InstanceID = 0;
            public bool Trapped = false;
            public ulong Trap;
            public int lootChance = 0; // 0 is do not process here
            [DefaultValue(5)]
            public int trapChance = 5;
            public List<ulong> coordinates = new List<ulong>();
            [DefaultValue(true)]
            public bool coordinatesFinalized = true;
            public bool freezeRotationX = false;
            public bool freezeRotationY = false;
            public bool freezeRotationZ = false;
            public List<float> allowedRotationAngles = new List<float>();
            public bool modifyPlacement = false;
            public bool canInteractWithInDarkRoom = false;
            public List<ulong> anchorsTop = new List<ulong>();
            public List<ulong> anchorsSide = new List<ulong>();
            [DefaultValue(1)]
            public int type = 1;
            public int facing;
            /// <summary>
            /// Each new row takes a fresh id from GameSaveSystem and records its own type name in
            /// rowType.
            /// </summary>
            public RoomFeatureDungeonDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(RoomFeatureDungeonDataRow).ToString();
            }
            /// <summary>
            /// Builds a bare feature through the parameterless constructor and copies the value
            /// fields. References stay at their initializers until FillReference runs.
            /// </summary>
            public override ISaveable Extract()
            {
                RoomFeatureDungeon val = new RoomFeatureDungeon();
                SetDungeonRoomFeature(val);
                return val;
            }
            /// <summary>
            /// Reference lists and objects are turned into ids first, through ToID and each
            /// object's CreateDataRow, and plain values are copied after. The string and float
            /// lists are assigned, not copied, so the row holds the same list instances as the
            /// feature.
            /// </summary>
            public virtual void SetDungeonRoomFeatureRow(RoomFeatureDungeon roomFeatureDungeon)
            {
                children.ToID<RoomFeatureDungeon>(roomFeatureDungeon.children);
                items.ToID<Reward>(roomFeatureDungeon.items);
                coordinates.ToID<DV3>(roomFeatureDungeon.coordinates);
                anchorsTop.ToID<DTransform>(roomFeatureDungeon.anchorsTop);
                anchorsSide.ToID<DTransform>(roomFeatureDungeon.anchorsSide);
                // A null reference is written as id 0.
                _extents = roomFeatureDungeon._extents?.CreateDataRow() ?? 0;
                worldTransform = roomFeatureDungeon.worldTransform?.CreateDataRow() ?? 0;
                parent = roomFeatureDungeon.parent?.CreateDataRow() ?? 0;
                Trap = roomFeatureDungeon.Trap?.CreateDataRow() ?? 0;
                x = roomFeatureDungeon.x;
                y = roomFeatureDungeon.y;
                z = roomFeatureDungeon.z;
                sizex = roomFeatureDungeon.sizex;
                sizey = roomFeatureDungeon.sizey;
                sizez = roomFeatureDungeon.sizez;
                northWallOffset = roomFeatureDungeon.northWallOffset;
                symbol = roomFeatureDungeon.symbol;
                name = roomFeatureDungeon.name;
                prefab = roomFeatureDungeon.prefab;
                centerItem = roomFeatureDungeon.centerItem;
                fillAvailableSpace = roomFeatureDungeon.fillAvailableSpace;
                requireChildrenToBePlaced = roomFeatureDungeon.requireChildrenToBePlaced;
                anchorRegion = roomFeatureDungeon.anchorRegion;
                againstWall = roomFeatureDungeon.againstWall;
                placed = roomFeatureDungeon.placed;
                container = roomFeatureDungeon.container;
                isPhantom = roomFeatureDungeon.isPhantom;
                isPhantomButHonorsReservedSpace = roomFeatureDungeon.isPhantomButHonorsReservedSpace;
                isChimney = roomFeatureDungeon.isChimney;
                blocksBaseboards = roomFeatureDungeon.blocksBaseboards;
                floorspaceID = roomFeatureDungeon.floorspaceID;
                clickDescription = roomFeatureDungeon.clickDescription;
                hasBeenSearched = roomFeatureDungeon.hasBeenSearched;
                InstanceID = roomFeatureDungeon.ID;
                Trapped = roomFeatureDungeon.Trapped;
                lootChance = roomFeatureDungeon.lootChance;
                trapChance = roomFeatureDungeon.trapChance;
                coordinatesFinalized = roomFeatureDungeon.coordinatesFinalized;
                freezeRotationX = roomFeatureDungeon.freezeRotationX;
                freezeRotationY = roomFeatureDungeon.freezeRotationY;
                freezeRotationZ = roomFeatureDungeon.freezeRotationZ;
                modifyPlacement = roomFeatureDungeon.modifyPlacement;
                canInteractWithInDarkRoom = roomFeatureDungeon.canInteractWithInDarkRoom;
                allowedRotationAngles = roomFeatureDungeon.allowedRotationAngles;
                sideChoices = roomFeatureDungeon.sideChoices;
                topChoices = roomFeatureDungeon.topChoices;
                tags = roomFeatureDungeon.tags;
                type = (int)roomFeatureDungeon.type;
                facing = (int)roomFeatureDungeon.facing;
            }
            /// <summary>
            /// Copies back only plain values and the shared lists. Parent, children, items,
            /// coordinates, anchors, extents, transform and trap are left for FillReference.
            /// </summary>
            public virtual void SetDungeonRoomFeature(RoomFeatureDungeon roomFeatureDungeon)
            {
                roomFeatureDungeon.x = x;
                roomFeatureDungeon.y = y;
                roomFeatureDungeon.z = z;
                roomFeatureDungeon.sizex = sizex;
                roomFeatureDungeon.sizey = sizey;
                roomFeatureDungeon.sizez = sizez;
                roomFeatureDungeon.northWallOffset = northWallOffset;
                roomFeatureDungeon.symbol = symbol;
                roomFeatureDungeon.name = name;
                roomFeatureDungeon.prefab = prefab;
                roomFeatureDungeon.centerItem = centerItem;
                roomFeatureDungeon.fillAvailableSpace = fillAvailableSpace;
                roomFeatureDungeon.requireChildrenToBePlaced = requireChildrenToBePlaced;
                roomFeatureDungeon.anchorRegion = anchorRegion;
                roomFeatureDungeon.againstWall = againstWall;
                roomFeatureDungeon.placed = placed;
                roomFeatureDungeon.container = container;
                roomFeatureDungeon.isPhantom = isPhantom;
                roomFeatureDungeon.isPhantomButHonorsReservedSpace = isPhantomButHonorsReservedSpace;
                roomFeatureDungeon.isChimney = isChimney;
                roomFeatureDungeon.blocksBaseboards = blocksBaseboards;
                roomFeatureDungeon.floorspaceID = floorspaceID;
                roomFeatureDungeon.clickDescription = clickDescription;
                roomFeatureDungeon.hasBeenSearched = hasBeenSearched;
                roomFeatureDungeon.ID = InstanceID;
                roomFeatureDungeon.Trapped = Trapped;
                roomFeatureDungeon.lootChance = lootChance;
                roomFeatureDungeon.trapChance = trapChance;
                roomFeatureDungeon.coordinatesFinalized = coordinatesFinalized;
                roomFeatureDungeon.freezeRotationX = freezeRotationX;
                roomFeatureDungeon.freezeRotationY = freezeRotationY;
                roomFeatureDungeon.freezeRotationZ = freezeRotationZ;
                roomFeatureDungeon.modifyPlacement = modifyPlacement;
                roomFeatureDungeon.canInteractWithInDarkRoom = canInteractWithInDarkRoom;
                roomFeatureDungeon.allowedRotationAngles = allowedRotationAngles;
                roomFeatureDungeon.sideChoices = sideChoices;
                roomFeatureDungeon.topChoices = topChoices;
                roomFeatureDungeon.tags = tags;
                // The int casts to the enums are unchecked, so a stored value with no matching
                // member is kept as a bare number.
                roomFeatureDungeon.type = (RoomFeatureType)type;
                roomFeatureDungeon.facing = (WallFacing)facing;
            }
        }
    }
}
