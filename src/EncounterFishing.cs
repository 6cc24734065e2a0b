/*
 * Runs a fishing outing at a fishery as a single encounter. Setup fills three pools of flavour
 * text, chosen by whether the player has followers. StartMenu then rolls whether the outing goes
 * well, fixes the relationship change and a base wellbeing value, and offers one pull option if
 * the fishery can still be harvested. That option leads through FishCard and FishRoll to a
 * Survival skill check; closing its result card calls FishFinal, which applies the catch or
 * failure, rewards followers and player, spends time and stamina, and leaves only a Leave option.
 * The static fields hold tuning shared by every instance and by the static Description and
 * MeetsRequirement helpers.
 */
using System;
using System.Collections.Generic;
using Defiance;
namespace Archmage
{
	public class EncounterFishing : Encounter
	{
		/// <summary>
		/// Set in StartMenu and applied unchanged to every follower in FishFinal; the skill check
		/// never alters it.
		/// </summary>
		int relationshipChange;

		/// <summary>
		/// Flavour pools filled by GenerateDialog; when the player has followers, the good and bad
		/// pools hold lines with the [X] placeholder.
		/// </summary>
		List<string> opener = new List<string>();
		List<string> good = new List<string>();
		List<string> bad = new List<string>();

		public Fish fish;
		public Fishery fishery;

		public EncounterFishing(Fishery f)
		{
			fishery = f;
			// The fishery's product cast to Fish, null if that product is not a Fish; it supplies
			// the skill requirement and the success title, and is replaced by the harvested fish
			// once one is caught.
			fish = f.creates as Fish;
		}

		/// <summary>
		/// Static, so it is shared state: StartMenu overwrites it with the base outing value,
		/// FishFinal adjusts it further, and the last value written remains until the next
		/// encounter sets it.
		/// </summary>
		public static int wellbeingReward=10;
		public static int wellbeingMin = 0;
		public static int wellbeingMax = 10;
		public static int wellbeingFailureMin = 0;
		/// <summary>
		/// The failure roll runs from this value up to wellbeingFailureMin, that is -3 to 0.
		/// </summary>
		public static int wellbeingFailureMax = -3;
		public static int relationshipMin=-10;
        public static int relationshipMax = 25;
		public static int staminacost=5;
        public static int duration = 6;
		public static bool bestTime = true;
		public static bool requiredTime = false;
        public static int timeStart = 6;
        public static int timeEnd = 8;
		public static Stat skill = Stat.Fishing;
		public static string requiredItem = "Fishing Pole";

		//Custom Setup
		public override bool Setup()
		{
			SetupActionPointSystem(false,false,Stat.None);
			titleText = "Fishing";
			SetImage("fishing");
			// Must run before StartMenu, which picks from these pools.
			GenerateDialog();
			return true;
		}

		public void GenerateDialog()
		{
			opener.Add("The sun shimmers off the slow calm water.");
			opener.Add("The water laps rhythmically against the rocks.");
			opener.Add("The water is smooth as glass, reflecting the sky like a giant mirror.");
			opener.Add("It's stifling hot, no breeze, and the water smells of vegetative rot.");
			opener.Add("A cool breeze blows, the water dances in the light.");
			opener.Add("The wind is up, there is a bit of chop in the water.");

			// Follower count is read once here, so the chosen pools stay fixed for this encounter.
			if (Game.Instance.player.followers.Count > 0)
			{
				good.Add("You and [X] talk of old times.");
				good.Add("You monopolize the conversation.");
				good.Add("[X] monopolize the conversation.");
				good.Add("You both sit in a comfortable, mutual, silence.");
				good.Add("You both wax philosophical on life and love.");
				good.Add("[X] and you exchange childhood memories.");
				good.Add("You and [X] share embarrassing stories.");
			}
			else
			{
				good.Add("The time goes by quickly as you listen to the birds and the breeze.");
				good.Add("A few hours in, a pelican lands near you.  It stares at you.  Then it flies off.");
				good.Add("At one point a group of frogs moved close by and croaked for a while.");
				good.Add("A loon slowly swam up, called several times for it's mate, then lazily swam away.");
			}

			if (Game.Instance.player.followers.Count > 0)
			{
				bad.Add("You start complaining and don't stop until [X] suggests you just leave.");
				bad.Add("You get into an argument over location and the whole trip is a waste.");
				bad.Add("[X] begins in a bad mood and it only worsens.");
				bad.Add("[X] complains the whole time.");
			}
			else
			{
				bad.Add("Tiny insects keep biting your scalp.");
				bad.Add("One time you cast your line when suddenly a wasp flew right into your ear!");
				bad.Add("As you wait a branch fell on your foot.  Then it moved and you realized it was a brown snake!  It slithered away without biting.");
			}
		}

