using Defiance;

namespace Archmage
{
	/// <summary>
	/// Offered only at an inn to a starving player. A Persuasion check decides the outcome, and the
	/// NPC must also be able to prepare a meal.
	/// </summary>
	public class InteractionBegFood : InteractionNPC
	{
		public InteractionBegFood()
		{
			menuToAppearIn.Add("START");			//A list of scene names  where this interaction can occur.
			menuToAppearIn.Add("TALK");
			title = "<style=yellow>Beg for Food</style>";	//External name/label of this interaction
			description = "Ask for food.";		//Full description of the activity for interaction tool tip
			command = "BEGFOOD";	//Internal action name
			completionCommand = "TALK";   //scene to return back to after processing the interaction
			relationshipMin = -75;         //relationship range with NPC that you can perform this interaction.
			relationshipMax = 100000;
			canFail = true;
			skill = Stat.Persuasion;
			repeatCheck = true;       //If enabled, only allow an interaction to be repeated within a given time peroid
			repeatOnceADay = true;    //Max of once per day.
			duration = 1;      //number of hours it takes to perform this interaction.
			verb = MemoryType.Begged;
			successOther = "This person will offer you a meal.";
			failRelationshipMax = -5;
		}

		/// <summary>
		/// All three conditions must hold: the player is in a Building, that building has beds, and
		/// the Starving buff is active.
		/// </summary>
		protected override bool SpecialRequirementsMet(Character npc)
		{
			if (!(Game.Instance.player.currentLocation is Building p)) return false;
			//Only allow if you are starving
			if (p.hasBeds == false) return false;   //inn check

			if (Game.Instance.player.IsBuffActive(BuffType.Starving)) return true;   //player must be starving.

			return false;
		}

		public override string RepeatFail(Scene s, Character npc)
		{
			return utility.Choose("Asked and answered.", "Don't push your luck.", "Did you not hear me the first time?");
		}

		public override string FailResponse()
		{
			return utility.Choose("Sorry, no.", "I'm sorry, I don't have any food to offer.", "Don't push your luck.", "The inn serves warm meals to guests.");
		}

		public override string SuccessResponse()
		{
			return utility.Choose("Sure, no problem.", "I can't have you starve.  Here.", "You poor thing, here.", "Just a moment, I'll whip up something.");
		}

		protected override void ProcessInternal()
		{
			// This is rolled on every attempt, so the target ranges from 17 to 22.
			difficulty = 16 + utility.d6();			//set this in ProcessInternal because difficulty can swing depending the outcome of the conversation
			EventCardManager.CardSkillCheck(skill, difficulty, (roll) => CompleteBegFood(roll));
		}

		protected override string Modifier(Character npc)
		{
			int npcBased = CalculateModifier(npc);
			return string.Format("\n\t{0} modifier for Relationship", Tag.GoodBadNumber(npcBased, false, false));
		}

		private int CalculateModifier(Character npc)
		{
			// Integer truncation toward zero means a strength of 120 gives +2 and a strength of
			// -60 gives -1.
			return (int)(npc.relationships[Game.Instance.player].strength / 50f);
		}

		public void CompleteBegFood(int roll)
		{
			int modifier = CalculateModifier(tmpNpc);
			SkillTestResult result = Game.Instance.player.SkillCheck(skill, difficulty, modifier, roll);
			string title = "";
			string reaction = "";
			string memory = "Beg for Food";
			string stat = skill.ToString();
			string resultText = "Success!";
			int wb = 0;					//Wellbeing changes
			int rel = 0;				//Relationship changes
			// The meal is prepared before the check is read, so a null meal turns a passed roll
			// into a failure.
			Food f = tmpNpc.PrepareMeal();      //Npc prepares a meal

			if (result.Fail || f == null)
			{
				resultText = "Fail";
				memory += " failed";
				if (f == null) reaction = utility.Choose("I'm sorry I don't have anything to eat.", "Sorry, I haven't enough.", "I would if I could, but I have no food.");
				else reaction = FailResponse();

				// When the only reason for failure is that the NPC has no food, the relationship
				// stays unchanged.
				if (result.Fail) rel = failRelationshipMax;      //reduce relationship
			}
			else
			{
				resultText = "Success!";
				reaction = SuccessResponse();
				rel = successRelationship;     //add on relationship
				wb = f.wellbeing;						//grant wellbeing
				Game.Instance.Eat(f);
				tmpNpc.NPCEat(f);
				reaction += Tag.Narrator($"  {tmpNpc.FirstName} serves {f.GetName()}.");
				// The success memory is filed as "Ate together" in addition to the memory recorded
				// below, so a successful attempt calls Interact twice.
				tmpNpc.Interact(verb, "Ate together", Game.Instance.player, rel, true, wb, null);	//since we are eating together, make sure they memories are grouped together
			}

			if (rel != 0) reaction += $"\n{Tag.Relationship(rel)}.";
			if (wb != 0) reaction += $" Wellbeing {Tag.GoodBadNumber(wb)}";
			if (result.Success && f != null)
			{
				reaction += $" Nourishment {Tag.GoodBadNumber(f.nourishment)}";
			}

			SystemConversation.SetPrimaryConversationText(reaction);
			// This call runs on both success and failure and passes the same rel and wellbeing
			// values.
			tmpNpc.Interact(verb, memory, Game.Instance.player, rel, true, wb, null);

			EventCardManager.CardResult(resultText, stat, title, result);        //card with skillcheck
		}
	}
}
