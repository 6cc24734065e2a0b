/*
 * A room prop tied to a hostage Character: clicking it springs its trap when trapped, otherwise
 * opens the talk dialog with the hostage after meeting the player, and saving stores the hostage
 * as a row id.
 */
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage {
	public class HostageRF : RoomFeatureDungeon {
		public Character hostage;

		public HostageRF() {
		}

		public HostageRF(string prefab) : base(prefab, RoomFeatureType.Prop) {
		}

		/// <summary>
		/// Clickable only while a hostage is attached, so Remove also turns clicks off.
		/// </summary>
		public override bool IsClickable() {
			return hostage != null;
		}

		protected override void OnClickInternal(SceneDungeon sceneDungeon) {
			if (Trapped) {
				sceneDungeon.SpringTrap(this);
			}
			else {
				Messenger.Broadcast(Events.OpenNPCDialog);

				hostage.Meet(Game.Instance.player);
				Game.Instance.SetCurrentNPC(hostage);
				InteractionTalkMenu.TalkMenu(null);
			}
		}

		public void Remove() {
			gameObject.SetActive(false);
			hostage = null;
		}

		public override ulong CreateDataRow() {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
				return GameSaveSystem.visitedObjects[this];
			} 

			DataRow row = new DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetDungeonRoomFeatureRow(this);
			// 0 marks no hostage.
			row.hostageID = hostage == null ? 0 : hostage.CreateDataRow();

			return row.id;
		}
		public override void FillReference(BaseDataRow row) {
			base.FillReference(row);
			DataRow castRow = row as DataRow;
			// The hostage is restored here, not in Extract, which only sets the base room-feature
			// fields.
			hostage = GameSaveSystem.GetById(castRow.hostageID) as Character;
		}

		public class DataRow : RoomFeatureDungeonDataRow {
			public ulong hostageID;

			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(HostageRF.DataRow).ToString();
			}

			public override ISaveable Extract() {
				HostageRF item = new HostageRF();
				SetDungeonRoomFeature(item);
				return item;
			}
		}
	}
}
