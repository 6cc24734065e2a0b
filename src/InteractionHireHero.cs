using Defiance;

namespace Archmage
{
	public class InteractionHireHero : InteractionNPC
	{
		/// <summary>
		/// The getter always returns 0, so the value set in the constructor is never read back
		/// through this property.
		/// </summary>
		public override int successRelationship { get { return 0; } set => base.successRelationship = value; }

		public InteractionHireHero()
		{
			menuToAppearIn.Add("TALK");		    //A list of scene names  where this interaction can occur.
			title = "Hire";                 //External name/label of this interaction
			var hireCost = 0;
			// tmpNpc is normally unset while the constructor runs, so the description usually
			// shows a cost of 0.
			Job job = tmpNpc?.Job;
			if (job != null)
			{
				if (job is JobHero jh)
				{
					hireCost = jh.hireCost;
				}
			}
			description = $"Hire hero as companion for {hireCost}."; //Full description of the activity for interaction tool tip
			command = "TALK_HIRE";          //Internal action name
			completionCommand = "START";        //scene to return back to after processing the interaction
			relationshipMin = -100000;
			relationshipMax = 100000;
			successRelationship = 10;
			duration = 1;    //number of hours it takes to perform this interaction.
			verb = MemoryType.FollowingStart;
		}

		protected override bool SpecialRequirementsMet(Character npc)
		{
			bool isHero = npc.Has<Job>(Facts.job).AndNot(null).ThenGet(out Job j) && j.JobType == JobType.Hero;
			bool notHired = Game.Instance.player.followers.Contains(npc) == false;
			return isHero && notHired;
		}

		protected override void ProcessInternal()
		{
			string response = "";
			if (tmpNpc.Job is JobHero j)
			{
				// TryToHireHero runs first. The gold and companion checks only pick the refusal
				// message, and any other failure leaves the response empty.
				if (j.TryToHireHero(true)) response = "My sword in yours to command";
				else if (Game.Instance.player.inventory.Gold < j.hireCost) response = "Come back when you have more gold.";
				else if (Game.Instance.player.followers.Count >= Constants.maxCompanions) response = "You already have quite a few companions.";
			}
			InteractionTalkMenu.EndTalkAttack();
			SystemConversation.SetPrimaryConversationText(response, true);
		}
	}

}
