/*
 * A RoomBlock that starts as open floor, with isWall cleared.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class EmptyRoomBlock : RoomBlock {
		public EmptyRoomBlock() : base() {
			isWall = false;
		}
	}
}
