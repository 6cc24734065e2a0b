/*
 * Lets the player give the target gold or items and decides whether the gift is taken. Prep step 0
 * offers both options. Gold goes through a broadcast slider whose amount reaches TransferComplete.
 * Items go through a broadcast trade window with AcceptGift as its callback. AcceptGift compares
 * the value against a randomised limit; on acceptance it scales relationship and wellbeing gains
 * by the gift's worth and by past gifts. Gold is deducted from the player only after acceptance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class ReactionDoGiveGift : Reaction
    {
        /// <summary>
        /// Default wellbeing gain for both the target and the player on an accepted gift; it is cut
        /// to 1 when the gift underwhelms.
        /// </summary>
        [DesignAttribute]
        private int WellbeingGain = 5;
        
        public override string GetDescription()
        {
            return string.Format("Give Gift");
        }

        public override void OnDo()
        {
            base.OnDo();
        }

        public override Dictionary<string, Action> GetPrepStep(int id)
        {
            return id switch
            {
                0 => GetActionList(),
                _ => null
            };
        }

        private Dictionary<string, Action> GetActionList()
        {
            return new Dictionary<string, Action>
            {
                {"Give Gold", GiveGold},
                {"Give Item", GiveItem}
            };
        }

        private void GiveGold()
        {
            Action<float> onComplete = TransferComplete;
            // The player's current gold is sent with the label and the callback the slider reports
            // its amount to.
            Messenger<string, float, Action<float>>.Broadcast(Events.StartSliderTransfer, "Gold", Game.Instance.player.inventory.Gold, onComplete);
        }

        private void GiveItem()
        {
            TradeInfoData tid = new TradeInfoData(Game.Instance.CurrentNPC.inventory, Game.Instance.CurrentNPC, Game.Instance.player.inventory, Game.Instance.player, TradeInfoData.TradeType.Gift, AcceptGift);
            Messenger<TradeInfoData>.Broadcast(Events.ShowTradeManager, tid);
        }

        public bool AcceptGift(int value)
        {
            // Limit example: a max gift size of 50 with a d20 result of 12 becomes 50 × 13 = 650
            // when utility.d2() returns 2, and 50 × 11 = 550 otherwise.
            var modifier = target.CalculateMaxGiftSize(Game.Instance.player);

            var mult = utility.d20();
            if (utility.d2() == 2)
            {
                mult++;
            }
            else
            {
                mult--;
            }
            modifier *= mult;

            // A birthday bypasses the limit entirely.
            if (value <= modifier || target.IsBirthday())
            {
                List<Item> itemRefs;
                // Without a trade inventory the item list is empty, so only the value counts.
                if (TradeManager.TransferInventory != null)
                {
                    itemRefs = TradeManager.TransferInventory.GetAllItemReferences();
                }
                else
                {
                    itemRefs = new List<Item>();
                }

                int relationshipChange = RelationalValueOfGift(value, itemRefs);
                
                int wellbeingChange = WellbeingGain;
                bool underwhelm = false;

                // On a birthday the comparison with earlier gifts is skipped.
                if (!target.IsBirthday())
                {
                    float maxGiftGiven = 0;
                    var gift = target.brain.RetrieveAll(MemoryType.GaveGift, Game.Instance.player);
                    if (gift != null && gift.Count > 0)
                    {
                        // Past gifts set a bar at 90% of the largest recorded payload: a best gift
                        // of 200 makes anything under 180 underwhelming. That halves the
                        // relationship change by integer division (21 becomes 10) and drops
                        // wellbeing to 1. Refused gifts are stored with payload 0, so they never
                        // raise the bar.
                        maxGiftGiven = gift.Max(x => (int) x.payload) * .9f;
                    }

                    if (value < maxGiftGiven)
                    {
                        underwhelm = true;
                        relationshipChange /= 2;
                        wellbeingChange = 1;
                    }
                }
                string dialogue = "";
                if (underwhelm)
                {
                    dialogue = utility.Choose("I must admit I'm disappointed.", "Not as generous as your previous gifts but thanks anyway.", "Um, where's the rest? Oh, oh, that is it. Thank you.");
                }
                else
                {
                    dialogue = utility.Choose("Thank you, I LOVE it!", "Oh you are too generous!", "Wonderful! Much appreciated!",
                        "Thank you! I'll not forget your kindness!");
                }

                target.Interact(MemoryType.GaveGift, "Receive gift worth "+Tag.Gold(value,true), Game.Instance.player, relationshipChange, true, wellbeingChange, value);
                
                // The giver's own wellbeing rises by the same amount as the target's.
                Game.Instance.player.Wellbeing += wellbeingChange;

                string logText = string.Format("\n{0}.", Tag.Relationship(relationshipChange));
                if (wellbeingChange != 0)
                {
                    logText += string.Format(" Wellbeing {0}", Tag.GoodBadNumber(wellbeingChange, false, false));
                }
                
                LoggerEx.Log(logText);
                
                
                SystemConversation.SetPrimaryConversationText(dialogue);
                return true;
            }
            
            
            SystemConversation.SetPrimaryConversationText(utility.Choose("I'm sorry, I just cannot accept this.", "Your generosity embarasses me, I cannot accept.", "You are too kind, I cannot accept."));
            // A refusal is still remembered as a gift memory, but with zero relationship,
            // wellbeing and payload.
            target.Interact(MemoryType.GaveGift, "Refused gift worth "+Tag.Gold(value.ToString("N0"),true), Game.Instance.player, 0, true, 0, 0);
            return false;
        }

        public static int RelationalValueOfGift(int value, List<Item> items)
        {
            // Relational value is 1 + 2√value, plus 10 per item made by the player, then
            // truncated: 100 gold gives 21, or 31 with one player-made item.
            double finalValue = 1 + Math.Sqrt(value)*2;
            foreach (var item in items)
            {
                if (item.creator == Game.Instance.player.FullName)
                {
                    finalValue += 10;
                }
            }
            
            return (int)finalValue;
        }
        
        private void TransferComplete(float ValueChange)
        {
            // A refused gift stops here, so no gold is spent.
            if (!AcceptGift((int)ValueChange))
            {
                return;
            }

            SpendItemGift spendItem = new SpendItemGift(){recipient = target};
            SpendDetails details = new SpendDetails()
            {
                reason = SpendReason.GiveGift,
                item = spendItem,
            };
            // The spend is recorded with the gift reason and the recipient's name for tracking.
            Game.Instance.SpendPockets((int)ValueChange, details);
        }

        private class SpendItemGift : SpendDetails.ISpendItem
        {
            public Character recipient;
            public string ToTrackingFriendlyString()
            {
                return recipient.NameEx;
            }
        }

    }
}