		public override void StartMenu(object payload = null)
		{
			EncounterMenu.Clear();

			string output = Defiance.utility.ChooseOne(opener);
			
            // Outing quality comes from a d20 roll of 8 or more, and the middle line is picked to
            // match before rain is considered.
            bool isGood = Defiance.utility.d20() >= 8;
            string middle="";
			if (isGood)
				middle = Defiance.utility.ChooseOne(good);
            else
            	middle = Defiance.utility.ChooseOne(bad);

            // Rain appends a rain line and forces the outing to count as bad for the rewards
            // below, even when a good middle line was already chosen.
            if (Game.Instance.player.currentLocation.isRaining)
            {
                isGood = false;

                middle += Defiance.utility.Choose("  It rained.  The clouds broke and the sun came out for about ten minutes, then it rained some more.",
                "It rained and rained and rained.",
                "It rained hard.  Then it rained softly.",
                "It rained, then it rained hard.",
				"It rained.  The only thing that broke the dreariness was an occasional bolt of lightning.  One struck the water in the distance."
				);
            }

            // Bad outing: relationship drawn from relationshipMin to 0 and base wellbeing zeroed;
            // good outing: weighted wellbeing from 0 to 10 and relationship from 0 to 25.
            if (!isGood)
            {
                relationshipChange = Defiance.utility.RandomRange(relationshipMin,0);
				wellbeingReward = 0;
            }
            else
            {
				wellbeingReward = Defiance.utility.RandomRangeWeighted(wellbeingMin,wellbeingMax);
                relationshipChange = Defiance.utility.RandomRange(0,relationshipMax);
            }

            output = output + " " + middle;

            // An exhausted fishery ends with only a Leave option, so no skill check, reward, time
            // or stamina cost is applied.
            if (!fishery.IsHarvestable())
            {
                output += " After hours of patiently waiting, you have to admit there has been no movement on your line.  The fish are gone.";
                EncounterMenu.MenuAdd("Leave", EndEncounter);
            }
            else
            {
                output += "\nSuddenly a tug!  Then another...";
                if (Game.Instance.player.followers.Count > 0)
                {
                    // One follower is picked at random, and every [X] in the text is replaced with
                    // that first name.
                    string replacement = Defiance.utility.ChooseOne(Game.Instance.player.followers).FirstName;
                    output = output.Replace("[X]",replacement);
                }
                EncounterMenu.MenuAdd(Defiance.utility.Choose("Pull hard!","Pull up!","Wait a bit then pull fast!"),FishCard);
            }

            // Kept in text so FishFinal can append the result to it.
            text=output;
            UpdateText(text);            
		}

		void FishCard(object payload = null)
		{
			// Starts the card-based skill check against the fish's skillRequired; the rolled value
			// comes back through FishRoll.
			EventCardManager.CardSkillCheck(Stat.Survival,fish.skillRequired,FishRoll);
		}

		void FishRoll(int roll)
		{
			int modifier = 0;

			// The modifier is fixed at 0 here, so the roll and the fish's requirement alone decide
			// the outcome.
			SkillTestResult result = Game.Instance.player.SkillCheck(Stat.Survival,fish.skillRequired,modifier,roll);

			string resultS="Success!";
			if (result.Fail)
				resultS = "Fail";
                
			// The result travels as the card's payload, and closing the card calls FishFinal with
			// it.
			EventCardManager.QueueEventCard(new EventCardData(resultS,Stat.Survival.ToString(),"",EventCardAction.None,null,"",true,result.resultString,result.total.ToString(),result.resultLabels,result.DisplayDifficulty){onClose=FishFinal, payload = result});
		}

