/*
 * A pad that takes the player out of the dungeon. Clicking a trapped pad springs the trap;
 * otherwise a confirmation prompt appears, and accepting it leaves. Each constructor hands the
 * base a new random from utility.NewRandom.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class TeleportPad : AutoFillableRF
	{
		/// <summary>
		/// Unlike the prefab constructor, this one sets neither centerItem nor
		/// canInteractWithInDarkRoom. Extract uses it.
		/// </summary>
		public TeleportPad() : base(utility.NewRandom(), "Library/Props/Teleporter_01", RoomFeatureType.Prop, 'a')
		{
		}

		public TeleportPad(string prefab) : base(utility.NewRandom(), prefab, RoomFeatureType.Prop, 'a')
		{
			centerItem = true;
			canInteractWithInDarkRoom = true;
		}

		protected override void OnClickInternal(SceneDungeon sceneDungeon) {
			// The trap check returns before the prompt, so a trapped pad never offers to leave.
			if (Trapped) {
				sceneDungeon.SpringTrap(this);
				return;
			}

			ApplicationMaster.Instance.ShowWarningMessage("Leave the dungeon?", () => Leave(sceneDungeon), null, true);
		}

		/// <summary>
		/// The dungeon moves to 0, 0, 0, and that room is generated and entered before Leave is
		/// called.
		/// </summary>
		private void Leave(SceneDungeon sceneDungeon) {
			sceneDungeon.dungeon.Teleport(0, 0, 0);
			sceneDungeon.GenerateAndEnterCurrentRoom();
			sceneDungeon.dungeon.Leave();
		}

		public override bool IsClickable() {
			return true;
		}

		public class TeleportPadDataRow : AutoFillableRF.DataRow
		{
			public TeleportPadDataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(TeleportPad.TeleportPadDataRow).ToString();
			}

			public override ISaveable Extract()
			{
				var pad = new TeleportPad();
				SetDungeonRoomFeature(pad);

				return pad;
			}
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }

			TeleportPadDataRow row = new TeleportPadDataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetDungeonRoomFeatureRow(this);

			return row.id;
		}
	}
}
