/*
 * A stair feature that is always clickable, even in a dark room. Clicking it moves the player on,
 * with a descending sound when the current card is a stairway down. It is placed only in
 * stairway-down and stairway-up rooms, using fixed grid and world coordinates for each; any other
 * room type leaves it unplaced and returns false. It is highlighted only when a previous card
 * exists and its torches are lit.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using DarkTonic.MasterAudio;

namespace Archmage
{
	public class Stairway : RoomFeatureDungeon
	{
		[ForSerializationOnly]
		public Stairway() {}

		public Stairway(string _prefab, RoomFeatureType _type) : base(_prefab, _type)
		{
			this.symbol = 'S';
			canInteractWithInDarkRoom = true;
		}

		protected override void OnClickInternal(SceneDungeon sceneDungeon) {
			if (sceneDungeon.dungeon.currentCard.cardType == CardType.StairwayDown) {
				PlaySoundResult soundResult = MasterAudio.PlaySound ("Action_Downthestairs");
				Game.Instance.soundsWorthWaitingFor.AddSoundEffect (soundResult);
			}
			sceneDungeon.MoveWithInitialCameraTransitions(this);
		}

		public override bool IsClickable() {
			return true;
		}

		public override bool Place(System.Random random, DungeonRoomModel room)
		{
			bool placed = false;

			// The grid z is length - 1 - sizex, so a room of length 10 with sizex 3 puts it at z
			// 6. FillSpace then marks a strip of sizex cells at z 5 with 'R'.
			if (room.RoomType is StairwayDown) {
				// The edits below run whether or not AddRoomFeature succeeded; its result is only
				// returned.
				placed = room.AddRoomFeature(random, this, false);
				this.x = 5;
				this.y = -2;
				this.z = room.length - 1 - sizex;
				this.worldTransform.rotation.y = -90;
				room.FillSpace((int)this.x, (int)this.z - 1, 0, this.sizex, 1, 1, 'R');

				// This translated world position is replaced by fixed values a few lines later.
				worldTransform.position.x = room.TranslateX(this.x);
				worldTransform.position.z = room.TranslateZ(this.z);

				// HACK: Manual adjustments
				this.worldTransform.position.x = -0.5f;
				this.worldTransform.position.y = -2.0f;
				this.worldTransform.position.z = 2.4f;
			}
			else if (room.RoomType is StairwayUp) {
				placed = room.AddRoomFeature(random, this, false);
				this.x = 0f;
				this.y = 0;
				// With a length of 10 this gives z = -6.5: half the length plus 1.5 toward
				// negative z.
				this.z = -room.length / 2f - 1.5f;
				this.worldTransform.rotation.y = -90;
				// Marks three cells starting at width/2 - 1 on row 0 with 'S'.
				room.FillSpace((int)(room.width / 2) - 1, 0, 0, 3, 1, 1, 'S');

				worldTransform.position.x = room.TranslateX(this.x);
				worldTransform.position.z = room.TranslateZ(this.z);

				// HACK: Manual adjustments
				this.worldTransform.position.x = 0;
				this.worldTransform.position.y = 0;
				this.worldTransform.position.z = -room.length / 2f - 1.5f;
			}

			return placed;
		}

		/// <summary>
		/// Each refusal logs its reason before returning false.
		/// </summary>
		public override bool ShouldHighlight (Dungeon dungeon) {
			if (dungeon.previousCard == null) {
				DLogger.Log ("Can't highlight Stairway because the previous card is null", ProcessTag.HighlightRoom);
				return false;
			}

			if (!dungeon.previousCard.GetTorchesAreLit()) {
				DLogger.Log ("Can't highlight Stairway because the previousCard.torchesAreLit is false", ProcessTag.HighlightRoom);
				return false;
			}

			return true;
		}

		public new class DataRow : RoomFeatureDungeonDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(Stairway.DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				var stairway = new Stairway();
				SetDungeonRoomFeature(stairway);

				return stairway;
			}
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }

			DataRow row = new DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetDungeonRoomFeatureRow(this);

			return row.id;
		}
	}
}
