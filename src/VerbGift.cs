/*
 * Base for gift verbs. Execute remembers the NPC and offers gold, item or Back options.
 * AcceptGift, called back by the gold slider or the trade screen, decides whether the NPC takes
 * the gift. It then scores the gift against the memory of past gifts, records the new gift, and
 * spends the daily verb use and time whether the gift is taken or refused.
 */
using System;
using System.Collections.Generic;
using Archmage;
using Defiance;
using UnityEngine;

namespace Archmage
{
	public class VerbGift : VerbAction
	{
		/// <summary>
		/// Set by Execute and read by AcceptGift. Execute must therefore run before any callback
		/// reaches AcceptGift.
		/// </summary>
		protected Character target;

		public VerbGift() : base()
		{
			prompt = "Give Gift";
			repeatability = Repeatability.Daily;
			minRelationshipState = RelationshipState.CasualFriend;
			verb = Character.Verb.Gift;
			duration = 1;
		}
		
		public override void Execute(Character character)
		{
			target = character;
			
			VerbAction giveGold = new VerbGiveGold();
			VerbAction giveItem = new VerbGiveItem();
			
			HUDController.Instance.ToggleStandardVerbs(true);
			HUDController.Instance.AddCustomPlayerOption(giveGold.prompt, () => { giveGold.Execute(character); });
			HUDController.Instance.AddCustomPlayerOption(giveItem.prompt, () => { giveItem.Execute(character); });
			// Back only switches the standard verbs off again, and nothing is spent.
			HUDController.Instance.AddCustomPlayerOption("Back", () => { HUDController.Instance.ToggleStandardVerbs(false); });

			character.Personality.emotionalState.SetTemporaryEmotionState(Bard.Shared.Emotion.Happy);
		}


		protected bool AcceptGift(int value)
		{
			// The cap is the NPC's maximum gift size times a d20 nudged by ±1. A max of 50 with a
			// roll of 10 and a d2 of 2 allows gifts up to 550.
			float maxGift = target.CalculateMaxGiftSize(Game.Instance.player);
			float randomness = utility.d20();
			if (utility.d2() == 2) { randomness += 1; } //slight inflation
			else { randomness -= 1; }

			maxGift *= randomness;

			// On the NPC's birthday any value is accepted.
			if (value <= maxGift || target.IsBirthday()) //ok gift is cool, this is cheese, but I'm trying to be able to change it if I want.
			{
				List<Item> items = new List<Item>();
				// Items only count when a transfer inventory exists. Otherwise the list stays
				// empty, and only value feeds the relationship gain.
				if (TradeManager.TransferInventory != null) { items = TradeManager.TransferInventory.GetAllItemReferences(); }
				
				int rel = RelationalValueOfGift(value, items);
				int wellbeing = wellbeingEffect;
				bool lowVal = false;

				//reduce relationship if memory of higher value
				//unless is birthday (birthday bonus)
				if (!target.IsBirthday())
				{
					// Only int payloads are compared. Refused gifts are recorded with payload 0,
					// so they never raise the bar.
					float highestMemory = 0;
					List<Memory> mems = target.brain.RetrieveAll(MemoryType.GaveGift, Game.Instance.player);

					if (mems != null && mems.Count > 0)
					{
						foreach (Memory mem in mems)
						{
							if (mem.payload is int)
							{
								int payloadValue = (int)mem.payload;
								if (payloadValue > highestMemory)
								{
									highestMemory = payloadValue;
								}
							}
						}

						// The bar is 90% of the best earlier gift. With past gifts of 100 and 200
						// the bar is 180, so a 150 gift halves rel and sets wellbeing to 1.
						highestMemory = highestMemory * 0.9f;
					}

					if (value < highestMemory)
					{
						lowVal = true;
						rel = rel / 2;
						wellbeing = 1;
					}
				}

				string dialogText = "";
				if (lowVal)
				{
					dialogText = utility.Choose("I must admit I'm disappointed.", "Not as generous as your previous gifts but thanks anyway.", "Um, where's the rest? Oh, oh, that is it. Thank you.");
				}
				else
				{
					dialogText = utility.Choose("Thank you, I LOVE it!", "Oh you are too generous!", "Wonderful! Much appreciated!", "Thank you! I'll not forget your kindness!");
				}

				// The value is stored as this memory's payload, which later calls read as the best
				// earlier gift.
				target.Interact(MemoryType.GaveGift, "Receive gift worth " + Tag.Gold(value), Game.Instance.player, rel, true, wellbeing, value);
				
				// The player gains the same wellbeing as the NPC.
				Game.Instance.player.Wellbeing += wellbeing;
				var result = "\n" + Tag.Relationship(rel) + ".";
				if (wellbeing != 0) result += " Wellbeing " + Tag.GoodBadNumber(wellbeing);
				LoggerEx.Log(result);
				
				SystemConversation.SetPrimaryConversationText(dialogText + outOfTimeText);
				HUDController.Instance.ToggleStandardVerbs(false);

				target.VerbUsed(verb);
				SystemConversation.Instance.UpdatePlayerOptions();
				SpendTime(target);
				return true;
			}
			else //gift was too big
			{
				SystemConversation.SetPrimaryConversationText(utility.Choose("I'm sorry, I just cannot accept this.", "Your generosity embarasses me, I cannot accept.", "You are too kind, I cannot accept.") + outOfTimeText);
				// A refusal is still recorded as a GaveGift memory, but with no relationship,
				// wellbeing or value.
				target.Interact(MemoryType.GaveGift, "Refused gift worth " + Tag.Gold(value.ToString("N0")), Game.Instance.player, 0, true, 0, 0);
				HUDController.Instance.ToggleStandardVerbs(false);
				
				// Even a refused gift uses the daily verb and spends time.
				target.VerbUsed(verb);
				SystemConversation.Instance.UpdatePlayerOptions();
				SpendTime(target);
				return false;
			}
		}

		public static int RelationalValueOfGift(int value, List<Item> items)
		{
			// Relationship gain is 1 + 2 × √value, truncated, so a gift worth 100 gives 21. Each
			// item whose creator is the player's full name adds 10.
			double relationshipStrength = (double)1 + Math.Sqrt(value) * 2;
			foreach (Item item in items)
			{
				//Items you made are worth more to the NPC
				if (item.creator == Game.Instance.player.FullName) { relationshipStrength += 10; }
			}
			return (int)relationshipStrength;
		}
	}
}
