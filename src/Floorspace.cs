/*
 * Models a room as a grid of RoomBlock cells keyed in (z, x, y) order, padded with wall cells and
 * an extra row, and tracks the free stretches along the North, West and East walls as
 * PartitionBlock lists. The Pick methods find a wall-side center for a feature: they keep
 * partitions longer than the feature, turn a position along the wall into a center with
 * GetPlaceNearWall and test its box with SpotIsAvailable. CanPlace and CanPlaceChild dry-run a
 * feature's coordinates through CanFillSpot; FillSpace then writes cells, cuts partitions and
 * recurses into children, dropping those that don't fit. Saving stores dimensions and the cell map
 * as row ids, rebuilt by Extract and then FillReference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class Floorspace : ISaveable {
		/// <summary>
		/// A free stretch along one wall, from start to end on that wall's running axis (x for
		/// North, z for West and East); Split carves occupied spans out of it.
		/// </summary>
		public class PartitionBlock {
			public float start;
			public float end;

			public PartitionBlock(float start, float end) {
				this.start = start;
				this.end = end;
			}

			/// <summary>
			/// Both ends are excluded, so a position equal to start or end belongs to no block, and
			/// UpdatePartitions then finds nothing to cut.
			/// </summary>
			public bool Contains(float x) {
				return x > start && x < end;
			}

			/// <summary>
			/// Removes the span [start, end] (the parameters, not the fields) and returns what is
			/// left on either side. A span of 1 or less leaves the block whole, and pieces shorter
			/// than 1 are dropped, so the result can be empty. Example: [1,9] split by (4,6) gives
			/// [1,4] and [6,9]; split by (0,8) gives only [8,9].
			/// </summary>
			public List<PartitionBlock> Split(float start, float end) {
				if (end - start <= 1) {
					return new List<PartitionBlock> { this };
				}

				PartitionBlock block1 = new PartitionBlock(this.start, start);
				PartitionBlock block2 = new PartitionBlock(end, this.end);
				List<PartitionBlock> list = new List<PartitionBlock>();

				if (block1.Size() >= 1) {
					list.Add(block1);
				}
				if (block2.Size() >= 1) {
					list.Add(block2);
				}

				return list;
			}

			public float Size() {
				return end - start;
			}

			public override string ToString() {
				return "[" + start + "," + end + "]";
			}
		}

		/// <summary>
		/// Incremented on every FillSpace call, recursive ones included, and stamped as
		/// floorspaceID on the feature whose cells that call writes.
		/// </summary>
		private int nextId;
		/// <summary>
		/// Dimensions are stored already padded (width with both side wall columns, length with the
		/// extra row), and the getters return these padded values.
		/// </summary>
		private int width;
		private int height;
		private int length;
		Dictionary<DV3, RoomBlock> roomspace = new Dictionary<DV3, RoomBlock>();  //[z][x][y]
		/// <summary>
		/// Holds entries for North, West and East only; indexing with South or None throws
		/// KeyNotFoundException.
		/// </summary>
		Dictionary<WallFacing, List<PartitionBlock>> wallPartitions;

		/// <summary>
		/// Leaves the dimensions at zero and wallPartitions null; DataRow.Extract sets the scalars
		/// and FillReference fills roomspace.
		/// </summary>
		[ForSerializationOnly]
		private Floorspace() {
		}

		/// <summary>
		/// Pads the requested size: length gains one row for the door and width two wall columns,
		/// so Floorspace(10, 6, 3) builds an 11 x 8 x 3 grid. Every cell first becomes floor, then
		/// wall blocks overwrite the z = 0 row and the x = 0 and x = width - 1 columns at every
		/// height.
		/// </summary>
		public Floorspace(int length, int width, int height) {
			nextId = 0;

			length += 1; //extra off the end for door; which goes to length+1
			width += 2; //add extra wall
			this.width = width;
			this.length = length;
			this.height = height;

			for (int i = 0; i < GetRoomLength(); i++) {
				for (int j = 0; j < GetRoomWidth(); j++) {
					for (int k = 0; k < GetRoomHeight(); k++) {
						roomspace[new DV3(i, j, k)] = new EmptyRoomBlock();
					}
				}
			}

			//west wall
			for (int j = 1; j < this.width + 1; j++) {
				for (int k = 0; k < this.height; k++) {
					roomspace[new DV3(0, j, k)] = new EmptyWallBlock();
				}
			}
			//north wall
			for (int i = 1; i < this.length + 1; i++) {
				for (int k = 0; k < this.height; k++) {
					roomspace[new DV3(i, 0, k)] = new EmptyWallBlock();
				}
			}
			//east wall
			for (int i = 1; i < this.length + 1; i++) {
				for (int k = 0; k < this.height; k++) {
					roomspace[new DV3(i, this.width - 1, k)] = new EmptyWallBlock();
				}
			}

			// Initial free stretches: North runs along x from 1 to width - 2 and West and East
			// along z from 1 to length, giving [1,6] and [1,11] for the 11 x 8 example.
			PartitionBlock partitionNorth = new PartitionBlock(1, GetRoomWidth() - 2);
			PartitionBlock partitionWest = new PartitionBlock(1, GetRoomLength());
			PartitionBlock partitionEast = new PartitionBlock(1, GetRoomLength());
			wallPartitions = new Dictionary<WallFacing, List<PartitionBlock>> {
				{ WallFacing.North, new List<PartitionBlock> { partitionNorth } },
				{ WallFacing.West, new List<PartitionBlock> { partitionWest } },
				{ WallFacing.East, new List<PartitionBlock> { partitionEast } }
			};
		}

		/// <summary>
		/// Writes rf into the grid and then its children. Each non-phantom coordinate is checked
		/// with CanFillSpot; on success the feature is added to that cell, the wall partitions are
		/// cut and AddedRoomFeature is broadcast, once per cell. The first refused cell ends the
		/// call, so no children are tried; phantoms skip the cell loop but still place their
		/// children. depth only sets log indentation.
		/// </summary>
		public void FillSpace(RoomFeatureDungeon rf, DungeonRoomModel room, RoomFeatureDungeon parent = null, bool allowWalls = false, int depth = 0) {
			string reason = "";

			// Bumped before any check, so ids advance even for calls that write nothing.
			this.nextId++;

			// A feature with no coordinates does nothing here, children included.
			if (rf.coordinates.Count > 0) {
				rf.FinalizeFloorspaceCoordinates();

				// allowWalls is passed into every recursive call, so once a feature may touch
				// walls its whole subtree may too.
				if (rf.CanCollideWithWall()) allowWalls = true;

				foreach (DV3 spot in rf.coordinates) {
					// With these locals, DV3(y, z, x) below equals DV3(spot.z, spot.x, spot.y),
					// the (z, x, y) key order that Get and CanFillSpot use.
					int z = (int)spot.x;
					int x = (int)spot.y;
					int y = (int)spot.z;

					if (!rf.isPhantom) {
						if (CanFillSpot(spot, rf, out reason, parent, allowWalls)) {
							// The indexer finds the key because CanFillSpot already refused spots
							// for which Get returned null.
							roomspace[new DV3(y,z,x)].Add(rf);
							// UpdatePartitions reads the spot in (x, y, z) form, so a cell at z =
							// 1 narrows the North list, and likewise for the side walls.
							UpdatePartitions(spot, rf);
							rf.floorspaceID = this.nextId;
							Messenger<RoomFeatureDungeon>.Broadcast(Events.AddedRoomFeature, rf);
						}
						else {
							return;
						}
					}
				}

				// One tab per nesting level so the log shows the feature tree.
				string tabs = "";
				for (int i=0; i<depth; i++) {
					tabs += "\t";
				}

				// Failures are gathered and removed after the loop, so RemoveChild never runs
				// while rf.children is being enumerated.
				List<RoomFeatureDungeon> failed = new List<RoomFeatureDungeon>();
				foreach (RoomFeatureDungeon child in rf.children) {
					// A child is tested as a whole, with rf as its parent, before any of its cells
					// are written; on success the recursive call writes them and handles its own
					// children.
					if (CanPlaceChild(child, rf, out reason, allowWalls)) {
						LogFile.Write("FULL", $"\t{tabs}Placed {child.GetName()} [[{child.floorspaceID}]] at {child.GetPosition()}");
						FillSpace(child, room, parent: rf, allowWalls, depth: depth+1);
					}
					else {
						LogFile.Write("FULL", $"\t{tabs}Couldn't place {child.GetName()} because:  {reason}");
						failed.Add(child);
					}
				}
				foreach (RoomFeatureDungeon child in failed) {
					rf.RemoveChild(child, room);
				}
			}
		}

		/// <summary>
		/// Entry point for a root feature: with no parent, CanFillSpot refuses any occupied cell,
		/// and logging starts at depth 0.
		/// </summary>
		public void FillSpace(RoomFeatureDungeon rf, bool allowWalls, DungeonRoomModel room) {
			FillSpace(rf, room, parent: null, allowWalls, depth: 0);
		}

		/// <summary>
		/// Decides one cell for rf, trying in turn phantom, bounds, wall, empty, parent,
		/// coexistence, ancestry and shared-cell rules; the first that applies sets reason and the
		/// result. spot is (x, y, z) and is looked up as Get(z, x, y).
		/// </summary>
		public bool CanFillSpot(DV3 spot, RoomFeatureDungeon rf, out string reason, RoomFeatureDungeon parent = null, bool allowWalls = false) {
			int z = (int)spot.z;
			int x = (int)spot.x;
			int y = (int)spot.y;

			RoomBlock spotRB = Get(z,x,y);

			//Any placement is a success if the RoomFeature is a Phantom (i.e. it only matters for finding path to exit, it doesn't actually need to be considered in placement calcs)
			if (rf.isPhantom) {
				// Reserved space is recognized by the name "Reserved" with symbol 'r', the pair
				// ReserveSpace gives its default dummy feature.
				if (rf.isPhantomButHonorsReservedSpace) {
					if (spotRB != null && spotRB.roomFeatures.Exists(existingRF=>existingRF.name == "Reserved" && existingRF.symbol == 'r')) {
						reason = "Failed: Phantom placement overlaps Reserved Space";					
						return false;
					}
				}
				// Phantoms pass even out of bounds, because this branch runs before the null
				// check.
				reason = "Succeeded: Phantom placement";
				return true;
			}
			//can't place out of bounds
			if (spotRB == null) {
				reason = "Failed: Out of bounds";
				return false;
			}
			//can't place in a wall, generally
			if (spotRB.isWall && !allowWalls) {
				reason = "Failed: Colliding with wall";
				return false;
			}
			//if empty, always can fill
			if (spotRB.IsEmpty()) {
				reason = "Succeeded: Empty-tile";
				return true;
			}
			// Reached only when the block holds entries but the last one is null.
			if (spotRB.GetTopRF() == null) {
				reason = "Null RF";
				return true;
			}
			//can't place if the spot is full and this is the root of the room
			if (parent == null) {
				reason = "Failed: Can't place on top of " + spotRB.ListOccupants();
				return false;
			}
			//can place if it is the same object as parent (top rf) that we are underneath of
			if (!spotRB.IsShared() && spotRB.GetTopRF() == parent) {
				reason = "Succeeded: Can coexist with parent " + spotRB.GetTopRF().GetName();
				return true;
			}
			//can place if it is not shared, and is coexistable with the top rf (e.g. statue on chest)
			if (!spotRB.IsShared() && spotRB.GetTopRF().CanCoexistWith(rf)) {
				reason = "Succeeded: Can coexist with "+spotRB.GetTopRF().GetName();
				return true;
			}
			//can place if they are in the same sibling hierarchy and aren't colliding (colliding with yourself doesn't count)
			float distanceBetweenEdges = 0f;
			// IsDescendant(rf, top) holds when top is rf or one of its ancestors; a direct parent
			// was accepted above, so this reaches rf itself and higher ancestors, which then face
			// the sphere collision test.
			if (!spotRB.IsShared() && IsDescendant(rf, spotRB.GetTopRF())) {
				if (AreColliding(rf, spotRB.GetTopRF(), out distanceBetweenEdges)) {
					reason = string.Format("Failed: can't place on top of relative {0}. Distance = {1}",spotRB.GetTopRF().GetName(), distanceBetweenEdges);
					return false;
				}
				else {
					reason = "Succeeded: Not colliding with relative " + spotRB.GetTopRF().GetName();
					return true;
				}
			}
			//if place is shared, then it can be filled only if it is not colliding with any of the overlapping objects
			if (spotRB.IsShared()) {
				// First pass: every occupant must be rf, an ancestor of rf, or share rf's parent;
				// one unrelated occupant refuses the cell. Two features whose parent is null count
				// as sharing it.
				foreach (RoomFeatureDungeon existingRF in spotRB.roomFeatures) {
					if (!IsDescendant(rf, existingRF) && rf.parent != existingRF.parent) {
						reason = "Failed: can't place with non-relative "+existingRF.GetName();
						return false;
					}
				}

				// Second pass: overlap with a relative is fine unless they collide and
				// rf.CanCoexistWith(existing) is false.
				foreach (RoomFeatureDungeon existingRF in spotRB.roomFeatures) {
					if (AreColliding(rf, existingRF, out distanceBetweenEdges)) {
						if (!rf.CanCoexistWith(existingRF)) {
							reason = string.Format("Failed: can't place with colliding relative {0}. Distance = {1}", existingRF.GetName(), distanceBetweenEdges);
							return false;
						}
					}
				}

				reason = "Succeeded: not colliding with any of the overlapping relatives";
				return true;
			}

			//should never reach here
			reason = "Unknown ???";
			return false;
		}

		/// <summary>
		/// Treats each feature as a sphere whose radius is its largest half-extent and compares
		/// centers. Example: extents (1, 0.5, 0.5) and (0.5, 0.5, 0.5) give radii 1 and 0.5;
		/// centers 1.2 apart give distanceBetweenEdges -0.3, a collision. Exact touching (0) also
		/// counts as colliding.
		/// </summary>
		bool AreColliding(RoomFeatureDungeon a, RoomFeatureDungeon b, out float distanceBetweenEdges) {
			float r1 = Mathf.Max(a.Extents.x, a.Extents.y, a.Extents.z);
			float r2 = Mathf.Max(b.Extents.x, b.Extents.y, b.Extents.z);
			float distanceBetweenCenters = ((Vector3)(a.GetPosition() - b.GetPosition())).magnitude;

			distanceBetweenEdges = distanceBetweenCenters - r1 - r2;

			if (distanceBetweenEdges <= 0) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Dry run for a root feature that writes nothing: every coordinate is checked with no
		/// parent, and with requireChildrenToBePlaced every child must also pass CanPlaceChild.
		/// Unlike FillSpace and CanPlaceChild it does not turn on allowWalls from
		/// rf.CanCollideWithWall, so wall permission is only what the caller passes. On failure
		/// reason holds the failing cell's or child's message.
		/// </summary>
		public bool CanPlace(RoomFeatureDungeon rf, out string reason, bool allowWalls = false) {
			// Called before reading coordinates, as in every method here that walks
			// rf.coordinates.
			rf.FinalizeFloorspaceCoordinates();

			foreach (DV3 spot in rf.coordinates) {
				if (!CanFillSpot(spot, rf, out reason, allowWalls: allowWalls)) {
					return false;
				}
			}

			if (rf.requireChildrenToBePlaced) {
				foreach (RoomFeatureDungeon child in rf.children) {
					if (!CanPlaceChild(child, rf, out reason, allowWalls: allowWalls)) {
						return false;
					}
				}
			}
			
			reason = "Success";
			return true;
		}

		/// <summary>
		/// Like CanPlace but passes parent to CanFillSpot, so cells held by the parent, by
		/// non-colliding ancestors or by siblings can be accepted; the child's own children are not
		/// checked here.
		/// </summary>
		public bool CanPlaceChild(RoomFeatureDungeon rf, RoomFeatureDungeon parent, out string reason, bool allowWalls = false) {
			rf.FinalizeFloorspaceCoordinates();

			//Parent would allow this child to collide with walls?
			if (rf.CanCollideWithWall()) {
				allowWalls = true;
			}

			foreach (DV3 spot in rf.coordinates) {
				if (!CanFillSpot(spot, rf, out reason, parent:parent, allowWalls: allowWalls)) {
					return false;
				}
			}

			reason = "Succeeded";
			return true;
		}


		/// <summary>
		/// Marks a box of cells as taken by one feature, by default a dummy named Reserved with
		/// symbol 'r' that phantoms flagged isPhantomButHonorsReservedSpace must avoid. width,
		/// height and length are the box size, not the room's. The feature's center and
		/// half-extents are set from the box, replacing those of a supplied rf: startX 2 with width
		/// 3 gives x = 3.5 and Extents.x = 1.5. Wall partitions are left unchanged.
		/// </summary>
		public void ReserveSpace(int startX, int startY, int startZ, int width, int height, int length, RoomFeatureDungeon rf = null) {
			if (rf == null) {
				rf = RoomFeatureDungeon.CreateDummy();
				rf.name = "Reserved";
				rf.symbol = 'r';
				rf.blocksBaseboards = true;
			}

			rf.x = startX + width/2f;
			rf.y = startY + height/2f;
			rf.z = startZ + length/2f;
			rf.Extents = new DV3(width/2f, height/2f, length/2f);

			for (int x = startX; x < startX + width; x++) {
				for (int y = startY; y < startY + height; y++) {
					for (int z = startZ; z < startZ + length; z++) {
						RoomBlock spotRB = Get(z,x,y);
						// Get returns null outside the grid, so a box hanging past the edge is
						// clipped instead of throwing; Add ignores a feature already in the cell.
						if (spotRB != null) {
							spotRB.Add(rf);
						}
					}
				}
			}
		}

		/// <summary>
		/// Tries up to attempts random positions along the facing wall. Each try draws a partition
		/// longer than the feature, picks an integer between the truncated start + space/2 and end
		/// - space/2, turns it into a center with GetPlaceNearWall and returns it if
		/// SpotIsAvailable; null means no try succeeded. Example: partition [1,9] and Extents.z 1
		/// give space 2 and bounds 2 and 8.
		/// </summary>
		public DV3 PickSpot(System.Random random, RoomFeatureDungeon rf, WallFacing facing, int attempts = 5) {
			float space = ComputeNeededSpace(rf, facing).Item1;
			List<PartitionBlock> list = GetLargeEnoughPartitions(rf, facing);

			// Runs before the availability test so that a chimney is checked at its adjusted
			// height.
			AllowChimneysToBeTallerThanRoom(rf);

			for (int i = 0; i < attempts; i++) {
				PartitionBlock block = utility.Take(random, list);
				// A null from utility.Take stops the search before all attempts are used.
				if (block == null) {
					break;
				}
			
				int candidateMin = (int)(block.start + space / 2);
				int candidateMax = (int)(block.end - space / 2);

				DV3 spot = GetPlaceNearWall(facing, rf, utility.RandomRange(random, candidateMin, candidateMax));

				if (SpotIsAvailable(spot, rf, facing)) {
					return spot;
				}
			}
			return null;
		}

		//Targets middle comfort; allows not exact size
		public DV3 PickCenterSpotOnWall(RoomFeatureDungeon rf, WallFacing facing) {
			if (facing == WallFacing.South || facing == WallFacing.None) {
				return null;
			}
			//.5 because we want it centered (?)
			float position = (facing == WallFacing.North ? GetRoomWidth() : GetRoomLength())/2f - 0.5f;

			AllowChimneysToBeTallerThanRoom(rf);

			DV3 spot = GetPlaceNearWall(facing, rf, position);

			if (SpotIsAvailable(spot, rf, facing)) {
				return spot;
			}

			return null;
		}

		//Iterates candidate spots by larger and larger partition block sizes
		public DV3 PickNextAvailableFillSpot(RoomFeatureDungeon rf, WallFacing facing, HashSet<DV3> skipBadSpots = null) {
			float space = ComputeNeededSpace(rf, facing).Item1;
			List<PartitionBlock> list = GetLargeEnoughPartitions(rf, facing);

			AllowChimneysToBeTallerThanRoom(rf);

			DunGen.debug.FoundAvailablePartitions(rf, facing, space, list);

			LogFile.Write("FULL", $"\tAvailable partitions: {utility.OutputList(list)}");

			// The loop exits only through a null from utility.TakeAt or a returned spot.
			while (true) {
				PartitionBlock block = utility.TakeAt(list, 0);
				if (block == null) {
					break;
				}
				LogFile.Write("FULL", $"\tConsidering for {rf.GetName()} partition block {block}");

				int candidateMin = (int)(block.start + space / 2);
				int candidateMax = (int)(block.end - space / 2);

				LogFile.Write("FULL", $"\t\tmin = {candidateMin}, max = {candidateMax}");
				
				// Inclusive bounds: partition [1,9] with space 2 tries positions 2 through 8.
				for (int i = candidateMin; i <= candidateMax; i++) {
					
					DV3 spot = GetPlaceNearWall(facing, rf, i);

					if (skipBadSpots != null && skipBadSpots.Contains(spot)) {continue;}
					bool a = SpotIsAvailable(spot, rf, facing);
					LogFile.Write("FULL", $"\t\tCandidate spot {spot} is available? {a}");
					if (a) {
						DunGen.debug.SelectedSpot(spot, block, rf, facing);
						return spot;
					}
				}
			}
			return null;
		}

		Tuple<float, float> ComputeNeededSpace(RoomFeatureDungeon rf, WallFacing facing) {
			// North-wall features run along x; West and East features run along z; on every
			// wall the along-wall size comes from Extents.z and the depth from Extents.x.
			float space = 2 * rf.Extents.z;
			float otherSpace = 2 * rf.Extents.x;
			return new Tuple<float, float>(space, otherSpace);
		}

		/// <summary>
		/// Keeps only partitions strictly longer than the feature: with space 2, [3,5] (size 2) is
		/// dropped and [3,6] kept. Returns a new list holding the same block objects; facing must
		/// be North, West or East.
		/// </summary>
		List<PartitionBlock> GetLargeEnoughPartitions(RoomFeatureDungeon rf, WallFacing facing) {
			float space = ComputeNeededSpace(rf, facing).Item1;

			List<PartitionBlock> list = new List<PartitionBlock>();
			foreach (PartitionBlock block in wallPartitions[facing]) {
				if (block.Size() > space) {
					list.Add(block);
				}
			}

			return list;
		}

		//This is a really bad hack
		void AllowChimneysToBeTallerThanRoom(RoomFeatureDungeon rf) {
			//This is necessary to allow chimneys that are taller than room to be placed.  But it is very hacky...should fix when refactoring
			if (rf.isChimney) {
				rf.Extents.y = (GetRoomHeight() - 0.5f) / 2f;
			}
		}

		//Spot is center position of item
		bool SpotIsAvailable(DV3 spot, RoomFeatureDungeon rf, WallFacing facing) {
			float width = 2 * rf.Extents.x;
			float height = 2 * rf.Extents.y;
			float depth = 2 * rf.Extents.z;
			if (facing == WallFacing.North) {
				width = 2 * rf.Extents.z;
				depth = 2 * rf.Extents.x;
			}

			// Moves to the box's low corner. North example: center (3, 0, 1.5) with Extents (0.5,
			// 0.5, 1) gives width 2, depth 1 and start (2, 0, 1.5), so cells x 2 and 3 at z 1, y 0
			// are checked.
			DV3 offsetToEmptySpaceWithPadding = spot.Clone();
			offsetToEmptySpaceWithPadding.x -= width/2;
			offsetToEmptySpaceWithPadding.z -= depth/2 - 0.5f;
			//below wall padding
			if (facing == WallFacing.West) {offsetToEmptySpaceWithPadding.x += 0.5f;}
			if (facing == WallFacing.East) {offsetToEmptySpaceWithPadding.x -= 0.5f;}

			for (int i=0; i < width; i++) {
				for (int j=0; j < height; j++) {
					for (int k=0; k < depth; k++) {
						if (!rf.isPhantom && !IsEmpty(offsetToEmptySpaceWithPadding.z + k, 
													offsetToEmptySpaceWithPadding.x + i, 
													offsetToEmptySpaceWithPadding.y + j)) {
							return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Turns an along-wall position into a feature center in (x, y, z): North puts it at x =
		/// position, z = 1.5; West at x = 1, z = position; East at x = width - 2, z = position.
		/// Center then pushes it into the room by the feature's depth. South and None give a
		/// parameterless DV3 that Center leaves unchanged.
		/// </summary>
		public DV3 GetPlaceNearWall(WallFacing facing, RoomFeatureDungeon rf, float position) {
			DV3 spot = new DV3();
			switch (facing) {
				default:
				case WallFacing.South:
				case WallFacing.None:
					break;
				case WallFacing.North:
					spot = new DV3(position, 0, 1.5f);
					break;
				case WallFacing.West:
					spot = new DV3(1, 0, position);
					break;
				case WallFacing.East:
					spot = new DV3(GetRoomWidth() - 2, 0, position);
					break;
			}

			return Center(spot, facing, rf);
		}

		/// <summary>
		/// Shifts inward by Extents.x - 0.5, so a one-deep feature (Extents.x 0.5) stays put and
		/// Extents.x 1.5 moves a North center from z 1.5 to 2.5; East subtracts because the room
		/// lies toward lower x.
		/// </summary>
		DV3 Center(DV3 position, WallFacing facing, RoomFeatureDungeon rf) {
			switch (facing) {
				default:
				case WallFacing.South:
				case WallFacing.None:
					break;
				case WallFacing.North:
					return position + new DV3(0, 0, rf.Extents.x-.5f);
				case WallFacing.West:
					return position + new DV3(rf.Extents.x-.5f, 0, 0);
				case WallFacing.East:
					return position - new DV3(rf.Extents.x-.5f, 0, 0);
			}

			return position;
		}

		/// <summary>
		/// Called once per written cell, in (x, y, z) form: a cell at z == 1 cuts North around x, x
		/// == 1 cuts West around z, and x == width - 2 cuts East around z, each by plus and minus
		/// Extents.z; a corner cell can cut two walls. Example: North block [1,9], x = 5 and
		/// Extents.z 1 leave [1,4] and [6,9].
		/// </summary>
		void UpdatePartitions(DV3 position, RoomFeatureDungeon rf) {
			int x = (int)position.x;
			int z = (int)position.z;
			if (z == 1) {
				//North wall
				PartitionBlock block = wallPartitions[WallFacing.North].Find(p => p.Contains(x));
				if (block != null) {
					// North cuts use Extents.z, the span along that wall.
					List<PartitionBlock> newBlocks = block.Split(x - rf.Extents.z, x + rf.Extents.z);
					// Pieces are appended, so each cut changes the order PickNextAvailableFillSpot
					// scans in; a span of 1 or less returns the block itself, which is just moved
					// to the end.
					wallPartitions[WallFacing.North].Remove(block);
					wallPartitions[WallFacing.North].AddRange(newBlocks);
				}
			}
			if (x == 1) {
				//West wall
				PartitionBlock block = wallPartitions[WallFacing.West].Find(p => p.Contains(z));
				if (block != null) {
					List<PartitionBlock> newBlocks = block.Split(z - rf.Extents.z, z + rf.Extents.z);
					wallPartitions[WallFacing.West].Remove(block);
					wallPartitions[WallFacing.West].AddRange(newBlocks);
				}
			}
			if (x == this.GetRoomWidth() - 2) { //-2 to account for door?
				//East wall
				PartitionBlock block = wallPartitions[WallFacing.East].Find(p => p.Contains(z));
				if (block != null) {
					List<PartitionBlock> newBlocks = block.Split(z - rf.Extents.z, z + rf.Extents.z);
					wallPartitions[WallFacing.East].Remove(block);
					wallPartitions[WallFacing.East].AddRange(newBlocks);
				}
			}
		}

		/// <summary>
		/// Arguments follow the (z, x, y) key order; out-of-bounds cells, the two z = 0 corners
		/// included, give null instead of throwing.
		/// </summary>
		public RoomBlock Get(int z, int x, int y) {
			if (IsOutOfBounds(x,y,z)) return null;

			return roomspace[new DV3(z, x, y)];
		}


		/// <summary>
		/// True only for an in-bounds block with no features that is not a wall, or is a wall when
		/// allowWalls is set.
		/// </summary>
		public bool IsEmpty(int z, int x, int y, bool allowWalls = false) {
			RoomBlock spot = Get(z,x,y);
			return spot != null && spot.IsEmpty() && (!spot.isWall || allowWalls);
		}


		/// <summary>
		/// Casts truncate toward zero, so -0.5 becomes 0 and counts as in bounds, while -1.2
		/// becomes -1 and is out.
		/// </summary>
		public bool IsEmpty(float z, float x, float y, bool allowWalls = false) {
			return IsEmpty((int)z, (int)x, (int)y, allowWalls);
		}
		/// <summary>
		/// A DV3 is read as (x, y, z) and passed on in (z, x, y) order.
		/// </summary>
		public bool IsEmpty(DV3 dv3, bool allowWalls = false) {
			return IsEmpty(dv3.z, dv3.x, dv3.y, allowWalls);
		}


		public string Pos(int x, int y, int z) {
			return "(" + x + "," + y + "," + z + ")";
		}

		/// <summary>
		/// Walks up rf's parent chain: true when other is rf or one of its ancestors. With attempts
		/// 10 it compares rf and at most 11 ancestors, which also ends the walk on a parent cycle.
		/// </summary>
		bool IsDescendant(RoomFeatureDungeon rf, RoomFeatureDungeon other, int attempts = 10) {
			if (rf == null) return false;
			if (rf == other) return true;
			if (attempts < 0) return false;
			return IsDescendant(rf.parent, other, attempts - 1);
		}

		bool IsSibling(RoomFeatureDungeon rf, RoomFeatureDungeon other) {
			return rf.parent == other.parent;
		}

		/// <summary>
		/// Takes (x, y, z), unlike Get's (z, x, y), and returns the cell's last-added feature or
		/// null.
		/// </summary>
		public RoomFeatureDungeon GetRoomFeature(int x, int y, int z) {
			if (IsOutOfBounds(x,y,z))  return null;
	
			return roomspace[new DV3(z, x, y)].GetTopRF();
		}

		/// <summary>
		/// Returns the cell one step into the room from a wall cell: z + 1 for North, x + 1 for
		/// West, x - 1 for East; null for South, None or out of bounds.
		/// </summary>
		public RoomBlock GetInFrontOf(int z, int x, int y, WallFacing facing) {
			switch (facing) {
				default:
				case WallFacing.South:
				case WallFacing.None:
					break;
				case WallFacing.North:
					return Get(z+1, x, y);
				case WallFacing.West:
					return Get(z, x+1, y);
				case WallFacing.East:
					return Get(z, x-1, y);
			}

			return null;
		}

		/// <summary>
		/// No bounds check: a key absent from roomspace throws KeyNotFoundException, while the z =
		/// 0 corner cells still return symbols.
		/// </summary>
		public string GetSymbolAt(int z, int x, int y = 0) {
			return roomspace[new DV3(z, x, y)].GetSymbol()+"";
		}

		public int GetRoomLength() {
			return length;
		}

		public int GetRoomWidth() {
			return width;
		}

		public int GetRoomHeight() {
			return height;
		}

		/// <summary>
		/// Takes (x, y, z) order. With width 8, (z 0, x 0) and (z 0, x 7) are out even though
		/// blocks exist for them; otherwise a cell is in bounds when 0 &lt;= z &lt; length, 0 &lt;=
		/// x &lt; width and 0 &lt;= y &lt; height.
		/// </summary>
		public bool IsOutOfBounds(int x, int y, int z) {
			int zLength = GetRoomLength();
			float xWidth = GetRoomWidth();
			int yHeight = GetRoomHeight();


			//The top corners of the room have to always be corners because of the way it draws
			//x values are in z and z are in x, because the root of the graph is wrong way
			if (z == 0 && x == 0) {return true;}
			if (z == 0 && x == xWidth-1) {return true;}

			return      z < 0 || z >= GetRoomLength()
					 || x < 0 || x >= GetRoomWidth()
					 || y < 0 || y >= GetRoomHeight();
		}

		/// <summary>
		/// Checks every height of the cell in front of wall position (x, z), the same neighbour
		/// GetInFrontOf picks, with walls allowed, so only occupants or out-of-bounds cells make it
		/// false. South and None check nothing and return true.
		/// </summary>
		public bool WallSliceIsEmpty(int x, int z, WallFacing facing) {
			for (int y = 0; y < GetRoomHeight(); y++) {
				//instead of isEmpty, it's an offset... gross
				switch (facing) {
					default:
					case WallFacing.South:
					case WallFacing.None:
						break;
					case WallFacing.North:
						if (!IsEmpty(z + 1, x, y, allowWalls: true)) return false;
						break;
					case WallFacing.West:
						if (!IsEmpty(z, x+1, y, allowWalls: true)) return false;
						break;
					case WallFacing.East:
						if (!IsEmpty(z, x-1, y, allowWalls: true)) return false;
						break;
				}
			}

			return true;
		}

		/// <summary>
		/// An object already in visitedObjects returns its existing row id instead of building a
		/// new row. Each roomspace key and block is saved as its own row and stored as an id pair,
		/// 0 for null; wallPartitions is not written.
		/// </summary>
		public virtual ulong CreateDataRow() {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
				return GameSaveSystem.visitedObjects[this];
			} 

			DataRow row = new DataRow();
			GameSaveSystem.SaveRow(row, this);
			foreach (var kvp in roomspace) {
				ulong key = kvp.Key == null ? 0 : kvp.Key.CreateDataRow();
				ulong value = kvp.Value == null ? 0 : kvp.Value.CreateDataRow();
				row.roomspace.Add(key, value);
			}
			row.nextId = nextId;
			row.width = width;
			row.height = height;
			row.length = length;
			return row.id;
		}
		/// <summary>
		/// Second load step after Extract: resolves the id pairs back to DV3 keys and blocks,
		/// keeping any key already present rather than overwriting it.
		/// </summary>
		public virtual void FillReference(BaseDataRow row) {
			DataRow castRow = row as DataRow;
			foreach (var kvp in castRow.roomspace) {
				DV3 key = GameSaveSystem.GetById(kvp.Key) as DV3;
				RoomBlock value = GameSaveSystem.GetById(kvp.Value) as RoomBlock;

				if (!roomspace.ContainsKey(key)) {
					roomspace.Add(key, value);
				}
			}
		}

		/// <summary>
		/// Save form: the scalars plus roomspace as key-row id mapped to block-row id.
		/// </summary>
		public class DataRow : BaseDataRow {
			public int nextId;
			public int width;
			public int height;
			public int length;
			public Dictionary<ulong, ulong> roomspace = new Dictionary<ulong, ulong>();

			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(Floorspace.DataRow).ToString();
			}

			/// <summary>
			/// Builds through the serialization constructor and copies scalars only; roomspace is
			/// filled by FillReference.
			/// </summary>
			public override ISaveable Extract() {
				Floorspace item = new Floorspace();
				item.nextId = nextId;
				item.width = width;
				item.height = height;
				item.length = length;
				return item;
			}
		}
	}
}