		void FishFinal(object payload = null)
		{
			// Payload must be the SkillTestResult queued by FishRoll; the cast throws on anything
			// else.
			SkillTestResult result = (SkillTestResult)payload;

			string newtext = text;
			string img="skillup";
			string successStringTop = "Success!";

			if (result.Success) // Success
			{
				// Success adds 5 to the base from StartMenu: a good outing with base 7 gives 12, a
				// bad or rainy one gives 5.
				wellbeingReward+=5;
				
				if (result.testResult==TestResult.SuccessCritical)
				{
					// A critical success raises the shown total and modifier by 20, refreshes the
					// result text, and raises the skill's primary stat by 1.
					result.total+=20;
					result.modifier+=20;	
					result.Refresh();
					Game.Instance.player.AdjustStat(Stats.StatsManager.GetPrimaryStat(skill),1);
				}

				// Image and title come from the fish set in the constructor, read before Harvest
				// replaces the field.
				img = fish.species.cardimage;
				successStringTop = $"Caught {fish.name}!";

				// Actually get a fish
				fish = fishery.Harvest<Fish>();
				Game.Instance.player.inventory.Add(fish);
				// Output text
				newtext+="\nAfter " + 
				Defiance.utility.Choose("a healthy","a frantic","a quick","a short","a simple","an easy") +  " struggle you pull out " +
				 Defiance.utility.Choose("a still","a docile","an energetic","a flipping","a flopping","a fiesty","a wriggling","an angry","a determined") +  " " +
				 fish.fishweight + "lb " + fish.name;
			}
			else // fail
			{
				img = "fish/fishfail";

				if (result.testResult==TestResult.FailCritical)
				{
					successStringTop = $"Disaster!";
					
					// Critical failure sets wellbeing to -5 outright, discarding the StartMenu
					// base, then deals 2 to 4 physical damage as RandomRange bounds it and removes
					// the held pole.
					wellbeingReward = -5;

					newtext+=$"  You were attacked by {Defiance.utility.Choose("a ravaging water snapper","electric eels","aggressive birds")}!";

					int totalDamage = Defiance.utility.RandomRange(2,4);
					Game.Instance.player.TakeDamage(new Damage(totalDamage,new List<DamageType>() {DamageType.Physical}));

                    // The pole is looked up by type, not by requiredItem, and its name is read
                    // without a null check, so a critical failure assumes a FishingPole is held.
                    Item pole = Game.Instance.player.inventory.GetItemOfType(typeof(FishingPole));
					newtext+=$"\nAnd your {pole.DisplayName} broke!";
                    Game.Instance.player.inventory.Remove(pole);
				}
				else
				{
					successStringTop = "It got away.";

					// An ordinary failure also replaces the base, drawing from -3 to 0.
					wellbeingReward = Defiance.utility.RandomRange(wellbeingFailureMax,wellbeingFailureMin);
				}

				// Output response
				newtext+="\n" + 
				Defiance.utility.Choose("Line came up and the hook is missing.","You saw it, but it flipped free of the line just in time.","As you pulled it off the line it slipped free into the water!","Nothing on the hook.","Hook came up empty.","Line snapped.") +
				"  It got away.";
			}

			// The wellbeing line is written once, but the same value is added to each follower and
			// later to the player.
			newtext+=$"\nWellbeing Change: {Tag.GoodBadNumber(wellbeingReward)}";

			if (Game.Instance.player.followers.Count > 0)
			{
				foreach(Character follower in Game.Instance.player.followers)
				{
					// Each follower records the memory with the relationship change fixed in
					// StartMenu, whatever the check's result.
					follower.Interact(MemoryType.Fishing,"Fishing",Game.Instance.player,relationshipChange);
					follower.Wellbeing+=wellbeingReward;
					newtext+=$"\nRelationship with {follower.FullName}: {Tag.GoodBadNumber(relationshipChange)}";
				}
			}

			UpdateText(newtext,false);

			EventCardManager.QueueEventCard(new EventCardData(successStringTop, img, "Survival Check: Fishing",EventCardAction.None,null,"",true,result.resultString,result.total.ToString(),result.resultLabels,result.DisplayDifficulty));

			// Time, wellbeing and stamina are applied after the text and card, so they are spent
			// on success and failure alike.
			Game.Instance.PassHours(duration);
            Game.Instance.player.Wellbeing += wellbeingReward;
            Game.Instance.player.Stamina -= staminacost;

			EncounterMenu.Clear();
			EncounterMenu.MenuAdd("Leave", EndEncounter);
		}

		/// <summary>
		/// Builds the tooltip from the static tuning fields; the required item is shown in the bad
		/// style when MeetsRequirement fails.
		/// </summary>
		public static string Description()
		{
			return Tag.Title("Fishing") + $"\nRequires: {(MeetsRequirement() ? requiredItem : Tag.Bad(requiredItem))}" + $"\n{Tag.Skill(skill.ToSpacedString(),true)}" + "\n\t" + Tag.Bad("-4") + " modifier in rain." +
					$"\nCost: {Tag.Stamina(staminacost,true)} {Tag.Time(duration,true)}"
					+ $"\n<style=success>Success:</style> Gain a Fish, Wellbeing: {Tag.GoodBadNumber(wellbeingMin)} - {Tag.GoodBadNumber(wellbeingMax)}, Relationship: {Tag.GoodBadNumber(relationshipMin)} - {Tag.GoodBadNumber(relationshipMax)}"
					+ $"\n<style=fail>Failure:</style> Wellbeing: {Tag.GoodBadNumber(wellbeingFailureMax)} - {Tag.GoodBadNumber(wellbeingFailureMin)}"
					+ $"\n<style=fail>Critical Failure:</style> Chance to break fishing pole; Take damage";
		}

		public static bool MeetsRequirement()
		{
			// An empty requiredItem means no requirement; otherwise the check is by FishingPole
			// type, not by the item name.
			if (requiredItem.Length == 0)
				return true;
			
			if (Game.Instance.player.inventory.GetItemOfType(typeof(FishingPole)) != null)
				return true;
			
			return false;
		}
	}
}
