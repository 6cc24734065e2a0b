/*
 * A Unity component that links a scene object to the dungeon room feature it shows and to the size
 * of its room. It also offers two editor context-menu actions for debugging.
 * StainProtrusionAdjuster reads its width and length.
 */
using Defiance;
using UnityEngine;

namespace Archmage
{
public class RoomFeatureWrapper : MonoBehaviour
{
	public RoomFeatureDungeon roomFeature;
	public int roomWidth;
	public int roomHeight;
	public int roomLength;

	public void Init(RoomFeatureDungeon roomFeature, int roomWidth, int roomHeight, int roomLength)
	{
		this.roomFeature = roomFeature;
		this.roomWidth = roomWidth;
		this.roomHeight = roomHeight;
		this.roomLength = roomLength;
	}

	/// <summary>
	/// The casts truncate toward zero, so 4.9 becomes 4.
	/// </summary>
	public void Init(RoomFeatureDungeon roomFeature, float roomWidth, float roomHeight, float roomLength)
	{
		Init(roomFeature, (int)roomWidth, (int)roomHeight, (int)roomLength);
	}

	[ContextMenu("Show RoomFeature Debug Info")]
	public void Output()
	{
		Debug.Log(roomFeature);
	}

	/// <summary>
	/// Tests visibility from the dungeon's current card. If the active scene is not a dungeon, it
	/// only logs.
	/// </summary>
	[ContextMenu("Can See")]
	public void CheckCanSee()
	{
		var sceneDungeon = HUDController.Instance.currentScene as SceneDungeon;

		if (sceneDungeon == null) {
			Debug.Log("Not in a dungeon");
			return;
		}

		if (sceneDungeon.CanSee(roomFeature, sceneDungeon.dungeon.currentCard)) {
			Debug.Log("Can see " + roomFeature.name + ".");
		} else {
			Debug.Log("Cannot see " + roomFeature.name + ".");
		}
	}
}
}
