/*
 * One grid cell: an ordered list of room features in which the last added counts as the top, plus
 * a wall flag, with save support that stores the features as row ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance.SaveSystem;
using UnityEngine;
using Defiance;

namespace Archmage {
	public class RoomBlock : ISaveable {
		public List<RoomFeatureDungeon> roomFeatures = new List<RoomFeatureDungeon>();
		public bool isWall;

		public RoomFeatureDungeon GetTopRF() {
			if (roomFeatures.Count == 0) {return null;}
			// The list keeps insertion order; a null last entry makes this return null even for a
			// non-empty block.
			return roomFeatures.Last();
		}

		public char GetSymbol() {
			if (GetTopRF() != null) {
				return GetTopRF().symbol;
			}

			if (isWall && IsEmpty()) {
				return '#';
			}

			if (IsEmpty()) {
				return '.';
			}

			// Only reached when the last entry is null, since an empty block returned above.
			return ' ';
		}

		public bool IsEmpty() {
			return roomFeatures.Count <= 0;
		}

		public bool IsShared() {
			return roomFeatures.Count > 1;
		}

		public bool Contains(RoomFeatureDungeon rf) {
			return roomFeatures != null && roomFeatures.Contains(rf);
		}

		public void Add(RoomFeatureDungeon rf) {
			// Duplicates are ignored, so filling or reserving the same feature twice leaves one
			// entry.
			if (!roomFeatures.Contains(rf)) roomFeatures.Add(rf);
		}

		public string ListOccupants() {
			if (IsEmpty()) {return "nothing";}

			List<string> names = new List<string>();
			foreach (RoomFeatureDungeon rf in roomFeatures) {
				names.Add(rf.GetName());
			}
			return utility.ListToString(names);
		}

		public virtual ulong CreateDataRow() {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
				return GameSaveSystem.visitedObjects[this];
			} 

			DataRow row = new DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.roomFeatures.ToID(this.roomFeatures);
			row.isWall = isWall;

			return row.id;
		}
		public virtual void FillReference(BaseDataRow row) {
			DataRow castRow = row as DataRow;
			this.roomFeatures.ToReferencedObject(castRow.roomFeatures);
		}

		public class DataRow : BaseDataRow {
			public List<ulong> roomFeatures = new List<ulong>();
			public bool isWall;

			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(RoomBlock.DataRow).ToString();
			}

			/// <summary>
			/// Always builds a plain RoomBlock, so EmptyRoomBlock and EmptyWallBlock come back as
			/// RoomBlock with isWall copied; features are restored later by FillReference.
			/// </summary>
			public override ISaveable Extract() {
				RoomBlock item = new RoomBlock();
				item.isWall = isWall;
				return item;
			}
		}
	}
}
