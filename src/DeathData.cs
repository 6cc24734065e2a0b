/*
 * Holds the date, place and reason of a death and saves them as a row, with the date and the
 * location stored as the row ids of their own rows.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class DeathData:ISaveable {
		public WorldDate date;
		public Location location;
		public string reason;

		#region SaveSystem
		public virtual ulong CreateDataRow() {
			// An object that is already saved returns its existing id, so a death shared by
			// several owners is written only once.
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
				return GameSaveSystem.visitedObjects[this];
			}
			else {
				DataRow dataRow = new DataRow();
				// SaveRow runs before the date and location are saved, so this object is already
				// marked as visited during the nested CreateDataRow calls.
				GameSaveSystem.SaveRow(dataRow, this);
				dataRow.reason = this.reason;
				// A missing date or location is stored as id 0.
				dataRow.date = (date != null) ? date.CreateDataRow() : 0;
				dataRow.location = (location != null) ? location.CreateDataRow() : 0;
				return dataRow.id;
			}
		}
		public virtual void FillReference(Defiance.SaveSystem.BaseDataRow row) {
			DataRow deathDataRow = row as DataRow;
			date = GameSaveSystem.GetById(deathDataRow.date) as WorldDate;
			location = GameSaveSystem.GetById(deathDataRow.location) as Location;
		}
		[System.Serializable]
		public class DataRow:Defiance.SaveSystem.BaseDataRow {
			public string reason;
			public ulong date;
			public ulong location;

			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DeathData.DataRow).ToString();
			}
			/// <summary>
			/// Extract restores only the reason; FillReference later resolves the date and the
			/// location from their ids.
			/// </summary>
			public override ISaveable Extract() {
				return new DeathData {
					reason = this.reason
				};
			}
		}
		#endregion
	}
}
