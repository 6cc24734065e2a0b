/*
 * Makes the item-offer topic available only when the current NPC is in a building they own and
 * their job can provide services; every other case, including no game or no NPC, returns false.
 */
using Archmage;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
	[System.Serializable]
	public class TopicTrackerOfferItem : TopicTracker
	{
		public override bool IsTopicValid(string topic)
		{
			if (Game.Instance == null)
			{
				return false;
			}

			var currentNPC = Game.Instance.CurrentNPC;
			if (currentNPC == null)
			{
				return false;
			}

			var currentBuilding = currentNPC.currentLocation as Building;
			if (currentBuilding == null)
			{
				return false;
			}

			var isOwner = currentBuilding.Owner == currentNPC;
			if (isOwner == false)
			{
				return false;
			}

			return (currentBuilding.Owner.Job.IsAbleToProvideServices());
		}
	}

}
