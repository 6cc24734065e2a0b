/*
 * A RoomBlock that starts as wall, with isWall set true.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class EmptyWallBlock : RoomBlock {
		public EmptyWallBlock() : base() {
			isWall = true;
		}
	}
}
